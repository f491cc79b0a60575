// Stand-in for the Unity engine (UnityEngine): only the members the game calls, with no physics and
// no rendering. The example host plays the engine's part: it builds the scene, calls Start and
// Update, and passes on touch and physics contacts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b) { Vector3 d = a - b; return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z); }
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Degrees, turned about z, then x, then y, as Unity does.</summary>
        public static Quaternion Euler(Vector3 e)
        {
            double h = Math.PI / 360;
            double cx = Math.Cos(e.x * h), sx = Math.Sin(e.x * h), cy = Math.Cos(e.y * h), sy = Math.Sin(e.y * h), cz = Math.Cos(e.z * h), sz = Math.Sin(e.z * h);
            return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz), (float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    }

    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();
        public static int Range(int min, int max) => s_random.Next(min, max);
        public static float Range(float min, float max) => min + (float)(s_random.Next(int.MaxValue) / (double)(int.MaxValue - 1)) * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, read when that path changes.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_values;
        private static string s_file;

        public static int GetInt(string key) => __Values().TryGetValue(key, out string value) ? int.Parse(value) : 0;
        public static string GetString(string key) => __Values().TryGetValue(key, out string value) ? value : "";
        public static void SetInt(string key, int value)
        {
            __Values()[key] = value.ToString();
            // Writes the whole file on every SetInt, whereas Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            File.WriteAllLines(s_file, s_values.Select(p => p.Key + "\t" + p.Value));
        }

        private static Dictionary<string, string> __Values()
        {
            string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            if (s_file != file)
            {
                s_file = file;
                s_values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
            }
            return s_values;
        }
    }

    // Set by the host.
    public static class Application { public static string persistentDataPath = "."; }
    public static class Screen { public static int width = 1080, height = 1920; }
    /// <summary>
    /// A fixed 1/32 s unless the host sets it, whereas Unity measures each frame.
    /// </summary>
    public static class Time { public static float deltaTime = 1 / 32f; }
    public static class Input
    {
        public static bool mouseHeld;
        public static Vector3 mousePosition;
        /// <summary>
        /// The button index is ignored: one flag answers for every button, whereas Unity reports
        /// the button asked for.
        /// </summary>
        public static bool GetMouseButton(int button) => mouseHeld;
    }

    /// <summary>A destroyed object compares equal to null at once, but its fields stay readable.</summary>
    public class Object
    {
        public string name;
        internal bool m_destroyed;

        public static implicit operator bool(Object o) => !(o is null) && !o.m_destroyed;
        public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// Takes effect at once, whereas Unity destroys the object at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.__Destroy();
            else if (!(obj is null)) obj.m_destroyed = true;
        }

        /// <summary>Builds the original's resource file again.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            // Changes made to the original after it was loaded are not carried over, whereas Unity
            // copies the object's current state.
            GameObject go = Resources.__Build(original.m_source, true);
            go.transform.parent = parent;
            go.transform.position = position;
            go.transform.rotation = rotation;
            return go;
        }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.s_scene.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> s_scene = new List<GameObject>();
        internal static bool s_loading;
        internal readonly List<Component> m_components = new List<Component>();
        internal string m_source;
        private bool m_active = true;
        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transform = (Transform)__Attach(rect ? new RectTransform() : new Transform());
            if (!s_loading) s_scene.Add(this);
        }

        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { m_active = value; }
        public T AddComponent<T>() where T : Component, new() => (T)__Attach(new T());
        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Matches the name only, whereas Unity's Find also accepts a path with '/'.
        /// </summary>
        public static GameObject Find(string name) => s_scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        internal Component __Attach(Component c)
        {
            c.gameObject = this;
            c.name = name;
            m_components.Add(c);
            return c;
        }

        internal void __Destroy()
        {
            m_destroyed = true;
            s_scene.Remove(this);
            m_components.ForEach(c => c.m_destroyed = true);
            foreach (Transform child in transform.m_children.ToArray()) child.gameObject.__Destroy();
            transform.parent?.m_children.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>The position is the parent's position plus the local one; rotation and scale are plain fields.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> m_children = new List<Transform>();
        private Transform m_parent;
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get => m_parent is null ? localPosition : m_parent.position + localPosition;
            set => localPosition = m_parent is null ? value : value - m_parent.position;
        }

        /// <summary>Keeps the world position, as Unity does.</summary>
        public Transform parent
        {
            get => m_parent;
            set
            {
                Vector3 pos = position;
                m_parent?.m_children.Remove(this);
                m_parent = value;
                value?.m_children.Add(this);
                position = pos;
            }
        }

        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if ((t = t.m_children.FirstOrDefault(c => c.name == part)) is null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform { public Vector2 sizeDelta; }
    public class Behaviour : Component { public bool enabled = true; }
    public class MonoBehaviour : Behaviour { }
    public class Animator : Behaviour { }
    public class Collider : Component { public bool enabled = true; }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8, FreezeRotation = 112, FreezeAll = 126 }

    /// <summary>Nothing moves it: AddForce only adds to the velocity what one 0.02 s step gives a mass of 1.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;
        public void AddForce(Vector3 force) { velocity = velocity + force * 0.02f; }
        public void Sleep() { velocity = Vector3.zero; }
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public Collision(GameObject other) { gameObject = other; }
    }

    public class MeshRenderer : Component
    {
        private Material m_material;
        public Material material => m_material ??= new Material();
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
        public Texture mainTexture => m_textures.TryGetValue("_MainTex", out Texture t) ? t : null;
        public void SetTexture(string name, Texture value) { m_textures[name] = value; }
    }

    public class Texture : Object { }
    public class AudioClip : Object { }

    /// <summary>There is no sound device here: it prints the clip.</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Console.WriteLine("[sound] " + clip.name); }
    }

    /// <summary>
    /// A GameObject is built from Resources/&lt;path&gt;.txt: one line an object, "path: words", where the
    /// path is under the root ("." for the root) and the words are component type names, tag=T and
    /// size=W,H (a RectTransform). Textures and audio clips are missing art: blank assets named by path.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        public static T Load<T>(string path) where T : Object
        {
            if (!s_assets.TryGetValue(path, out Object asset))
            {
                // A GameObject with no resource file throws from File.ReadAllLines, whereas
                // Unity's Load returns null.
                asset = typeof(T) == typeof(GameObject) ? __Build(path, false) : (Object)Activator.CreateInstance(typeof(T));
                asset.name ??= path;
                s_assets[path] = asset;
            }
            return (T)asset;
        }

        internal static GameObject __Build(string path, bool inScene)
        {
            GameObject.s_loading = !inScene;
            GameObject root = new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { m_source = path };
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt")))
            {
                string[] parts = line.Split(':');
                string[] words = parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                GameObject go = root;
                foreach (string name in parts[0] == "." ? new string[0] : parts[0].Split('/'))
                {
                    Transform child = go.transform.Find(name);
                    if (child is null)
                    {
                        child = new GameObject(name, words.Any(w => w.StartsWith("size="))).transform;
                        child.parent = go.transform;
                    }
                    go = child.gameObject;
                }
                foreach (string word in words)
                {
                    if (word.StartsWith("tag=")) go.tag = word.Substring(4);
                    else if (word.StartsWith("size=")) { string[] s = word.Substring(5).Split(','); ((RectTransform)go.transform).sizeDelta = new Vector2(float.Parse(s[0]), float.Parse(s[1])); }
                    else go.__Attach((Component)Activator.CreateInstance(__Type(word)));
                }
            }
            GameObject.s_loading = false;
            return root;
        }

        /// <summary>A component type of this assembly or of one that references it, by its short name.</summary>
        private static Type __Type(string name)
        {
            if (!s_types.TryGetValue(name, out Type type))
            {
                s_types[name] = type = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a == typeof(Component).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "stubs"))
                    .SelectMany(a => a.GetTypes()).First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
            }
            return type;
        }
    }
}
