// A plain stand-in for the Unity engine, which is not rebuilt here: only the members that the
// scripts in src/ call, plus the level registry, frame loop and held keys with which the start
// (example/Program.cs) plays the engine's part. No screen, sound or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate only clones a GameObject here, because the cast throws for anything else, while
    /// Unity also accepts a component and returns the clone's matching component. The rotation
    /// argument is ignored here, while Unity applies it to the clone.
    /// </summary>
    public class Object
    {
        // Every object of the loaded level, children included; templates (prefabs) are not here.
        internal static List<GameObject> level = new List<GameObject>();

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Clone((GameObject)original, null);
            copy.transform.position = position;
            List<GameObject> tree = copy.Tree().ToList();
            foreach (GameObject gameObject in tree)
            {
                gameObject.inLevel = true;
                level.Add(gameObject);
            }
            foreach (GameObject gameObject in tree)
            {
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>())
                    behaviour.Send("Awake");
            }
            return copy;
        }

        // New components of the same types (so their field initialisers run) with the public
        // fields copied, and the children cloned at their offsets.
        private static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(true);
            copy.tag = original.tag;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            foreach (Component component in original.components)
            {
                // Only public instance fields are copied, and by plain assignment. A private field
                // marked SerializeField therefore starts at its initialiser here, while Unity also
                // copies serialized private fields. An array field is shared with the template
                // rather than duplicated.
                Component clone = (Component)Activator.CreateInstance(component.GetType());
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    field.SetValue(clone, field.GetValue(component));
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform)
                Clone(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>
        /// The object leaves the level at once, so even later scripts in the same frame no longer
        /// get messages from it. Unity instead destroys it after the current Update loop. A
        /// component passed in is ignored here, where Unity would remove that one component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject == null)
                return;
            gameObject.transform.parent = null;
            foreach (GameObject part in gameObject.Tree())
            {
                part.inLevel = false;
                level.Remove(part);
            }
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return level.SelectMany(gameObject => gameObject.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public readonly Transform transform = new Transform();
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool inLevel;

        // A new object is in the level, as in the engine; a prefab is a template outside it.
        public GameObject(bool prefab = false)
        {
            transform.gameObject = this;
            if (!prefab)
            {
                inLevel = true;
                level.Add(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (inLevel && component is MonoBehaviour)
                (component as MonoBehaviour).Send("Awake");
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// A tag that was never defined gives an empty array in this stub, unlike Unity, which
        /// throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return level.Where(gameObject => gameObject.tag == tag).ToArray();
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform)
            {
                foreach (GameObject part in child.gameObject.Tree())
                    yield return part;
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Calls Awake, Start, FixedUpdate or Update when the script has it, private or not.
        internal void Send(string message)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                method.Invoke(this, null);
        }
    }

    // Position only: a turn moves the children round the pivot and keeps no angle of its own.
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        private Transform parentTransform;
        private List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
                position = world;
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return parentTransform.children.IndexOf(this);
        }

        /// <summary>
        /// Only the z angle is used, and the transform itself keeps no rotation. Each child's
        /// offset is turned and then its own children are turned too. For example, 90 degrees takes
        /// an offset of (-1, 0) to (0, -1) and (0, 1) to (-1, 0).
        /// </summary>
        public void Rotate(Vector3 eulers)
        {
            // Rounded so that quarter turns keep whole-number offsets.
            double angle = eulers.z * Math.PI / 180;
            float cos = (float)Math.Round(Math.Cos(angle), 6);
            float sin = (float)Math.Round(Math.Sin(angle), 6);
            foreach (Transform child in children)
            {
                Vector3 offset = child.localPosition;
                child.localPosition = new Vector3(offset.x * cos - offset.y * sin, offset.x * sin + offset.y * cos, offset.z);
                child.Rotate(eulers);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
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

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
    }

    public struct Quaternion
    {
        public static Quaternion identity = new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color clear = new Color(0, 0, 0, 0);
        public static Color black = new Color(0, 0, 0, 1);
        public static Color white = new Color(1, 1, 1, 1);
        public static Color red = new Color(1, 0, 0, 1);
        public static Color green = new Color(0, 1, 0, 1);
        public static Color yellow = new Color(1, 0.92f, 0.016f, 1);
        public static Color magenta = new Color(1, 0, 1, 1);
        public static Color cyan = new Color(0, 1, 1, 1);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    }

    public static class Random
    {
        private static System.Random generator = new System.Random();

        // The max is left out.
        public static int Range(int min, int max) { return generator.Next(min, max); }
    }

    public static class Time
    {
        public static float timeScale = 1f;

        // One fixed frame step.
        public static float deltaTime { get { return 0.02f * timeScale; } }
    }

    public static class Screen
    {
        public static int width = 800;
        public static int height = 600;
    }

    public enum KeyCode { A, D, S, L, N, Y, Space, Escape, LeftArrow, RightArrow, DownArrow }

    public static class Input
    {
        private static HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

        // Starts a new hold of these keys (none lets all go) for the frames that follow.
        public static void Hold(IEnumerable<KeyCode> keys)
        {
            held = new HashSet<KeyCode>(keys);
            heldBefore.Clear();
        }

        internal static void EndFrame()
        {
            heldBefore = new HashSet<KeyCode>(held);
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !heldBefore.Contains(key); }
    }

    // Kept for the run only.
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> ints = new Dictionary<string, int>();
        private static Dictionary<string, string> strings = new Dictionary<string, string>();

        public static int GetInt(string key) { return ints.GetValueOrDefault(key); }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static string GetString(string key) { return strings.GetValueOrDefault(key, ""); }
        public static void SetString(string key, string value) { strings[key] = value; }

        public static void DeleteAll()
        {
            ints.Clear();
            strings.Clear();
        }
    }

    public static class Application
    {
        // The levels by name, each built by the start.
        public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
        public static string loadedLevelName;
        private static string pendingLevel;
        private static bool inFrame;

        // Within a frame the level changes at its end.
        public static void LoadLevel(string name)
        {
            if (inFrame)
            {
                pendingLevel = name;
                return;
            }
            foreach (GameObject gameObject in Object.level)
                gameObject.inLevel = false;
            Object.level.Clear();
            loadedLevelName = name;
            levels[name]();
        }

        // One frame: Start for behaviours not yet started, then FixedUpdate for each physics step
        // the frame holds (one unless told) and Update, for each.
        public static void Frame(int fixedSteps = 1)
        {
            inFrame = true;
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started && b.gameObject.inLevel))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (string message in Enumerable.Repeat("FixedUpdate", fixedSteps).Append("Update"))
            {
                foreach (MonoBehaviour behaviour in behaviours)
                {
                    if (behaviour.gameObject.inLevel)
                        behaviour.Send(message);
                }
            }
            Input.EndFrame();
            inFrame = false;
            if (pendingLevel != null)
            {
                string name = pendingLevel;
                pendingLevel = null;
                LoadLevel(name);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        /// <summary>
        /// Plays nothing here.
        /// </summary>
        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        // Its own material, never shared with another renderer.
        private Material ownMaterial = new Material();

        public Material material { get { return ownMaterial; } }
    }

    public class GUITexture : Component
    {
        public Color color;
        public Rect pixelInset;
    }
}
