/*
 * Adds GameObject helpers for removing, activating and moving objects, and for running enter and
 * exit transitions. Each transition helper looks for a BaseTransition, then a BaseTransitionUI,
 * then a BaseTransition2D, and uses only the first one it finds. TransitionIn, TransitionOut and
 * RemoveWithTransition start that component and return its wait plus its duration in seconds, so a
 * caller can wait that long for it to finish. With no such component they fall back to plain
 * activation, deactivation or destruction and return 0. IsOnTransitionIn and IsOnTransitionOut
 * read the running flags and return false for an object that has none of the three components.
 */
using UnityEngine;
using Base;

namespace Base {
	/// <summary>
	/// Extension class containing helper functions for GameObjects
	/// </summary>
	public static class BaseExtensionsUtilities
	{
		/// <summary>
		/// Remove all children GameObjects
		/// </summary>
		public static void RemoveChilds(this GameObject g)
		{
			// Destroy takes effect at the end of the frame, so the children stay in place while
			// this loop runs and the index loop over the count read here reaches every direct
			// child; grandchildren are destroyed along with their parents.
			int count = g.transform.childCount;
			for (int i = 0; i < count; i++) GameObject.Destroy(g.transform.GetChild(i).gameObject);
		}

		/// <summary>
		/// Set x and y of the position, keeping z; relative adds them to the current ones
		/// </summary>
		public static void SetPosXY(this GameObject g, float x, float y, bool relative)
		{
			// Example: for an object at (1, 2, 5), SetPosXY(3, 4, true) moves it to (4, 6, 5) and
			// SetPosXY(3, 4, false) moves it to (3, 4, 5).
			Vector3 p = g.transform.position;
			g.transform.position = relative ? new Vector3(p.x + x, p.y + y, p.z) : new Vector3(x, y, p.z);
		}

		public static void SetPosXY(this GameObject g, Vector2 pos, bool relative)
		{
			g.SetPosXY(pos.x, pos.y, relative);
		}

		public static void ActivateChilds(this GameObject g, bool active)
		{
			int count = g.transform.childCount;
			for (int i = 0; i < count; i++) g.transform.GetChild(i).gameObject.SetActive(active);
		}

		public static float TransitionIn(this GameObject g)
		{
			BaseTransition tr = g.GetComponent<BaseTransition>();
			if (tr != null) {
				tr.StartTransitionIn();
				// Example: a wait of 0.2 and a time of 0.5 return 0.7 seconds.
				return tr.transitionInWait+tr.transitionInTime;
			}
			else {
				BaseTransitionUI trUI = g.GetComponent<BaseTransitionUI>();
				if (trUI != null) {
					trUI.StartTransitionIn();
					return trUI.transitionInWait+trUI.transitionInTime;
				}
				else {
					BaseTransition2D tr2D = g.GetComponent<BaseTransition2D>();
					if (tr2D != null) {
						tr2D.StartTransitionIn();
						return tr2D.transitionInWait+tr2D.transitionInTime;
					}
					else g.SetActive(true);
				}
			}
			return 0;
		}

		public static bool IsOnTransitionIn(this GameObject g)
		{
			BaseTransition tr = g.GetComponent<BaseTransition>();
			if (tr != null) {
				return tr.onTransitionIn;
			}
			else {
				BaseTransitionUI trUI = g.GetComponent<BaseTransitionUI>();
				if (trUI != null) {
					return trUI.onTransitionIn;
				}
				else {
					BaseTransition2D tr2D = g.GetComponent<BaseTransition2D>();
					if (tr2D != null) {
						return tr2D.onTransitionIn;
					}
				}
			}
			return false;
		}

		public static float TransitionOut(this GameObject g)
		{
			BaseTransition tr = g.GetComponent<BaseTransition>();
			if (tr != null) {
				tr.StartTransitionOut();
				return tr.transitionOutWait+tr.transitionOutTime;
			}
			else {
				BaseTransitionUI trUI = g.GetComponent<BaseTransitionUI>();
				if (trUI != null) {
					trUI.StartTransitionOut();
					return trUI.transitionOutWait+trUI.transitionOutTime;
				}
				else {
					BaseTransition2D tr2D = g.GetComponent<BaseTransition2D>();
					if (tr2D != null) {
						tr2D.StartTransitionOut();
						return tr2D.transitionOutWait+tr2D.transitionOutTime;
					}
					else g.SetActive(false);
				}
			}
			return 0;
		}

		public static bool IsOnTransitionOut(this GameObject g)
		{
			BaseTransition tr = g.GetComponent<BaseTransition>();
			if (tr != null) {
				return tr.onTransitionOut;
			}
			else {
				BaseTransitionUI trUI = g.GetComponent<BaseTransitionUI>();
				if (trUI != null) {
					return trUI.onTransitionOut;
				}
				else {
					BaseTransition2D tr2D = g.GetComponent<BaseTransition2D>();
					if (tr2D != null) {
						return tr2D.onTransitionOut;
					}
				}
			}
			return false;
		}

		public static float RemoveWithTransition(this GameObject g, bool destroyOnEnd, bool destroyIfNoTransition)
		{
			BaseTransition tr = g.GetComponent<BaseTransition>();
			if (tr != null) {
				// The flag is set on the component before StartTransitionOut runs, so it is
				// already in place for the whole out transition.
				tr.transitionOutDestroy = destroyOnEnd;
				tr.StartTransitionOut();
				return tr.transitionOutWait+tr.transitionOutTime;
			}
			else {
				BaseTransitionUI trUI = g.GetComponent<BaseTransitionUI>();
				if (trUI != null) {
					trUI.transitionOutDestroy = destroyOnEnd;
					trUI.StartTransitionOut();
					return trUI.transitionOutWait+trUI.transitionOutTime;
				}
				else {
					BaseTransition2D tr2D = g.GetComponent<BaseTransition2D>();
					if (tr2D != null) {
						tr2D.transitionOutDestroy = destroyOnEnd;
						tr2D.StartTransitionOut();
						return tr2D.transitionOutWait+tr2D.transitionOutTime;
					}
					else {
						// Unlike TransitionOut, an object with no transition component is not
						// deactivated here; it is destroyed only when destroyIfNoTransition is
						// true, and otherwise it is left as it is.
						if (destroyIfNoTransition) GameObject.Destroy(g);
					}
				}
			}
			return 0;
		}
	}
}
