// Stand-in for the Unity engine, not Unity's code: vector math and the engine components that
// src/ uses, with simple physics, straight-line path-following and timed sound playback.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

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
        public float x;
        public float y;
        public float z;
        public float w;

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
        None = 0,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force)
        {
            velocity = velocity + force * (Time.deltaTime / mass);
        }

        // Gravity moves the body; the ground at y = 0 stops it.
        internal override void Step()
        {
            if (constraints == RigidbodyConstraints.FreezeAll)
            {
                return;
            }
            velocity.y -= 9.81f * Time.deltaTime;
            var p = transform.position + velocity * Time.deltaTime;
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

        public void SetDestination(Vector3 target)
        {
            destination = target;
        }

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

        public void SetBool(string name, bool value)
        {
            values[name] = value;
        }

        public void SetTrigger(string name)
        {
            values[name] = true;
        }

        public bool GetBool(string name) => values.TryGetValue(name, out bool value) && value;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        float played = -1;

        public bool isPlaying => played >= 0 && clip != null && played < clip.length;

        public void Play()
        {
            played = 0;
        }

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

namespace UnityEngine.UI
{
    public class Text : UnityEngine.Component
    {
        public string text = "";
    }
}
