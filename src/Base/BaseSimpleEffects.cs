/*
 * Plays one simple effect at a time on its own object: a fade, a flash, a pulse, a shake or a full
 * spin on one axis. StartEffect stops any effect already running, saves the angle, position, scale
 * and alpha, and sets up timing for the chosen type. Update advances the timer each frame, and
 * when the effect ends, Stop puts back what it changed before endFunc is called. A count of 0
 * makes flash, pulse, shake and spin repeat until Stop is called.
 */
using UnityEngine;
using System;
using Base;

namespace Base {
	public class BaseSimpleEffects : BaseMonoBehaviour {

		public enum EffectType
		{
			fadeout = 0,
			fadein = 1,
			flash = 2,
			pulse = 3,
			spinX = 4,
			spinY = 5,
			spinZ = 6,
			shake = 7,
		}

		public bool autoStart = false;
		public EffectType autoStartEffect;
		public int autoStartCount = 1;
		public float autoStartTime = 1f;

		public bool useScaledTime = true;

		/// <summary>
		/// The number of cycles still to play; it counts down after each full flash, pulse or spin.
		/// </summary>
		protected int count = 0;
		protected bool infinite = false;
		/// <summary>
		/// For flash and pulse, this is true during the first half of a cycle (fading down or
		/// growing) and false on the way back.
		/// </summary>
		protected bool first = false;
		protected float remainingTime = 0;
		protected float time = 0;
		protected Action endFunc = null;
		protected bool onEffect = false;
		protected EffectType effectType;

		// effect params
		protected Vector3 originalAngle = Vector3.zero;
		protected Vector3 originalPos = Vector3.zero;
		protected Vector3 originalScale = Vector3.one;
		protected float originalAlpha = 1f;

		protected bool posSet = false;
		protected bool alphaSet = false;
		protected bool angleSet = false;
		protected bool scaleSet = false;

		protected virtual void Start()
		{
			if (autoStart)
			{
				StartEffect(autoStartEffect, autoStartCount, autoStartTime, null);
			}
		}

		public static BaseSimpleEffects StartEffect(GameObject g, EffectType type, int count, float time, Action endFunction = null)
		{
			BaseSimpleEffects se = g.GetComponent<BaseSimpleEffects>();
			if (se == null) se = g.AddComponent<BaseSimpleEffects>();
			se.StartEffect(type, count, time, endFunction);
			return se;
		}

		public virtual void StartEffect(EffectType type, int count, float time, Action endFunction = null)
		{
			// Stopping first restores whatever a running effect changed, so the values saved next
			// are the unchanged ones.
			Stop();
			SaveOriginal();

			effectType = type;
			this.count = count;
			this.time = time;
			this.infinite = count == 0;
			this.first = true;
			this.endFunc = endFunction;

			alphaSet = posSet = scaleSet = angleSet = false;

			switch (effectType)
			{
				case EffectType.fadein:
					alphaSet = true;
					remainingTime = time;
					// If the object starts fully transparent, it fades in to alpha 1; otherwise it
					// fades from 0 back up to its current alpha.
					if (GetColorAlpha()<=0f) originalAlpha = 1;
					SetColorAlpha(0f, false);
					break;
				case EffectType.fadeout:
					alphaSet = true;
					remainingTime = time;
					break;
				case EffectType.flash:
					alphaSet = true;
					remainingTime = time / 2f;
					break;
				case EffectType.pulse:
					scaleSet = true;
					remainingTime = time / 2f;
					break;
				case EffectType.shake:
					posSet = true;
					// Shake times one span of time multiplied by count rather than counting
					// cycles; with a count of 0 that span is 0 and the shake runs until it is
					// stopped.
					remainingTime = time * count;
					break;
				case EffectType.spinX:
					angleSet = true;
					remainingTime = time;
					break;
				case EffectType.spinY:
					angleSet = true;
					remainingTime = time;
					break;
				case EffectType.spinZ:
					angleSet = true;
					remainingTime = time;
					break;
			}
		}

		protected virtual void Update () {
		
			if (onEffect) {

				remainingTime-=(useScaledTime?Time.deltaTime:Time.unscaledDeltaTime);

				switch (effectType) {
				case EffectType.fadein:
					// Alpha rises by originalAlpha/time per second; for example, a target of 1
					// over 2 seconds adds 0.5 per second. Stop then sets the alpha exactly to the
					// target.
					if (remainingTime>0) SetColorAlpha(GetColorAlpha()+(useScaledTime?Time.deltaTime:Time.unscaledDeltaTime)*(originalAlpha/time), false);
					else {
						Stop();
						if (endFunc!=null) endFunc();
					}
					break;
				case EffectType.fadeout:
					if (remainingTime>0) SetColorAlpha(GetColorAlpha()-(useScaledTime?Time.deltaTime:Time.unscaledDeltaTime)*(originalAlpha/time), false);
					else {
						// Setting the saved alpha to zero makes Stop leave the object fully
						// transparent instead of restoring its starting alpha.
						originalAlpha = 0;
						Stop();
						if (endFunc!=null) endFunc();
					}
					break;
				case EffectType.flash:
					// Each half cycle ends by setting alpha to its exact end value: half the
					// original after the first half, and the original after the second, which
					// completes one cycle.
					if (remainingTime<=0) {
						if (first) SetColorAlpha(originalAlpha/2,false);
						else {
							SetColorAlpha(originalAlpha, false);
							count--;
						}
						
						if (count>0 || infinite) {
							first = !first;
							remainingTime = time / 2f;
						}
						else {
							Stop();
							if (endFunc!=null) endFunc();
						}
					}
					else {
						// Alpha moves by half of the original over each time/2; for example, with
						// alpha 1 and time 1 it changes by 1 per second and reaches 0.5 after half
						// a second.
						float v = (useScaledTime?Time.deltaTime:Time.unscaledDeltaTime)*((originalAlpha/2)/(time/2));
						SetColorAlpha(GetColorAlpha()+(first?-v:v), false);
					}
					break;
				case EffectType.pulse:
					if (remainingTime<=0) {
						// The scale peaks at 9/8 of the original; for example, a scale of 1 grows
						// to 1.125 and then shrinks back.
						if (first) SetScale(originalScale*9f/8f,false);
						else {
							SetScale(originalScale, false);
							count--;
						}
						
						if (count>0 || infinite) {
							first = !first;
							remainingTime = time / 2f;
						}
						else {
							Stop();
							if (endFunc!=null) endFunc();
						}
					}
					else {
						Vector3 v = (useScaledTime?Time.deltaTime:Time.unscaledDeltaTime)*((originalScale/8f)/(time/2f));
						SetScale(first?v:-v, true);
					}
					break;
				case EffectType.shake:
					if (remainingTime>0 || infinite) {
						// Each frame, one random offset between -0.01 and 0.01 is added to all
						// three axes of the saved position.
						SetPos(originalPos+Vector3.one*(UnityEngine.Random.value*0.02f-0.01f), false);
					}
					else {
						Stop();
						if (endFunc!=null) endFunc();
					}
					break;
				case EffectType.spinX:
					if (remainingTime<=0) {
						SetRot(originalAngle, false);
						count--;
						if (count>0 || infinite) {
							remainingTime = time;
						}
						else {
							Stop();
							if (endFunc!=null) endFunc();
						}
					}
					else {
						// The spun axis goes from 0 to 360 degrees over time, whatever its
						// starting angle, while the other two axes keep their saved values; for
						// example, time 2 with 0.5 left gives 270 degrees.
						SetRot((time-remainingTime)*360f/time,originalAngle.y, originalAngle.z, false);
					}
					break;
				case EffectType.spinY:
					if (remainingTime<=0) {
						SetRot(originalAngle, false);
						count--;
						if (count>0 || infinite) {
							remainingTime = time;
						}
						else {
							Stop();
							if (endFunc!=null) endFunc();
						}
					}
					else {
						SetRot(originalAngle.x,(time-remainingTime)*360f/time, originalAngle.z, false);
					}
					break;
				case EffectType.spinZ:
					if (remainingTime<=0) {
						SetRot(originalAngle, false);
						count--;
						if (count>0 || infinite) {
							remainingTime = time;
						}
						else {
							Stop();
							if (endFunc!=null) endFunc();
						}
					}
					else {
						SetRot(originalAngle.x,originalAngle.y, (time-remainingTime)*360f/time, false);
					}
					break;
				}
			}
		}

		protected virtual void SaveOriginal()
		{
			// Position is saved in world space, while angle and scale are local. Setting onEffect
			// here is what lets Update run the effect.
			originalAngle = transform.localEulerAngles;
			originalPos = transform.position;
			originalScale = transform.localScale;
			originalAlpha = GetColorAlpha();

			onEffect = true;
		}

		protected virtual void RestoreOriginal()
		{
			if (angleSet) SetRot(originalAngle,false);
			if (posSet) SetPos(originalPos,false);
			if (scaleSet) SetScale(originalScale,false);
			if (alphaSet) SetColorAlpha(originalAlpha, false);
		}

		public virtual void Stop()
		{
			// Stop does nothing when no effect is running, so a second call, or a call after an
			// effect has ended, restores nothing.
			if (onEffect) {
				RestoreOriginal();
				onEffect = false;
			}
		}
	}
}
