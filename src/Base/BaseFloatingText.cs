/*
 * Shows a TextMesh label that waits, travels for a set time, waits again and then removes itself
 * through its transition, always facing the main camera. Its clock only runs while the
 * BaseTransition on the same object is neither fading in nor fading out.
 */
using UnityEngine;
using Base;

namespace Base {
public class BaseFloatingText : BaseMonoBehaviour {

	public bool useScaledTime = true;
	public string text = string.Empty;
	public int fontSize = 10;
	public Color color = Color.white;

	public float speedX, speedY = 3f, speedZ;
	public float waitStartTime, waitEndTime = 0.5f;
	public float travelTime = 2f;

	protected bool traveling = false;
	protected float currentTime = 0;

	private BaseTransition transition;

	// Use this for initialization
	protected virtual void Start () {
		transition = GetComponent<BaseTransition>();
		TextMesh tm = GetComponent<TextMesh>();
		tm.text = text;
		tm.fontSize = fontSize;
		tm.color = color;
	}
	
	// Update is called once per frame
	protected virtual void Update () 
	{
		if (!transition.onTransitionIn && ! transition.onTransitionOut) {

			currentTime+=useScaledTime?Time.deltaTime:Time.unscaledDeltaTime;

			if (currentTime>=waitStartTime && currentTime<=waitStartTime+travelTime && traveling == false) {
				traveling = true;
				// The speed vector is passed as a unit direction and its length; for example, the
				// default (0, 3, 0) gives direction (0, 1, 0) and length 3.
				BaseTravel.WithSpeedInTime(gameObject, new Vector3(speedX, speedY, speedZ).normalized, new Vector3(speedX, speedY, speedZ).magnitude, travelTime, null);
			} else if (currentTime>waitStartTime+travelTime+waitEndTime) {
				gameObject.RemoveWithTransition(true, true);
			}

			transform.localRotation = Camera.main.transform.localRotation;
		}
	}
}
}
