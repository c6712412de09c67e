// Stands in for Unity: objects, components and behaviours, as shared/ENGINE.md sets out. It is not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        // A destroyed object compares equal to null, as in Unity
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        /// <summary>
        /// Equals compares references only, so a destroyed object's Equals(null) is false here,
        /// unlike Unity, whose Equals treats a destroyed object as null.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        // Deferred to the end of the frame
        public static void Destroy(Object obj)
        {
            if (obj != null && !Engine.destroyQueue.Contains(obj)) Engine.destroyQueue.Add(obj);
        }

        /// <summary>
        /// The flag is set on whatever object is passed, child or root, whereas Unity keeps only
        /// root objects, or components on them, across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((target as GameObject) ?? ((Component)target).gameObject).persistent = true;
        }

        // Active objects only, as in Unity
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool persistent;

        public int layer;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Refresh(this);
        }

        // Awake runs at once when the object is active, then OnEnable
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            (component as MonoBehaviour)?.Refresh();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            // The object's own components are returned even when the object is inactive, while
            // Unity returns a component only from an active object.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found != null) break;
                if (child.gameObject.activeSelf) found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        /// <summary>
        /// options is only passed on: a missing receiver is not reported, where Unity logs an error
        /// under RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray()) Engine.Call(behaviour, methodName, parameter);
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) child.gameObject.BroadcastMessage(methodName, parameter, options);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { _enabled = value; (this as MonoBehaviour)?.Refresh(); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        // Awake at the first activation, then OnEnable or OnDisable as the behaviour goes live or not
        internal void Refresh()
        {
            if (destroyed) return;
            bool active = gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                Engine.Call(this, "Awake", null);
            }
            if (!active) Engine.StopCoroutines(this);
            bool nowLive = active && awoken && enabled;
            if (nowLive != live)
            {
                live = nowLive;
                Engine.Call(this, live ? "OnEnable" : "OnDisable", null);
            }
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        // Runs to its first yield at once
        public Coroutine StartCoroutine(string methodName, object value)
        {
            Coroutine coroutine = new Coroutine { owner = this, name = methodName, routine = (IEnumerator)Engine.Call(this, methodName, value) };
            Engine.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Engine.coroutines) if (ReferenceEquals(c.owner, this) && c.name == methodName) c.done = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal bool done;
        object wait;
        int frame;
        double until;

        internal void Advance()
        {
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            wait = routine.Current;
            frame = Engine.frameCount;
            if (wait is WaitForSeconds scaled) until = Engine.scaledTime + scaled.seconds;
            if (wait is WaitForSecondsRealtime real) until = Engine.unscaledTime + real.seconds;
        }

        // Every wait lasts at least until the next frame
        internal bool Ready()
        {
            if (Engine.frameCount <= frame) return false;
            if (wait is WaitForSeconds) return Engine.scaledTime >= until;
            if (wait is WaitForSecondsRealtime) return Engine.unscaledTime >= until;
            return !(wait is Coroutine c) || c.done;
        }
    }

    public sealed class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute { }
}
