// Stands in for the Unity engine, which can't run here: only the members that the game's scripts call.
// Engine (not Unity's) is the frame loop that the start and the tests run; no collision detection,
// rendering or audio output: the start or a test delivers collisions with SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Runs frames as Unity would, and records what the stand-ins were asked.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        public static List<string> Records = new List<string>();

        public static void Record(string what)
        {
            Records.Add(what);
            Console.WriteLine("  > " + what);
        }

        /// <summary>Awake on the first frame a script's object is active, Start before its first update.</summary>
        public static void Run(int frames)
        {
            for (int f = 0; f < frames; f++)
            {
                var live = objects.Where(o => o.activeInHierarchy).ToList();
                var scripts = live.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
                foreach (var s in scripts.Where(s => !s.awoken)) { s.awoken = true; s.Call("Awake"); }
                foreach (var s in scripts.Where(s => !s.started && s && s.gameObject.activeInHierarchy)) { s.started = true; s.Call("Start"); }
                Each(scripts, "FixedUpdate");
                foreach (var rb in live.SelectMany(o => o.components.OfType<Rigidbody2D>()))
                    rb.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
                Each(scripts, "Update");
                foreach (var r in routines.ToList())
                    if ((r.wait -= Time.deltaTime) <= 0) r.Advance();
                Each(scripts, "LateUpdate");
                Input.keysDown.Clear();
                SceneManager.Apply();
            }
        }

        /// <summary>
        /// Unlike Unity, a script's enabled flag is never checked. A disabled MonoBehaviour still
        /// gets FixedUpdate, Update and LateUpdate here, and Run still gives it Start.
        /// </summary>
        static void Each(List<MonoBehaviour> scripts, string method)
        {
            foreach (var s in scripts)
                if (s && s.started && s.gameObject.activeInHierarchy) s.Call(method);
        }

        /// <summary>For tests: a new, empty engine.</summary>
        public static void Reset()
        {
            foreach (var o in objects.ToList()) Object.Destroy(o);
            routines.Clear();
            Records.Clear();
            Physics2D.ignored.Clear();
            Input.touches = new Touch[0];
            Time.timeScale = 1;
            QualitySettings.vSyncCount = 1;
            Application.targetFrameRate = -1;
            SceneManager.Reset();
        }
    }

    internal class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public float wait;

        public void Advance()
        {
            // Only destruction of the owner ends a routine here. Unity also stops a
            // MonoBehaviour's coroutines when its GameObject is deactivated.
            if (!owner || !steps.MoveNext()) Engine.routines.Remove(this);
            else wait = (steps.Current as WaitForSeconds)?.seconds ?? 0;
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => (bool)a || (bool)b ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object o)
        {
            // Destruction is immediate in this stub: the object leaves Engine.objects at once and
            // turns false at once. Unity waits until the end of the current frame's update loop.
            o.destroyed = true;
            if (o is GameObject g)
            {
                Engine.objects.Remove(g);
                g.components.ForEach(c => c.destroyed = true);
                g.transform.children.ForEach(c => Destroy(c.gameObject));
            }
        }

        public static void DestroyObject(Object o) => Destroy(o);
        /// <summary>
        /// The cast throws for a component, whereas Unity accepts a component and keeps its
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform;
        internal bool kept;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal GameObject root => transform.parent == null ? this : transform.parent.gameObject.root;
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public void SendMessage(string method, object value)
        {
            // When no script declares the method, nothing happens. Unity's SendMessage by default
            // logs an error when it finds no receiver.
            foreach (var s in components.OfType<MonoBehaviour>().ToList()) s.Call(method, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>Positions are world positions; moving a parent does not move its children.</summary>
    public class Transform : Component
    {
        public Vector3 position;
        internal List<Transform> children = new List<Transform>();
        Transform _parent;

        public Transform parent
        {
            get => _parent;
            set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void Translate(Vector3 translation) => position += translation;
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Call(string method, params object[] args)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : args);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { owner = this, steps = routine };
            Engine.routines.Add(r);
            r.Advance();
        }

        public void Invoke(string method, float time) => StartCoroutine(After(time, method));

        IEnumerator After(float time, string method)
        {
            yield return new WaitForSeconds(time);
            Call(method);
        }
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>One frame at 60 fps, scaled.</summary>
        public static float deltaTime => timeScale / 60f;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            Vector3 toTarget = (Vector3)target - current;
            float distance = toTarget.magnitude;
            return distance <= maxDistanceDelta ? target : (Vector2)((Vector3)current + toTarget * (maxDistanceDelta / distance));
        }

        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3();
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        // As in Unity, equal within 1e-5.
        public static bool operator ==(Vector3 a, Vector3 b) => Distance(a, b) < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public static class Mathf
    {
        /// <summary>
        /// Math.Clamp throws ArgumentException when min exceeds max, whereas Unity's Mathf.Clamp
        /// does not throw.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static void OpenURL(string url) => Engine.Record("OpenURL " + url);
    }

    public static class QualitySettings { public static int vSyncCount = 1; }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    public struct Touch { public Vector2 position, deltaPosition; }
    public enum KeyCode { G }

    /// <summary>The start and the tests feed touches and the keys pressed down this frame.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault();

        /// <summary>100 screen pixels make one world unit; pixel (0, 0) is at the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(transform.position.x + p.x / 100, transform.position.y + p.y / 100, p.z);
    }

    public enum ForceMode2D { Impulse }

    /// <summary>Mass 1; the engine moves its object by velocity each frame.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity = (Vector3)velocity + force;
    }

    public static class Physics2D
    {
        internal static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static (int, int) Pair(int a, int b) => (Math.Min(a, b), Math.Max(a, b));
        /// <summary>
        /// Passing false removes no pair in this stub. In Unity, false makes the two layers collide
        /// again.
        /// </summary>
        public static void IgnoreLayerCollision(int a, int b, bool ignore) { if (ignore) ignored.Add(Pair(a, b)); }
        public static bool GetIgnoreLayerCollision(int a, int b) => ignored.Contains(Pair(a, b));
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Collision2D(GameObject other) { gameObject = other; }
        public Transform transform => gameObject.transform;
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
    public class SpriteRenderer : Behaviour { }
    public class Animator : Behaviour { public float speed = 1; }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; Engine.Record("Music plays"); }
        public void Stop() { isPlaying = false; Engine.Record("Music stops"); }
        public void PlayOneShot(AudioClip clip) => Engine.Record("Sound " + clip.name);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public int buildIndex; }
    public enum LoadSceneMode { Single }

    /// <summary>A load is applied at the end of the frame: objects not kept are destroyed, then sceneLoaded builds the new ones.</summary>
    public static class SceneManager
    {
        static Scene active;
        static int? pending;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void Apply()
        {
            if (pending == null) return;
            foreach (var o in Engine.objects.ToList())
                if (!o.root.kept) Object.Destroy(o);
            active.buildIndex = pending.Value;
            pending = null;
            Engine.Record("Scene " + active.buildIndex + " loaded");
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = new Scene();
            pending = null;
        }
    }
}
