// A stand-in for the Unity engine's player: the members that the host program calls to build
// scenes, feed input and run frames, and the frame loop behind the scripts' messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// The screen size in pixels, which Camera.ScreenToWorldPoint maps onto the camera's view.
        /// </summary>
        public static int width, height;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        internal static bool building;
        internal static string sceneToLoad;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>
        /// Registers how the scene of that name is built.
        /// </summary>
        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Keeps the object and its children out of the scene: no messages until it is copied.
        /// </summary>
        public static Transform Prefab(GameObject gameObject)
        {
            gameObject.prefab = true;
            return gameObject.transform;
        }

        /// <summary>
        /// The objects of the scene and those kept across loads, with or without the inactive ones.
        /// </summary>
        public static List<GameObject> Live(bool activeOnly)
        {
            return objects.Where(o => !o.root.prefab && (!activeOnly || o.activeInHierarchy)).ToList();
        }

        /// <summary>
        /// The mouse and the touches for the next frame; the touches last that frame only.
        /// </summary>
        public static void SetInput(bool mouseHeld, Vector2 mouse, params Touch[] touches)
        {
            Input.held = mouseHeld;
            Input.mouse = mouse;
            Input.touches = touches;
        }

        public static void RunFrame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            List<MonoBehaviour> scripts = Live(true).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            foreach (MonoBehaviour script in scripts.Where(s => s.gameObject.activeInHierarchy))
                Send(script, "Update");
            // Physics steps once after every Update with the whole scaled frame time, where Unity
            // steps 2D physics in fixed steps before Update.
            Physics2D.Step(Time.deltaTime);
            Input.wasHeld = Input.held;
            Input.touches = new Touch[0];
            EndFrame();
        }

        static void EndFrame()
        {
            foreach (GameObject gameObject in destroyed.ToList())
            {
                Remove(gameObject);
                gameObject.transform.SetParent(null);
            }
            destroyed.Clear();
            if (sceneToLoad == null) return;
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject gameObject in objects.Where(o => !o.root.kept).ToList())
                Remove(gameObject);
            int kept = objects.Count;
            building = true;
            scenes[name]();
            building = false;
            // Awake goes to the scripts of every new scene object, inactive ones included, unlike
            // Unity, which wakes a script only once its object is active.
            foreach (Component component in objects.Skip(kept).Where(o => !o.root.prefab).SelectMany(o => o.components).ToList())
                Send(component, "Awake");
        }

        static void Remove(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform)
                Remove(child.gameObject);
            if (objects.Remove(gameObject) && !gameObject.root.prefab)
                foreach (Component component in gameObject.components)
                    Send(component, "OnDestroy");
        }

        /// <summary>
        /// Calls the script's message where it, or a base class, declares it.
        /// </summary>
        internal static void Send(Component component, string message, params object[] arguments)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = component.GetType(); component is MonoBehaviour && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(message, flags);
                if (method == null) continue;
                method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, arguments, null);
                return;
            }
        }

        internal static Object Copy(Object original)
        {
            GameObject source = original is Component component ? component.gameObject : (GameObject)original;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, copies);
            foreach (Component made in copies.Values.OfType<Component>().Where(c => !(c is Transform)))
                for (Type type = made.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(made);
                        if (value is Object reference && copies.ContainsKey(reference)) field.SetValue(made, copies[reference]);
                        if (value is UI.Button.ButtonClickedEvent onClick) field.SetValue(made, onClick.Copy(copies));
                    }
            // Every copied script is woken here even when its object is inactive, unlike Unity,
            // which waits until the object is active.
            foreach (Component made in copies.Values.OfType<Component>())
                Send(made, "Awake");
            return copies[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                Component made = copy.Add(component.Clone());
                if (made is MonoBehaviour script) script.started = false;
                copies[component] = made;
            }
            foreach (Transform child in source.transform)
                CopyTree(child.gameObject, copy.transform, copies);
            return copy;
        }
    }
}
