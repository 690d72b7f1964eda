// A plain stand-in for the Unity engine (not the engine): the player's frame loop. Step, Run,
// Reset and AddScene are the host's part, what the Unity player does; the scripts never call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Runs the player's frame loop. Each Step advances time and input, starts newly awoken
    /// behaviours, raises trigger and mouse events, and sends Update. It then resumes due
    /// coroutines, sends LateUpdate, destroys what was marked and opens a pending scene. Messages
    /// are found by reflection on name and argument count, and the lookup is cached per type.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<MonoBehaviour> awaitingAwake = new List<MonoBehaviour>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<MonoBehaviour> hovered = new HashSet<MonoBehaviour>();
        static GameObject pressed;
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

            // Trigger overlaps are checked once per rendered frame, and no FixedUpdate is ever
            // sent; Unity steps physics and FixedUpdate on their own fixed timestep.
            Physics();
            Mouse();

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

        // Trigger pairs whose boxes begin or stop overlapping; a pair that stops taking part
        // (a collider off or gone) is dropped without a message.
        static void Physics()
        {
            List<Collider> colliders = Colliders();
            // Any pair with at least one trigger counts here, whereas Unity raises trigger
            // messages only when one of the pair also has a Rigidbody or CharacterController.
            var overlapping = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && Overlap(colliders[i], colliders[j]))
                        overlapping.Add((colliders[i], colliders[j]));
            foreach (var (a, b) in overlapping)
                if (!touching.Contains((a, b)))
                {
                    SendToObject(a.gameObject, "OnTriggerEnter", b);
                    SendToObject(b.gameObject, "OnTriggerEnter", a);
                }
            foreach (var (a, b) in touching)
                if (!overlapping.Contains((a, b)) && colliders.Contains(a) && colliders.Contains(b))
                {
                    SendToObject(a.gameObject, "OnTriggerExit", b);
                    SendToObject(b.gameObject, "OnTriggerExit", a);
                }
            touching = overlapping;
        }

        static List<Collider> Colliders() => objects.Where(gameObject => gameObject.activeInHierarchy)
            .SelectMany(gameObject => gameObject.components).OfType<Collider>().Where(collider => collider.enabled).ToList();

        static bool Overlap(Collider a, Collider b)
        {
            // Boxes are compared axis-aligned from centre and boxSize, ignoring rotation, where
            // Unity tests each collider's real oriented shape.
            Vector3 distance = a.transform.position - b.transform.position, reach = (a.boxSize + b.boxSize) / 2f;
            return Math.Abs(distance.x) < reach.x && Math.Abs(distance.y) < reach.y && Math.Abs(distance.z) < reach.z;
        }

        // A click picks the nearest collider box on the ray from Camera.main through the mouse;
        // pointer handlers hear the mouse come into and leave their rects; a press and release on
        // the same click target is a pointer click.
        static void Mouse()
        {
            Vector2 mouse = Input.mousePosition;
            Camera camera = Camera.main;
            if (Input.GetMouseButtonDown(0) && camera != null)
            {
                float tan = (float)Math.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2f), aspect = (float)Screen.width / Screen.height;
                Vector3 direction = camera.transform.rotation * new Vector3(
                    (mouse.x / Screen.width * 2f - 1f) * tan * aspect, (mouse.y / Screen.height * 2f - 1f) * tan, 1f);
                Collider nearest = null;
                float nearestDistance = float.MaxValue;
                foreach (Collider collider in Colliders())
                {
                    float distance = RayHit(camera.transform.position, direction, collider);
                    if (distance >= 0f && distance < nearestDistance) (nearest, nearestDistance) = (collider, distance);
                }
                if (nearest != null) SendToObject(nearest.gameObject, "OnMouseDown");
            }
            if (Input.GetMouseButtonDown(0)) pressed = ClickTarget(mouse);
            if (Input.GetMouseButtonUp(0))
            {
                GameObject released = ClickTarget(mouse);
                if (released != null && released == pressed)
                    foreach (IPointerClickHandler handler in released.components.OfType<IPointerClickHandler>().ToArray())
                        handler.OnPointerClick(new PointerEventData { position = mouse });
                pressed = null;
            }

            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!(behaviour is IPointerEnterHandler) && !(behaviour is IPointerExitHandler)) continue;
                bool takesPart = !behaviour.destroyed && behaviour.gameObject.activeInHierarchy && behaviour.transform is RectTransform;
                bool inside = takesPart && RectTransformUtility.RectangleContainsScreenPoint((RectTransform)behaviour.transform, mouse);
                if (inside && hovered.Add(behaviour))
                    (behaviour as IPointerEnterHandler)?.OnPointerEnter(new PointerEventData { position = mouse });
                else if (!inside && hovered.Remove(behaviour) && takesPart)
                    (behaviour as IPointerExitHandler)?.OnPointerExit(new PointerEventData { position = mouse });
            }
        }

        /// <summary>From the topmost UI graphic (Image or text) under the point, UI drawn later lying
        /// on top, the first object up its parents with a running click handler; or null.</summary>
        static GameObject ClickTarget(Vector2 point)
        {
            // Clicks reach handlers here with no EventSystem or GraphicRaycaster present; Unity
            // sends pointer events only through an EventSystem and a raycaster on the canvas.
            Transform hit = null;
            foreach (GameObject gameObject in InDrawOrder(objects.Where(o => o.transform.parent == null).Select(o => o.transform)))
                if (gameObject.activeInHierarchy && gameObject.transform is RectTransform rect &&
                    gameObject.components.Any(c => (c is Image || c is TMP_Text) && ((Behaviour)c).enabled) &&
                    RectTransformUtility.RectangleContainsScreenPoint(rect, point)) hit = rect;
            for (; hit != null; hit = hit.parent)
                if (hit.gameObject.components.Any(c => c is IPointerClickHandler && Runs((MonoBehaviour)c))) return hit.gameObject;
            return null;
        }

        static IEnumerable<GameObject> InDrawOrder(IEnumerable<Transform> transforms) =>
            transforms.SelectMany(t => new[] { t.gameObject }.Concat(InDrawOrder(t.children)));

        /// <summary>How far along the ray its box starts, or -1 where the ray misses it.</summary>
        static float RayHit(Vector3 origin, Vector3 direction, Collider collider)
        {
            Vector3 centre = collider.transform.position, half = collider.boxSize / 2f;
            float[] from = { origin.x, origin.y, origin.z }, along = { direction.x, direction.y, direction.z };
            float[] low = { centre.x - half.x, centre.y - half.y, centre.z - half.z };
            float[] high = { centre.x + half.x, centre.y + half.y, centre.z + half.z };
            float near = 0f, far = float.MaxValue;
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(along[axis]) < 1e-9f)
                {
                    if (from[axis] < low[axis] || from[axis] > high[axis]) return -1f;
                    continue;
                }
                float t1 = (low[axis] - from[axis]) / along[axis], t2 = (high[axis] - from[axis]) / along[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return -1f;
            }
            return near;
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
            foreach (GameObject gameObject in objects.ToArray()) MarkDestroyed(gameObject);
            objects.Clear();
            coroutines.Clear();
            scenes.Clear();
            awaitingAwake.Clear();
            toDestroy.Clear();
            touching.Clear();
            hovered.Clear();
            pressed = null;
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

        /// <summary>
        /// No OnDestroy is sent here; Unity sends OnDestroy to each destroyed behaviour that had
        /// awoken.
        /// </summary>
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

        /// <summary>To every MonoBehaviour of the object, enabled or not, as SendMessage does.</summary>
        static void SendToObject(GameObject gameObject, string message, params object[] args)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (!behaviour.destroyed) Send(behaviour, message, args);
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
            // An exception thrown by a message leaves Step at once and ends the frame there; Unity
            // logs it and goes on with the remaining scripts.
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
