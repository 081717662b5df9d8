// Stand-in for the Unity engine (UnityEngine), which can't run here: a plain in-memory world of
// objects, components, scenes and frames, with only the members that the game's scripts call.
// `Engine` is the host's side of it (scene builder, prefabs, running frames), not a Unity type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine { public MonoBehaviour owner; public IEnumerator it; public float at; }
        public static readonly List<GameObject> roots = new List<GameObject>();
        public static Action<string> build;
        public static string scene;
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly List<Routine> routines = new List<Routine>();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Register(string path, GameObject prefab)
        {
            prefabs[path] = prefab;
            roots.Remove(prefab);
        }

        // The call Unity lacks: frames of 1/60 s for the given time (Start, coroutines, delayed Destroy).
        public static void RunFrames(float seconds)
        {
            for (int n = (int)Math.Round(seconds * 60); n > 0; n--)
            {
                Time.time += Time.deltaTime;
                foreach (var b in Behaviours(roots).Where(b => b.awoken && !b.started).ToList())
                {
                    b.started = true;
                    Call(b, "Start");
                }
                foreach (var r in routines.ToList())
                    if (r.owner is null || !r.owner.destroyed && r.owner.gameObject.activeInHierarchy) { if (Time.time >= r.at) Step(r); }
                    else routines.Remove(r);
                foreach (var d in doomed.Where(d => Time.time >= d.at).ToList())
                {
                    doomed.Remove(d);
                    Object.Destroy(d.obj);
                }
            }
        }

        internal static IEnumerable<GameObject> Active(IEnumerable<GameObject> list) =>
            list.Where(g => g.activeSelf).SelectMany(g => Active(g.transform.children).Prepend(g));

        static IEnumerable<MonoBehaviour> Behaviours(IEnumerable<GameObject> list) =>
            Active(list).SelectMany(g => g.components).OfType<MonoBehaviour>();

        internal static void Wake(GameObject g)
        {
            if (!g.activeInHierarchy) return;
            foreach (var b in Behaviours(new[] { g }).Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        static void Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, Members)?.Invoke(target, args.Length == 0 ? null : args);

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator it)
        {
            var r = new Routine { owner = owner, it = it };
            routines.Add(r);
            Step(r);
        }

        static void Step(Routine r)
        {
            if (!r.it.MoveNext()) routines.Remove(r);
            else r.at = Time.time + (r.it.Current is WaitForSeconds w ? w.seconds - 0.001f : 0.001f);
        }

        internal static void SendMessage(GameObject g, string method, object[] args)
        {
            var receivers = g.components.Where(c => c.GetType().GetMethod(method, Members) != null).ToList();
            if (receivers.Count == 0) Debug.Log($"SendMessage {method} has no receiver!");
            receivers.ForEach(c => Call(c, method, args));
        }

        internal static void Repoint(Component c, Dictionary<Object, Object> map)
        {
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Members | BindingFlags.DeclaredOnly))
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out var copy)) f.SetValue(c, copy);
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        static GameObject Of(Object o) => o as GameObject ?? ((Component)o).gameObject;

        /// <summary>
        /// The rotation is ignored here; Unity applies it to the clone.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3? position = null, Quaternion rotation = default) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(Of(original), map);
            copy.name += "(Clone)";
            copy.transform.localPosition = position ?? copy.transform.localPosition;
            foreach (var c in map.Values.OfType<Component>()) Engine.Repoint(c, map);
            Engine.Wake(copy);
            return (T)map[original];
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { active = original.active };
            copy.transform.localPosition = original.transform.localPosition;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                // Every field is copied shallowly, private and non-serialized ones included, and
                // referenced lists are shared with the original; Unity copies only serialized
                // state, and copies it deeply.
                var clone = (Component)c.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (var child in original.transform.children) Copy(child, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>
        /// Destruction takes effect within this call and no OnDestroy runs; Unity defers it to the
        /// end of the frame and calls OnDestroy.
        /// </summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (t > 0)
            {
                Engine.doomed.Add((obj, Time.time + t - 0.001f));
                return;
            }
            if (obj is Component c) c.gameObject.components.Remove(c);
            else ((GameObject)obj).transform.SetParent(null);
            Mark(obj);
        }

        static void Mark(Object o)
        {
            o.destroyed = true;
            if (o is GameObject g)
            {
                g.components.ForEach(Mark);
                g.transform.children.ForEach(Mark);
            }
        }

        public static void DontDestroyOnLoad(Object target) => Of(target).kept = true;

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.Active(Engine.roots).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            // Every object gets a RectTransform here; in Unity, a new GameObject gets a plain
            // Transform.
            transform = AddComponent<RectTransform>();
            Engine.roots.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            // Only Awake runs on activation; OnEnable and OnDisable are never called here, unlike
            // in Unity.
            if (value) Engine.Wake(this);
        }

        /// <summary>
        /// Awake is not called here; Unity calls it at once when a component is added to an active
        /// object. Here it waits for a scene load, Instantiate or SetActive(true).
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Engine.Active(new[] { this }).SelectMany(g => g.components).OfType<T>().ToArray();
        public static GameObject Find(string name) => Engine.Active(Engine.roots).FirstOrDefault(g => g.name == name);
        /// <summary>
        /// Every extra argument is passed on; Unity's SendMessage passes at most one value.
        /// </summary>
        public void SendMessage(string methodName, params object[] value) => Engine.SendMessage(this, methodName, value);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        public Vector3 localPosition, eulerAngles;
        internal readonly List<GameObject> children = new List<GameObject>();
        public Transform parent { get; private set; }

        public Vector3 position
        {
            // The world position is just the sum of local positions; parent rotation and scale,
            // which Unity applies, play no part.
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index].transform;

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            var world = position;
            (parent is null ? Engine.roots : parent.children).Remove(gameObject);
            p?.children.Add(gameObject);
            parent = p;
            if (worldPositionStays) position = world;
        }

        public void Rotate(Vector3 eulers) => eulerAngles += eulers;
        public Vector3 InverseTransformPoint(Vector3 point) => point - position;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public override string ToString() => FormattableString.Invariant($"RGBA({r:0.##}, {g:0.##}, {b:0.##}, {a:0.##})");
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
        {
            float h = Range(hueMin, hueMax) * 6, s = Range(saturationMin, saturationMax), v = Range(valueMin, valueMax);
            Func<float, float> channel = n => v - v * s * Math.Clamp(Math.Min((n + h) % 6, 4 - (n + h) % 6), 0, 1);
            return new Color(channel(5), channel(3), channel(1));
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60 s here; Unity's deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 1 / 60f;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are kept in memory only, so they are lost when the program ends; Unity saves
        /// them.
        /// </summary>
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play sets isPlaying for good here; in Unity it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        Color color = Color.white;
        public bool isPlaying { get; private set; }
        public MainModule main => new MainModule { system = this };
        public void Play() => isPlaying = true;

        public struct MainModule
        {
            internal ParticleSystem system;
            public Color startColor { get => system.color; set => system.color = value; }
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (Engine.prefabs.TryGetValue(path, out var prefab)) return prefab as T;
            // Only a .json file under a Resources folder beside the program counts here; Unity
            // loads a text asset with any supported text extension.
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } as T : null;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            // The load completes within this call, destroying, building and waking at once; Unity
            // finishes LoadScene in the next frame.
            foreach (var g in Engine.roots.Where(g => !g.kept).ToList()) Object.Destroy(g);
            Engine.scene = sceneName;
            Engine.build(sceneName);
            Engine.roots.ToList().ForEach(Engine.Wake);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }
    public class Image : Component { public Color color = Color.white; }
    public class Button : Component { public bool interactable = true; }
    public class ScrollRect : Component { public bool vertical = true; }
}

// Placeholders, so that `using UnityEngine.Events;` and `using UnityEngine.Advertisements;` compile.
namespace UnityEngine.Events { public class UnityEvent { } }
namespace UnityEngine.Advertisements { public static class Advertisement { } }
