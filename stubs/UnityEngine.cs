// Stand-in for the Unity engine (UnityEngine): Unity cannot run here and is not rebuilt. This plain
// replacement holds only the members that the scripts, the asset stand-ins, GameManager and the
// example call, and the frame loop that the host's part (Engine) drives. No rendering, audio
// output or physics solver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.UI { }

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Gone(a) && Gone(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) => Engine.doomed.Add(obj);
        /// <summary>
        /// This stub casts to GameObject, so passing a component throws here. Unity accepts a
        /// component and keeps its game object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        /// <summary>
        /// Gives a blank object that has only a Transform and the original's name plus "(Clone)".
        /// Unity copies the original with all its components and children.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var clone = new GameObject(original.name + "(Clone)");
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            return clone;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        /// <summary>
        /// Only sets the flag. No OnEnable or OnDisable is called, as Unity would call them.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake runs inside AddComponent even when the object is inactive. Unity holds Awake
            // back until the object is activated.
            var component = new T { gameObject = this };
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public static GameObject Find(string name) => Engine.objects.Find(g => g.activeSelf && g.name == name);

        // Reaches private methods too, and starts those that return IEnumerator as coroutines.
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no behaviour has is skipped silently. Unity's default SendMessage logs
            // an error when there is no receiver.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray()) behaviour.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Runs the routine at once up to its first yield; the frame loop resumes it.
        public void StartCoroutine(IEnumerator routine)
        {
            var running = new Routine { owner = this };
            running.stack.Push(routine);
            Engine.routines.Add(running);
            running.Step();
        }

        public void StartCoroutine(string methodName) => Call(methodName);

        public void StopAllCoroutines()
        {
            foreach (var running in Engine.routines) if (running.owner == this) running.done = true;
        }

        internal void Call(string method, object arg = null)
        {
            var found = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (found != null && found.Invoke(this, found.GetParameters().Length > 0 ? new[] { arg } : null) is IEnumerator routine)
                StartCoroutine(routine);
        }
    }

    class Routine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float until;
        internal bool done;

        // Runs up to the next yield: a yielded IEnumerator runs nested, WaitForSeconds sets the
        // scaled time to resume at, anything else resumes next frame.
        internal void Step()
        {
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
                until = Time.time + (top.Current is WaitForSeconds wait ? wait.seconds : 0);
                return;
            }
            done = true;
        }
    }

    /// <summary>
    /// The host's part that Unity plays: runs a frame, builds registered scenes, resets for tests.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Object> doomed = new List<Object>();
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        public static void Frame(float dt)
        {
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            var due = routines.ToArray();
            foreach (var behaviour in objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.destroyed || !behaviour.enabled || !behaviour.gameObject.activeSelf) continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
                behaviour.Call("Update");
            }
            foreach (var running in due)
                if (!running.done && !running.owner.destroyed && Time.time >= running.until) running.Step();
            routines.RemoveAll(running => running.done || running.owner.destroyed);
            foreach (var obj in doomed) Kill(obj);
            doomed.Clear();
        }

        internal static void Kill(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component component) component.gameObject.components.Remove(component);
            else if (obj is GameObject gameObject)
            {
                objects.Remove(gameObject);
                foreach (var part in gameObject.components) part.destroyed = true;
            }
        }

        public static void Reset()
        {
            foreach (var gameObject in objects.ToArray()) Kill(gameObject);
            routines.Clear();
            doomed.Clear();
            PlayerPrefs.ints.Clear();
            Gizmos.lines.Clear();
            Time.time = Time.timeSinceLevelLoad = 0;
            Time.timeScale = 1;
            Application.loadedLevel = 0;
        }
    }

    public static class Application
    {
        public static int loadedLevel;

        public static void LoadLevel(int index)
        {
            loadedLevel = index;
            foreach (var gameObject in Engine.objects.ToArray()) if (!gameObject.kept) Engine.Kill(gameObject);
            Time.timeSinceLevelLoad = 0;
            // An index with no registered builder leaves an empty scene, whereas Unity reports
            // that the level cannot be loaded.
            if (Engine.scenes.TryGetValue(index, out var build)) build();
        }
    }

    public static class Time
    {
        public static float deltaTime, time, timeSinceLevelLoad, timeScale = 1;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        public Vector3 position, localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        // No hierarchy here, so local and world space are the same.
        public Vector3 localPosition { get => position; set => position = value; }
        public Vector3 eulerAngles => rotation.eulerAngles;
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    // Unity's conventions: z forward, y up, Euler angles in degrees applied z, then x, then y.
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);
        const float Degree = MathF.PI / 180;

        static Quaternion About(float degrees, float ax, float ay, float az)
        {
            float s = MathF.Sin(degrees * Degree / 2);
            return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(degrees * Degree / 2));
        }

        public static Quaternion Euler(Vector3 e) => About(e.y, 0, 1, 0) * About(e.x, 1, 0, 0) * About(e.z, 0, 0, 1);

        public static Quaternion LookRotation(Vector3 forward) => forward.magnitude == 0 ? identity
            : Euler(new Vector3(-MathF.Asin(forward.y / forward.magnitude) / Degree, MathF.Atan2(forward.x, forward.z) / Degree, 0));

        // Normalised linear interpolation along the shorter way: the same ends as a true slerp.
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t;
            var q = new Quaternion(a.x * (1 - t) + b.x * s, a.y * (1 - t) + b.y * s, a.z * (1 - t) + b.z * s, a.w * (1 - t) + b.w * s);
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Vector3(r.x, r.y, r.z);
        }

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 forward = this * new Vector3(0, 0, 1), up = this * new Vector3(0, 1, 0), right = this * new Vector3(1, 0, 0);
                return new Vector3(Degrees(MathF.Asin(Math.Clamp(-forward.y, -1, 1))), Degrees(MathF.Atan2(forward.x, forward.z)), Degrees(MathF.Atan2(right.y, up.y)));
            }
        }

        static float Degrees(float radians) => (radians / Degree + 360) % 360;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0, 1);
        public static Color red => new Color(1, 0, 0, 1);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random source = new System.Random();
        /// <summary>
        /// The upper end is never returned, because NextDouble stays below 1. Unity's float Range
        /// can return max as well.
        /// </summary>
        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }

    public static class PlayerPrefs
    {
        // In memory: nothing outlives the run.
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void Save() { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static readonly List<(Vector3 from, Vector3 to)> lines = new List<(Vector3, Vector3)>();
        public static void DrawLine(Vector3 from, Vector3 to) => lines.Add((from, to));
    }

    public class Animation : Behaviour
    {
        public string playing;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        /// <summary>
        /// An unknown name gives a new state here, whereas Unity returns null for a clip the
        /// Animation does not have.
        /// </summary>
        public AnimationState this[string name] => states.TryGetValue(name, out var state) ? state : states[name] = new AnimationState();
        public void Play(string animation) => playing = animation;
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void Play() => played.Add(clip);
        public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot);
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints;
    }

    /// <summary>
    /// No physics runs in this stub, so OnTriggerEnter is never raised, and the tests send it
    /// through SendMessage. In Unity the physics engine calls it when colliders overlap.
    /// </summary>
    public class Collider : Component { }

    public class CapsuleCollider : Collider
    {
        public bool isTrigger;
    }

    public class CharacterController : Collider
    {
        public bool isGrounded;
        /// <summary>
        /// Moves by the full motion with no collision and never sets isGrounded. Unity's Move
        /// resolves collisions and updates isGrounded from them.
        /// </summary>
        public void Move(Vector3 motion) => transform.position += motion;
    }

    /// <summary>
    /// A MonoBehaviour that moves straight toward the destination at speed, with no path,
    /// acceleration or stopping distance. Unity's agent is not a MonoBehaviour and follows a
    /// NavMesh path.
    /// </summary>
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f;
        Vector3? destination;

        public void SetDestination(Vector3 target) => destination = target;

        void Update()
        {
            if (destination is Vector3 target)
            {
                Vector3 way = target - transform.position;
                float step = speed * Time.deltaTime;
                transform.position = way.magnitude <= step ? target : transform.position + way.normalized * step;
            }
        }
    }

    public class Camera : Behaviour { }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Texture : Object { }

    public struct RaycastHit { }
}
