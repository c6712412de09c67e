// Stands in for Unity's player loop: the host (the example, a test) drives frames and input through this class. It is not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static int frameCount;
        internal static double scaledTime, unscaledTime;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // One frame: Start, FixedUpdate, Update, coroutines, then destroys, scene activation and input edges
        public static void Step(float seconds = 1f / 60f)
        {
            Flush();
            frameCount++;
            Time.unscaledDeltaTime = seconds;
            // Unlike Unity, which clamps Time.deltaTime to Time.maximumDeltaTime, this scales the
            // whole step, so one long Step moves scaled time by its full length.
            Time.deltaTime = seconds * Time.timeScale;
            scaledTime += Time.deltaTime;
            unscaledTime += seconds;
            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>()) source.Advance(seconds);

            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            // FixedUpdate runs exactly once per Step here, at the step's own length; Unity runs it
            // zero or more times a frame on a fixed timestep.
            foreach (string message in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour b in behaviours) if (b.live && b.started) Call(b, message, null);
            }
            foreach (Coroutine c in coroutines.ToArray()) if (!c.done && c.Ready()) c.Advance();
            coroutines.RemoveAll(c => c.done);

            Flush();
            ActivateScenes();
            Input.EndFrame();
        }

        public static void Step(int frames, float seconds)
        {
            for (int i = 0; i < frames; i++) Step(seconds);
        }

        // Clears everything between runs: all objects, persistent ones too, time, input and listener volume
        public static void Reset()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            loads.Clear();
            frameCount = 0;
            scaledTime = unscaledTime = 0;
            Time.timeScale = 1f;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Input.keys.Clear();
            Input.touches.Clear();
            Array.Clear(Input.held);
            Input.EndFrame();
            Input.mousePosition = Vector3.zero;
            AudioListener.volume = 1f;
            SceneManager.activeScene = SceneManager.firstScene;
        }

        // Input for the next frame
        public static void SetKey(KeyCode key, bool held)
        {
            if (held) Input.keys.Add(key);
            else Input.keys.Remove(key);
        }

        public static void SetMouseButton(int button, bool held)
        {
            if (Input.held[button] == held) return;
            Input.held[button] = held;
            (held ? Input.down : Input.up)[button] = true;
        }

        public static void SetMousePosition(Vector2 position) => Input.mousePosition = position;

        public static void Scroll(float y) => Input.mouseScrollDelta = new Vector2(0, y);

        public static void SetTouches(params Touch[] touches)
        {
            Input.touches.Clear();
            Input.touches.AddRange(touches);
        }

        // Messages are found by name, public or not, inherited too; a missing one is skipped
        internal static object Call(object target, string name, object arg)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[(type, name)] = method;
            }
            if (method == null) return null;
            object[] args = method.GetParameters().Length == 0 ? null : new[] { arg };
            // DoNotWrapExceptions lets an exception thrown in a message reach the host and end the
            // Step; Unity logs such an exception and goes on with the other scripts.
            return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        internal static void Refresh(GameObject g)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray()) b.Refresh();
            foreach (Transform child in g.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, b)) c.done = true;
        }

        static void Flush()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o is GameObject g) DestroyNow(g);
                else DestroyNow((Component)o);
            }
        }

        // Children too; OnDisable and OnDestroy are called
        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in g.components.ToArray()) DestroyNow(c);
            g.transform.parent?.children.Remove(g.transform);
            g.destroyed = true;
            objects.Remove(g);
        }

        static void DestroyNow(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour b)
            {
                StopCoroutines(b);
                if (b.live)
                {
                    b.live = false;
                    Call(b, "OnDisable", null);
                }
                if (b.awoken) Call(b, "OnDestroy", null);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        // Loads activate in their order, so one held back holds those after it; single mode destroys every object not kept by DontDestroyOnLoad, additive keeps them
        static void ActivateScenes()
        {
            foreach (AsyncOperation operation in loads.ToArray())
            {
                if (frameCount > operation.frame) operation.progress = 0.9f;
                if (operation.progress < 0.9f || !operation.allowSceneActivation) break;
                loads.Remove(operation);
                if (operation.mode == LoadSceneMode.Single)
                {
                    foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null && !g.persistent) DestroyNow(g);
                    SceneManager.activeScene = operation.sceneName;
                }
                operation.progress = 1f;
                operation.isDone = true;
            }
        }
    }
}
