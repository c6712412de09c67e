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
			int count = g.transform.childCount;
			for (int i = 0; i < count; i++) GameObject.Destroy(g.transform.GetChild(i).gameObject);
		}

		/// <summary>
		/// Set x and y of the position, keeping z; relative adds them to the current ones
		/// </summary>
		public static void SetPosXY(this GameObject g, float x, float y, bool relative)
		{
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
				return tr.transitionInWait+tr.transitionInTime;
			}
			else {
				BaseTransitionUI tr2 = g.GetComponent<BaseTransitionUI>();
				if (tr2 != null) {
					tr2.StartTransitionIn();
					return tr2.transitionInWait+tr2.transitionInTime;
				}
				else {
					BaseTransition2D tr3 = g.GetComponent<BaseTransition2D>();
					if (tr3 != null) {
						tr3.StartTransitionIn();
						return tr3.transitionInWait+tr3.transitionInTime;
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
				BaseTransitionUI tr2 = g.GetComponent<BaseTransitionUI>();
				if (tr2 != null) {
					return tr2.onTransitionIn;
				}
				else {
					BaseTransition2D tr3 = g.GetComponent<BaseTransition2D>();
					if (tr3 != null) {
						return tr3.onTransitionIn;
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
				BaseTransitionUI tr2 = g.GetComponent<BaseTransitionUI>();
				if (tr2 != null) {
					tr2.StartTransitionOut();
					return tr2.transitionOutWait+tr2.transitionOutTime;
				}
				else {
					BaseTransition2D tr3 = g.GetComponent<BaseTransition2D>();
					if (tr3 != null) {
						tr3.StartTransitionOut();
						return tr3.transitionOutWait+tr3.transitionOutTime;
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
				BaseTransitionUI tr2 = g.GetComponent<BaseTransitionUI>();
				if (tr2 != null) {
					return tr2.onTransitionOut;
				}
				else {
					BaseTransition2D tr3 = g.GetComponent<BaseTransition2D>();
					if (tr3 != null) {
						return tr3.onTransitionOut;
					}
				}
			}
			return false;
		}

		public static float RemoveWithTransition(this GameObject g, bool destroyOnEnd, bool destroyIfNoTransition)
		{
			BaseTransition tr = g.GetComponent<BaseTransition>();
			if (tr != null) {
				tr.transitionOutDestroy = destroyOnEnd;
				tr.StartTransitionOut();
				return tr.transitionOutWait+tr.transitionOutTime;
			}
			else {
				BaseTransitionUI tr2 = g.GetComponent<BaseTransitionUI>();
				if (tr2 != null) {
					tr2.transitionOutDestroy = destroyOnEnd;
					tr2.StartTransitionOut();
					return tr2.transitionOutWait+tr2.transitionOutTime;
				}
				else {
					BaseTransition2D tr3 = g.GetComponent<BaseTransition2D>();
					if (tr3 != null) {
						tr3.transitionOutDestroy = destroyOnEnd;
						tr3.StartTransitionOut();
						return tr3.transitionOutWait+tr3.transitionOutTime;
					}
					else {
						if (destroyIfNoTransition) GameObject.Destroy(g);
					}
				}
			}
			return 0;
		}
	}
}
