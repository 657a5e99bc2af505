// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Events, TMPro): not the engine, only the
// members the plugin and the game stand-in call. Objects live in one scene; Awake then Start run on a component when
// its object first becomes active in the scene; Instantiate makes a deep copy whose events are its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object {
        internal static readonly List<GameObject> scene = new List<GameObject>();

        public virtual string name { get; set; }

        public static T Instantiate<T>(T original, Transform parent) where T : Object {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = Copy(source, parent);
            copy.Enter();
            return original is GameObject ? copy as T : copy.components[source.components.IndexOf(original as Component)] as T;
        }
        private static GameObject Copy(GameObject source, Transform parent) {
            GameObject copy = new GameObject(source.name, false) { activeSelf = source.activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Skip(1)) {
                // MemberwiseClone shares reference fields such as lists and arrays between
                // original and copy; Unity's Instantiate gives the copy its own serialized values.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                clone.woken = false;
                foreach (FieldInfo field in clone.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
                    if (field.FieldType.Namespace == "UnityEngine.Events") field.SetValue(clone, Activator.CreateInstance(field.FieldType));
                }
                copy.components.Add(clone);
            }
            foreach (Transform child in source.transform.children) Copy(child.gameObject, copy.transform);
            return copy;
        }
        /// <summary>
        /// Removes the object and its children from the scene at once and accepts only a
        /// GameObject; Unity defers destruction to the end of the frame, calls OnDestroy and also
        /// accepts components.
        /// </summary>
        public static void Destroy(Object obj) {
            GameObject gameObject = (GameObject)obj;
            gameObject.transform.parent = null;
            gameObject.Leave();
        }
        public static T FindObjectOfType<T>() where T : Object {
            return FindObjectsOfType<T>().FirstOrDefault();
        }
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object {
            return scene.Where(gameObject => includeInactive || gameObject.activeInHierarchy).SelectMany(gameObject => gameObject.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        public bool activeSelf = true;

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool inScene) {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            if (inScene) Enter();
        }
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Wake();
            return component;
        }
        public void SetActive(bool value) {
            activeSelf = value;
            Wake();
        }
        private IEnumerable<GameObject> Tree() => transform.children.ToList().SelectMany(child => child.gameObject.Tree()).Prepend(this);
        internal void Enter() {
            foreach (GameObject gameObject in Tree()) { gameObject.inScene = true; scene.Add(gameObject); }
            Wake();
        }
        internal void Leave() {
            foreach (GameObject gameObject in Tree()) { gameObject.inScene = false; scene.Remove(gameObject); }
        }
        private void Wake() {
            if (!inScene || !activeInHierarchy) return;
            List<Component> waking = Tree().Where(gameObject => gameObject.activeInHierarchy).SelectMany(gameObject => gameObject.components).Where(component => !component.woken).ToList();
            waking.ForEach(component => component.woken = true);
            // Awake and Start both run at once, one right after the other; in Unity, Start waits
            // until just before the object's first Update.
            foreach (string message in new[] { "Awake", "Start" }) {
                foreach (Component component in waking) component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(component, null);
            }
        }
    }

    public class Component : Object {
        internal bool woken;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent {
            get => parentTransform;
            // Local position and scale stay as they were; assigning parent in Unity keeps the
            // world position and changes the local values instead.
            set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
        }
        public Transform Find(string path) {
            Transform found = this;
            foreach (string part in path.Split('/')) found = found?.children.Find(child => child.name == part);
            return found;
        }
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class MonoBehaviour : Component {
        /// <summary>
        /// There is no enabled flag here, so this checks only whether the object is active.
        /// </summary>
        public bool isActiveAndEnabled => gameObject.activeInHierarchy;
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    /// <summary>
    /// A bundle here is plain text. A line with no indent is an asset's path, and its root object, named after the
    /// file, holds the lines below it; each of those is one object, one space deeper than its parent:
    /// [-]name[|Component[|field=value]...]. A leading "-" makes the object inactive, a Component is a class of the
    /// stand-ins by name, and field=value sets a field of the component before it.
    /// </summary>
    public class AssetBundle {
        private readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();

        public static AssetBundle LoadFromFile(string path) => Read(File.ReadAllLines(path));
        internal static AssetBundle Read(IEnumerable<string> lines) {
            AssetBundle bundle = new AssetBundle();
            List<Transform> parents = new List<Transform>();
            foreach (string line in lines.Where(line => line.Trim() != "")) {
                int depth = line.Length - line.TrimStart().Length;
                string[] parts = line.Trim().Split('|');
                GameObject gameObject = new GameObject(depth == 0 ? Path.GetFileNameWithoutExtension(line) : parts[0].TrimStart('-'), false);
                if (depth == 0) bundle.assets[line] = gameObject;
                else gameObject.transform.parent = parents[depth - 1];
                gameObject.activeSelf = !parts[0].StartsWith("-");
                parents.RemoveRange(depth, parents.Count - depth);
                parents.Add(gameObject.transform);
                Component component = null;
                foreach (string part in parts.Skip(1)) {
                    string[] field = part.Split('=', 2);
                    if (field.Length == 1) component = gameObject.AddComponent(typeof(Object).Assembly.GetTypes().First(type => type.Name == part));
                    else {
                        FieldInfo info = component.GetType().GetField(field[0]);
                        info.SetValue(component, Convert.ChangeType(field[1], info.FieldType));
                    }
                }
            }
            return bundle;
        }
        /// <summary>
        /// A name that is not in the bundle throws KeyNotFoundException here, while Unity's
        /// LoadAsset returns null.
        /// </summary>
        public T LoadAsset<T>(string name) where T : Object => assets[name] as T;
    }

    public class AudioClip : Object { }

    public class AudioSource : MonoBehaviour {
        public void PlayOneShot(AudioClip clip) => Debug.Log($"Sound: {clip.name}");
    }

    public static class Application {
        /// <summary>
        /// Null until a caller sets it; Unity gives a fixed, read-only path.
        /// </summary>
        public static string persistentDataPath;
    }

    public static class Debug {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine($"Warning: {message}");
        public static void LogError(object message) => Console.WriteLine($"Error: {message}");
    }

    public static class Random {
        private static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Mathf {
        public static int Clamp(int value, int min, int max) => Math.Min(Math.Max(value, min), max);
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Named by a using directive of the plugin; nothing in it is called.
    internal class Local { }
}

namespace UnityEngine.Events
{
    public class UnityEvent {
        private Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T0> {
        private Action<T0> listeners;
        public void AddListener(Action<T0> call) => listeners += call;
        public void Invoke(T0 arg0) => listeners?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : MonoBehaviour {
        public UnityEvent onClick = new UnityEvent();
        public void Select() { }
    }

    public class ScrollRect : MonoBehaviour {
        public float scrollSensitivity;
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.Events;

    public class TMP_Text : MonoBehaviour {
        public string text = "";
    }

    public class TMP_InputField : MonoBehaviour {
        public string text = "";
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }
}
