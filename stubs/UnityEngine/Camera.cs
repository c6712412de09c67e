// Stands in for Unity's camera and input devices, as shared/ENGINE.md sets out. It is not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        // The screen, set by the host
        public int pixelWidth = 1280, pixelHeight = 720;

        public float aspect => (float)pixelWidth / pixelHeight;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        // Orthographic, looking along +z; screen (0,0) is the bottom left
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / pixelWidth * 2f - 1f) * orthographicSize * aspect, c.y + (p.y / pixelHeight * 2f - 1f) * orthographicSize, c.z + p.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), new Vector3(0, 0, 1));
    }

    public enum KeyCode { Space }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
        public int fingerId;
    }

    // What the host holds, set through Engine before a frame
    public static class Input
    {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        internal static List<Touch> touches = new List<Touch>();

        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta { get; internal set; }
        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];

        // Edges and the wheel last one frame
        internal static void EndFrame()
        {
            Array.Clear(down);
            Array.Clear(up);
            mouseScrollDelta = Vector2.zero;
        }
    }
}
