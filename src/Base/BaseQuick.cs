/*
 * Static helpers that format seconds as a clock string, run transitions across many objects, and
 * measure what an orthographic camera sees in world units.
 */
using UnityEngine;
using Base;

namespace Base {
	public class BaseQuick {


		public static string SecondsToTimeString(float time, bool showZeroDays = false, bool showZeroHours = false, bool showZeroMinutes = false, bool showMilliSeconds = false)
		{
			string s = string.Empty;

			// The parts are computed from the absolute value and the sign is added back as a
			// prefix. Example: 3725.5 splits into 0 days, 1 hour, 2 minutes, 5 seconds and 500 ms,
			// and prints 01:02:05, or 01:02:05.500 with milliseconds.
			float total = Mathf.Abs(time);

			int days = Mathf.FloorToInt(total/(3600*24));
			int hours = Mathf.FloorToInt((total-days*(3600*24))/3600);
			int minutes = Mathf.FloorToInt((total-days*(3600*24)-hours*(3600))/60);
			int seconds = Mathf.FloorToInt((total-days*(3600*24)-hours*(3600)-minutes*60));
			int milliseconds = Mathf.FloorToInt((total-Mathf.FloorToInt(total))*1000);

			s = time<0?"-":string.Empty;
			// Each larger part prints when it or any larger part is non-zero or forced, so 45
			// seconds prints just 45 and 125 seconds prints 02:05.
			if (days>0 || showZeroDays) s+=days.ToString().PadLeft(2,'0')+":";
			if (days>0 || showZeroDays || hours>0 || showZeroHours) s+=hours.ToString().PadLeft(2,'0')+":";
			if (days>0 || showZeroDays || hours>0 || showZeroHours || minutes>0 || showZeroMinutes) s+=minutes.ToString().PadLeft(2,'0')+":";

			s+=seconds.ToString().PadLeft(2,'0');

			if (showMilliSeconds) s+="."+milliseconds.ToString().PadLeft(3,'0');

			return s;
		}

		public static float ShowAllWithTransition(GameObject parent = null)
		{
			float max = 0;
			GameObject[] all = GameObject.FindObjectsOfType<GameObject>();
			foreach (GameObject g in all) {
				if (parent == null || g.transform.IsChildOf(parent.transform)) {
					// IsChildOf also matches the parent itself. The longest duration is returned,
					// so a caller can wait for every transition to end.
					max = Mathf.Max(max, g.TransitionIn());
				}
			}
			return max;
		}

		public static float RemoveAllWithTransition(GameObject parent = null, bool destroy = false)
		{
			float max = 0;
			GameObject[] all = GameObject.FindObjectsOfType<GameObject>();
			foreach (GameObject g in all) {
				if (parent == null || g.transform.IsChildOf(parent.transform)) {
					// Objects with a transition are always destroyed when it ends; the destroy
					// argument only decides what happens to objects without one.
					max = Mathf.Max(max, g.RemoveWithTransition(true, destroy));
				}
			}
			return max;
		}

		public static Vector2 GetCameraWorldSize(Camera cam)
		{
			if (cam.orthographic) {
				// orthographicSize is half the view height. Example: size 5 at an aspect of 16:9
				// gives about 17.78 by 10. A perspective camera gives zero, so the edge helpers
				// below then return the camera's own position.
				return new Vector2(cam.orthographicSize*cam.aspect*2f, cam.orthographicSize*2f);
			} else return Vector2.zero;
		}

		public static Vector2 GetCameraWorldHalfSize(Camera cam)
		{
			if (cam.orthographic) {
				return new Vector2(cam.orthographicSize*cam.aspect, cam.orthographicSize);
			} else return Vector2.zero;
		}

		public static float GetCameraWorldLeft(Camera cam)
		{
			return cam.transform.position.x - GetCameraWorldHalfSize(cam).x;
		}

		public static float GetCameraWorldRight(Camera cam)
		{
			return cam.transform.position.x + GetCameraWorldHalfSize(cam).x;
		}

		public static float GetCameraWorldBottom(Camera cam)
		{
			return cam.transform.position.y - GetCameraWorldHalfSize(cam).y;
		}

		public static float GetCameraWorldTop(Camera cam)
		{
			return cam.transform.position.y + GetCameraWorldHalfSize(cam).y;
		}



	}
}
