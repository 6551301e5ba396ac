// Plain stand-in for the Unity engine: objects, components and a frame loop that the host drives with Engine.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        public string name;
        // Copies the object, its components (each pointed at the copy) and its children, under parent; nothing is woken.
        public static GameObject Instantiate(GameObject original, Transform parent, bool instantiateInWorldSpace) {
            var copy = new GameObject(original.name); copy.transform.localScale = original.transform.localScale;
            // The copy is shallow: a component field that points into the original hierarchy still
            // points there, where Unity redirects such references to the copies.
            foreach (var c in original.components) { var k = (Component)c.MemberwiseClone(); k.gameObject = copy; copy.components.Add(k); }
            foreach (var child in original.transform.children) Instantiate(child.gameObject, copy.transform, false);
            copy.transform.SetParent(parent); return copy;
        }
        /// <summary>
        /// Takes effect at once, where Unity waits until the end of the frame; destroying a
        /// GameObject here stops only its own behaviours, not its children's.
        /// </summary>
        public static void Destroy(Object obj) {
            if (obj is Component c) c.gameObject.components.Remove(c); else if (obj is GameObject g) g.transform.SetParent(null);
            Engine.behaviours.RemoveAll(b => b == obj || b.gameObject == obj);
        }
        public static void DontDestroyOnLoad(Object target) { } // no scene is ever unloaded here
    }
    public class GameObject : Object {
        public readonly Transform transform; public bool activeSelf = true; internal readonly List<Component> components = new List<Component>();
        public GameObject(string name) { this.name = name; transform = new Transform { gameObject = this }; }
        /// <summary>
        /// Only sets the flag: behaviours keep getting Update and OnGUI, unlike Unity, where an
        /// inactive object's scripts stop.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new() {
            var c = new T { gameObject = this }; components.Add(c);
            if (c is MonoBehaviour b) { Engine.behaviours.Add(b); Engine.Call(b, "Awake"); }
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// includeInactive is ignored and inactive objects are searched too, unlike Unity, which
        /// skips them when it is false.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) => components.OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
    }
    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }
    public class Transform : Component {
        public Vector3 localScale = new Vector3(1, 1, 1); public Transform parent; internal readonly List<Transform> children = new List<Transform>();
        public void SetParent(Transform p) { parent?.children.Remove(this); parent = p; p?.children.Add(this); }
        public Transform Find(string n) => children.FirstOrDefault(t => t.gameObject.name == n);
    }
    public class MonoBehaviour : Component {
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine, 0);
    }
    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }
    public class WaitForSeconds { public readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class Material : Object {
        public readonly Dictionary<string, Color> colors;
        public Material(params string[] properties) => colors = properties.ToDictionary(p => p, p => Color.white);
        public Material(Material source) => colors = new Dictionary<string, Color>(source.colors);
        public bool HasProperty(string property) => colors.ContainsKey(property);
        public void SetColor(string property, Color color) => colors[property] = color;
    }
    public class Renderer : Component {
        public Material[] sharedMaterials = new Material[0]; Renderer copiesOwner;
        // The first read gives this renderer its own copies; a clone's copy of the field still names the original.
        public Material[] materials { get { if (copiesOwner != this) { sharedMaterials = sharedMaterials.Select(m => new Material(m)).ToArray(); copiesOwner = this; } return sharedMaterials; } }
    }
    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    }
    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public static Color operator *(Color c, float f) => new Color(c.r * f, c.g * f, c.b * f, c.a * f);
        public override string ToString() => $"({r:0.###}, {g:0.###}, {b:0.###})";
    }
    public struct Rect { public Rect(float x, float y, float width, float height) { } } // nothing here lays out or draws
    public static class Mathf {
        public static int Clamp(int value, int min, int max) => Math.Max(min, Math.Min(max, value));
        public static int Min(int a, int b) => Math.Min(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }
    public static class Random {
        static readonly System.Random rng = new System.Random();
        public static int Range(int min, int max) => rng.Next(min, max); // max excluded
    }
    public enum KeyCode { F7 }
    public static class Input {
        internal static KeyCode? down;
        public static bool GetKeyDown(KeyCode key) => down == key;
    }
    public static class Screen { public static int width = 1920, height = 1080; }
    // IMGUI records what it drew in the frame; a button is on when enabled, and returns the host's click on its text.
    public static class GUI {
        public static bool enabled = true; public static readonly List<string> drawn = new List<string>(); internal static string clicked;
        public static void Box(Rect position, string text) => drawn.Add("== " + text + " ==");
        public static void Label(Rect position, string text) => drawn.Add(text);
        public static bool Button(Rect position, string text) { drawn.Add("[" + text + "]" + (enabled ? "" : " (off)")); return enabled && clicked == text; }
    }
    // The engine's player loop: Start once, Update, coroutines whose wait is over, then OnGUI, one fixed time step per frame.
    public static class Engine {
        /// <summary>
        /// Each frame counts as exactly a tenth of a second, where Unity uses the real time between
        /// frames; so a yielded WaitForSeconds(0.25) resumes on the third frame after.
        /// </summary>
        public const float timeStep = 0.1f;
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        static List<(IEnumerator routine, float wait)> coroutines = new List<(IEnumerator, float)>();
        static KeyCode? key; static string click;
        public static void Press(KeyCode k) => key = k;
        public static void Click(string text) => click = text;
        public static void Reset() { behaviours.Clear(); started.Clear(); coroutines.Clear(); }
        internal static void Call(object o, string method) => o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(o, null);
        internal static void Resume(IEnumerator routine, float wait) {
            if (wait > 0) coroutines.Add((routine, wait)); else if (routine.MoveNext()) coroutines.Add((routine, (routine.Current as WaitForSeconds)?.seconds ?? timeStep));
        }
        public static void Frame() {
            Input.down = key; GUI.clicked = click; key = null; click = null; GUI.drawn.Clear();
            foreach (var b in behaviours.ToArray()) if (started.Add(b)) Call(b, "Start");
            foreach (var b in behaviours.ToArray()) Call(b, "Update");
            var due = coroutines; coroutines = new List<(IEnumerator, float)>();
            foreach (var (routine, wait) in due) Resume(routine, wait - timeStep);
            foreach (var b in behaviours.ToArray()) Call(b, "OnGUI");
            Input.down = null; GUI.clicked = null;
        }
    }
}
