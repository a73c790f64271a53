// Stand-in for the Unity engine, not Unity's code: objects, components, vector math, input, time, the
// frame loop with simple physics, straight-line path-following and timed sound, and level loads, only
// as far as src/, the example and the tests use them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        // A copy: new components of the same types, public fields copied, self-references redirected.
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

        /// <summary>
        /// Only a GameObject can be passed here; a component throws InvalidCastException, unlike
        /// Unity, where Destroy removes just that component.
        /// </summary>
        public static void Destroy(Object obj) => SceneManager.destroyed.Add((GameObject)obj);
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string is accepted, unlike Unity, which throws when the tag is not defined.
        /// </summary>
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

        public void SetActive(bool value) => active = value;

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

        public static void print(object message) => Console.WriteLine(message);

        // Calls a script's method by name; an exception is shown and play goes on.
        internal void Call(string method, params object[] args)
        {
            try
            {
                GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field: setting it keeps localPosition, so the world position changes, unlike
        /// Unity's parent setter, which keeps the world position.
        /// </summary>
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

        /// <summary>
        /// An unknown axis gives 0 here, unlike Unity, which throws.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
    }

    public static class Time
    {
        /// <summary>
        /// A fixed value, unlike Unity, where each frame's time varies.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);

        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Faces the direction with y up: a turn about y, then a tilt about x.
        public static Quaternion LookRotation(Vector3 forward)
        {
            var f = forward.normalized;
            double yaw = Math.Atan2(f.x, f.z) / 2;
            double pitch = -Math.Asin(f.y) / 2;
            return new Quaternion(0, (float)Math.Sin(yaw), 0, (float)Math.Cos(yaw))
                * new Quaternion((float)Math.Sin(pitch), 0, 0, (float)Math.Cos(pitch));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t;
            var q = new Quaternion(a.x * (1 - t) + b.x * s, a.y * (1 - t) + b.y * s, a.z * (1 - t) + b.z * s, a.w * (1 - t) + b.w * s);
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0) * q.Inverse();
            return new Vector3(r.x, r.y, r.z);
        }

        internal Quaternion Inverse() => new Quaternion(-x, -y, -z, w);
    }

    public enum RigidbodyConstraints
    {
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force) => velocity = velocity + force * (Time.deltaTime / mass);

        // Gravity moves the body; the ground at y = 0 stops it.
        internal override void Step()
        {
            if (constraints == RigidbodyConstraints.FreezeAll)
            {
                return;
            }
            velocity.y -= 9.81f * Time.deltaTime;
            var p = transform.position + velocity * Time.deltaTime;
            // Unity has no built-in ground; here, landing also zeroes the horizontal velocity.
            if (p.y <= 0)
            {
                p.y = 0;
                velocity = new Vector3();
            }
            transform.position = p;
        }
    }

    // A sphere around its object.
    public class Collider : Component
    {
        public float radius = 0.5f;
    }

    // Goes straight to its destination: there is no nav mesh.
    public class NavMeshAgent : Component
    {
        public float speed;
        Vector3? destination;

        public void SetDestination(Vector3 target) => destination = target;

        internal override void Step()
        {
            if (destination == null)
            {
                return;
            }
            var way = destination.Value - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = way.magnitude <= step ? destination.Value : transform.position + way.normalized * step;
        }
    }

    public class Animator : Component
    {
        public Dictionary<string, bool> values { get; } = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => values[name] = value;

        /// <summary>
        /// The trigger stays true until set false, unlike Unity, where a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => values[name] = true;

        public bool GetBool(string name) => values.TryGetValue(name, out bool value) && value;
    }

    public class AudioSource : Component
    {
        AudioClip current;
        float played = -1;

        // A new clip stops playback, as in Unity
        public AudioClip clip
        {
            get => current;
            set
            {
                if (value != current) played = -1;
                current = value;
            }
        }

        public bool isPlaying => played >= 0 && clip != null && played < clip.length;

        public void Play() => played = 0;

        internal override void Step()
        {
            if (played >= 0)
            {
                played += Time.deltaTime;
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class Canvas : Component
    {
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

        public static void Register(string name, Action build) => levels[name] = build;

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
            bool known = levels.ContainsKey(name);
            if (!known)
            {
                Console.WriteLine("Error: level '" + name + "' is not registered");
            }
            return known;
        }

        // Runs one frame: Start, the host's UI events, Update, physics, triggers, then destroys and a
        // level load.
        public static void Frame(Action events = null)
        {
            // Awake, OnEnable, FixedUpdate, LateUpdate, OnTriggerStay and OnTriggerExit are never
            // called, unlike in Unity.
            var present = objects.ToArray();
            foreach (var b in Behaviours(present).Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            events?.Invoke();
            foreach (var b in Behaviours(present).Where(b => b.started))
            {
                b.Call("Update");
            }
            foreach (var c in objects.Where(o => o.activeSelf).SelectMany(o => o.components).ToArray())
            {
                c.Step();
            }
            var colliders = objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<Collider>()).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    // Any two overlapping active colliders fire OnTriggerEnter, with no isTrigger
                    // flag or Rigidbody needed, unlike Unity.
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

        /// <summary>
        /// Only each object's own active flag counts, unlike Unity, where the children of an
        /// inactive parent stop too.
        /// </summary>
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

namespace UnityEngine.UI
{
    public class Text : UnityEngine.Component
    {
        public string text = "";
    }
}
