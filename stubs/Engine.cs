// A plain stand-in for the Unity engine (not the engine): the player's frame loop. Step, Run,
// Reset and AddScene are the host's part, what the Unity player does; the scripts never call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<MonoBehaviour> awaitingAwake = new List<MonoBehaviour>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool building = true;
        static string sceneToLoad;
        internal static int frame;
        internal static bool quitting;
        internal static string activeScene = "";

        /// <summary>One frame.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            frame++;
            if (!Application.isPlaying)
            {
                Application.isPlaying = true;
                FinishBuild();
            }
            Time.Advance(deltaTime);
            Input.NextFrame();

            foreach (MonoBehaviour behaviour in Behaviours())
                if (!behaviour.started && behaviour.awoken && Runs(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }

            foreach (MonoBehaviour behaviour in Behaviours())
                if (behaviour.started && Runs(behaviour)) Send(behaviour, "Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (!coroutine.done && coroutine.Due) coroutine.Resume();
            coroutines.RemoveAll(coroutine => coroutine.done);
            foreach (MonoBehaviour behaviour in Behaviours())
                if (behaviour.started && Runs(behaviour)) Send(behaviour, "LateUpdate");

            foreach (Object obj in toDestroy.ToArray()) DestroyNow(obj);
            toDestroy.Clear();
            if (sceneToLoad != null) OpenScene();
        }

        /// <summary>Frames until the seconds of unscaled time pass or Application.Quit is called.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (double elapsed = 0; elapsed < seconds - 1e-6 && !quitting; elapsed += deltaTime)
                Step(deltaTime);
        }

        /// <summary>A fresh player: no objects, no scenes, time 0, no input, the cursor free.</summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects) MarkDestroyed(gameObject);
            objects.Clear();
            coroutines.Clear();
            scenes.Clear();
            awaitingAwake.Clear();
            toDestroy.Clear();
            building = true;
            sceneToLoad = null;
            frame = 0;
            quitting = false;
            activeScene = "";
            Time.Reset();
            Input.Reset();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Application.Reset();
        }

        /// <summary>Puts a scene into the build; loading it destroys every object and runs build.</summary>
        public static void AddScene(string name, Action build) => scenes[name] = build;

        internal static void LoadScene(string name)
        {
            if (scenes.ContainsKey(name)) sceneToLoad = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build.");
        }

        static void OpenScene()
        {
            activeScene = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject gameObject in objects.ToArray()) DestroyNow(gameObject);
            building = true;
            scenes[activeScene]();
            FinishBuild();
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.SelectMany(gameObject => gameObject.components).OfType<MonoBehaviour>().ToList();

        static bool Runs(MonoBehaviour behaviour) =>
            !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        // Awake and OnEnable: at the end of a scene's build, at once during play, or when the
        // object first becomes active in the hierarchy.
        internal static void Added(Component component)
        {
            FillSerializedFields(component);
            if (!(component is MonoBehaviour behaviour)) return;
            if (building) awaitingAwake.Add(behaviour);
            else if (behaviour.gameObject.activeInHierarchy) Awake(behaviour);
        }

        static void FinishBuild()
        {
            building = false;
            foreach (MonoBehaviour behaviour in awaitingAwake.ToArray())
                if (!behaviour.destroyed && !behaviour.awoken && behaviour.gameObject.activeInHierarchy) Awake(behaviour);
            awaitingAwake.Clear();
        }

        static void Awake(MonoBehaviour behaviour)
        {
            FillSerializedFields(behaviour);
            behaviour.awoken = true;
            Send(behaviour, "Awake");
            if (behaviour.enabled) Enable(behaviour);
        }

        static void Enable(MonoBehaviour behaviour)
        {
            behaviour.onEnableSent = true;
            Send(behaviour, "OnEnable");
        }

        static void Disable(MonoBehaviour behaviour)
        {
            if (!behaviour.onEnableSent) return;
            behaviour.onEnableSent = false;
            Send(behaviour, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken || !behaviour.gameObject.activeInHierarchy) return;
            if (behaviour.enabled) Enable(behaviour);
            else Disable(behaviour);
        }

        internal static void ActiveChanged(GameObject gameObject, bool active)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!active)
                {
                    Disable(behaviour);
                    StopCoroutines(behaviour);
                }
                else if (!behaviour.awoken)
                {
                    if (!building) Awake(behaviour);
                }
                else if (behaviour.enabled) Enable(behaviour);
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines)
                if (coroutine.owner == owner) coroutine.done = true;
        }

        internal static void Destroy(Object obj) => toDestroy.Add(obj);

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject gameObject = obj as GameObject ?? ((Component)obj).gameObject;
            if (gameObject.activeInHierarchy) ActiveChanged(gameObject, false);
            if (obj is Component component)
            {
                gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            MarkDestroyed(gameObject);
        }

        static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            foreach (Component component in gameObject.components) component.destroyed = true;
            foreach (Transform child in gameObject.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>A message, public or private, found by name on the behaviour's type.</summary>
        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[(type, message)] = method;
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        // As after loading a scene, serialized fields never start null.
        static void FillSerializedFields(object target)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
                    object value = field.GetValue(target);
                    if (value == null && (value = NewSerialized(field.FieldType)) != null) field.SetValue(target, value);
                    if (value is IList list)
                    {
                        foreach (object item in list)
                            if (item != null && IsSerializableClass(item.GetType())) FillSerializedFields(item);
                    }
                    else if (value != null && IsSerializableClass(value.GetType())) FillSerializedFields(value);
                }
        }

        static object NewSerialized(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if ((type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) || IsSerializableClass(type))
                return Activator.CreateInstance(type);
            return null;
        }

        static bool IsSerializableClass(Type type) =>
            type.IsClass && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type) &&
            type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false) &&
            type.GetConstructor(Type.EmptyTypes) != null;
    }
}
