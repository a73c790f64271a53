// Stand-in for the Unity engine, not Unity's code: objects, components, input, time and the frame
// loop, only as far as src/, the example and the tests use them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        // Copies a GameObject: same name and tag, new components of the same types with their public
        // fields copied, references to the original pointed at the copy's own.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var from = (GameObject)original;
            var copy = new GameObject(from.name) { tag = from.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var c in from.components.Skip(1))
            {
                copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            }
            for (int i = 1; i < from.components.Count; i++)
            {
                foreach (var f in from.components[i].GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    object value = f.GetValue(from.components[i]);
                    if (value == from)
                    {
                        value = copy;
                    }
                    else if (value is Component c && c.gameObject == from)
                    {
                        value = copy.components[from.components.IndexOf(c)];
                    }
                    f.SetValue(copy.components[i], value);
                }
            }
            return copy;
        }

        public static void Destroy(Object obj)
        {
            SceneManager.destroyed.Add((GameObject)obj);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        // Joins the level in play.
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            SceneManager.objects.Add(this);
        }

        public bool activeSelf => active;
        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            SceneManager.objects.Where(o => o.active && o.tag == tag).ToArray();

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        // Physics step of the frame loop; engine components that move or play override it.
        internal virtual void Step()
        {
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public static void print(object message)
        {
            Console.WriteLine(message);
        }

        // Calls a script's own method by name, as Unity does; an exception is shown and play goes on.
        internal void Call(string method, params object[] args)
        {
            try
            {
                GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : parent.rotation.Inverse() * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : parent.rotation.Inverse() * value; }
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 up => rotation * new Vector3(0, 1, 0);
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; }

        // Replaces the level in play at the end of the frame.
        public static void LoadLevel(string name)
        {
            if (SceneManager.Exists(name))
            {
                SceneManager.pending = name;
            }
        }
    }

    public enum KeyCode
    {
        Return,
        Space
    }

    // The host sets the keys held and the axes' values.
    public static class Input
    {
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static HashSet<KeyCode> lastFrame = new HashSet<KeyCode>();

        public static bool anyKeyDown => held.Any(k => !lastFrame.Contains(k));

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !lastFrame.Contains(key);

        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static int Range(int min, int max) => generator.Next(min, max);
    }
}

namespace UnityEngine.SceneManagement
{
    // The levels the host registers, the objects of the one in play, and the frame loop.
    public static class SceneManager
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> destroyed = new HashSet<GameObject>();
        internal static string pending;
        static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void Register(string name, Action build)
        {
            levels[name] = build;
        }

        public static void LoadScene(string name)
        {
            if (!Exists(name))
            {
                return;
            }
            objects.Clear();
            destroyed.Clear();
            touching.Clear();
            Application.loadedLevelName = name;
            levels[name]();
        }

        internal static bool Exists(string name)
        {
            if (!levels.ContainsKey(name))
            {
                Console.WriteLine("Error: level '" + name + "' is not registered");
            }
            return levels.ContainsKey(name);
        }

        // Runs one frame: Start, Update, physics, triggers, then destroys and a level load.
        public static void Frame()
        {
            var present = objects.ToArray();
            foreach (var b in Behaviours(present).Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (var b in Behaviours(present).Where(b => b.started))
            {
                b.Call("Update");
            }
            foreach (var o in objects.ToArray().Where(o => o.activeSelf))
            {
                foreach (var c in o.components.ToArray())
                {
                    c.Step();
                }
            }
            var colliders = objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<Collider>()).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                        {
                            Enter(a, b);
                            Enter(b, a);
                        }
                    }
                }
            }
            touching = now;
            objects.RemoveAll(destroyed.Contains);
            destroyed.Clear();
            Input.lastFrame = new HashSet<KeyCode>(Input.held);
            if (pending != null)
            {
                string name = pending;
                pending = null;
                LoadScene(name);
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject[] list) =>
            list.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>());

        static void Enter(Collider self, Collider other)
        {
            foreach (var b in self.gameObject.GetComponents<MonoBehaviour>())
            {
                b.Call("OnTriggerEnter", other);
            }
        }
    }
}
