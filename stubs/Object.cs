// A plain stand-in for the Unity engine (not the engine): objects, components, behaviours and
// coroutines. Engine.cs runs their messages frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);

        static bool Dead(Object o) => (object)o == null || o.destroyed;

        // As in Unity, a destroyed object compares equal to null and is false as a bool.
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy =>
            activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>typeof(RectTransform) among the types makes the transform a RectTransform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.objects.Add(this);
            foreach (Type type in components)
                if (type != typeof(RectTransform)) AddComponent(type);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        /// <summary>The first component assignable to T, the transform included.</summary>
        public T GetComponent<T>()
        {
            foreach (Component component in components)
                if (component is T found) return found;
            return default;
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy) Engine.ActiveChanged(this, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        /// <summary>Off stops Start, Update and LateUpdate and sends OnDisable; coroutines go on.</summary>
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour behaviour) Engine.EnabledChanged(behaviour);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableSent;

        /// <summary>Runs the routine at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines() => Engine.StopCoroutines(this);
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        int yieldFrame;
        double wakeTime;
        Coroutine waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }

        /// <summary>Never in the frame in which it yielded; a WaitForSeconds waits on scaled time.</summary>
        internal bool Due => Engine.frame > yieldFrame && Time.now >= wakeTime && (waitingFor == null || waitingFor.done);

        /// <summary>Runs until the next yield that waits; a yielded IEnumerator runs nested at once.</summary>
        internal void Resume()
        {
            while (!done && routines.Count > 0)
            {
                IEnumerator top = routines.Peek();
                if (!top.MoveNext())
                {
                    routines.Pop();
                    continue;
                }
                if (done) return;
                if (top.Current is IEnumerator nested)
                {
                    routines.Push(nested);
                    continue;
                }
                yieldFrame = Engine.frame;
                wakeTime = top.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
                waitingFor = top.Current as Coroutine;
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
