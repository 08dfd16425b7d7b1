// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement and
// UnityEngine.Events): a plain one that lets the game's scripts run, not the engine. It keeps the
// objects of one scene, runs Awake, Start, Update, Invoke, coroutines and tweens on a frame clock
// (Engine.Run) and prints sounds, particles and scene loads. It draws nothing and detects no
// collisions: the caller hands in trigger and collision messages with SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using N = System.Numerics;

namespace UnityEngine
{
    /// <summary>The frame clock, the scene's objects and the timers of Invoke, coroutines and delayed Destroy.</summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> scene = new List<GameObject>();
        static readonly List<Timer> timers = new List<Timer>();
        internal static event Action<float> Ticked;

        class Timer { public Object owner; public string name; public float at, every; public Action act; }

        /// <summary>Runs the frames of this many seconds, at least one.</summary>
        public static void Run(float seconds)
        {
            var end = Time.time + seconds - FrameTime / 2;
            do Frame(); while (Time.time < end);
        }

        /// <summary>Takes a prefab out of the scene: an asset that is only copied, never run, and kept across scene loads.</summary>
        public static GameObject ToAsset(GameObject prefab)
        {
            scene.Remove(prefab);
            foreach (var child in prefab.transform.children) ToAsset(child.gameObject);
            return prefab;
        }

        internal static void At(Object owner, string name, float delay, Action act, float every = 0) =>
            timers.Add(new Timer { owner = owner, name = name, at = Time.time + delay, every = every, act = act });

        internal static void Cancel(Object owner, string name) => timers.RemoveAll(t => t.owner == owner && t.name == name);

        static void Frame()
        {
            // Time advances a fixed 0.02 per frame, unlike Unity, whose Time.time follows real
            // elapsed time.
            Time.time += FrameTime;
            var live = scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToArray();
            // Awake waits for the next frame here, also for objects made by Instantiate or
            // activated later, unlike Unity, which calls Awake during the scene load, Instantiate
            // or activation.
            foreach (var c in live.Where(c => !c.awoken)) { c.awoken = true; c.Call("Awake"); }
            foreach (var c in live.Where(c => c && !c.started)) { c.started = true; c.Call("Start"); }
            foreach (var c in live.Where(c => c && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))) c.Step(FrameTime);
            for (Timer t; (t = timers.Where(x => x.at <= Time.time + 0.001f).OrderBy(x => x.at).FirstOrDefault()) != null;)
            {
                if (t.every > 0 && t.owner) t.at += t.every; else timers.Remove(t);
                if (t.owner == null || t.owner) t.act();
            }
            Ticked?.Invoke(FrameTime);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        /// <summary>False once destroyed, as Unity's objects test.</summary>
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        /// <summary>Copies the prefab with all its children and components, and points references inside it at the copies.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, null, map);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var c in map.Values.OfType<Component>())
                for (var type = c.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var value = f.GetValue(c);
                        if (value is Object o && map.TryGetValue(o, out var to)) f.SetValue(c, to);
                        else if (value is Object[] array)
                        {
                            array = (Object[])array.Clone();
                            for (int i = 0; i < array.Length; i++)
                                if (array[i] != null && map.TryGetValue(array[i], out var item)) array[i] = item;
                            f.SetValue(c, array);
                        }
                    }
            return copy;
        }

        static GameObject Copy(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(from.name) { tag = from.tag };
            go.SetActive(from.activeSelf);
            map[from] = go;
            map[from.transform] = go.transform;
            go.transform.parent = parent;
            go.transform.localPosition = from.transform.localPosition;
            go.transform.localRotation = from.transform.localRotation;
            go.transform.localScale = from.transform.localScale;
            foreach (var c in from.components.Skip(1))
            {
                // MemberwiseClone copies every field, private ones too, and shares lists and
                // non-Object arrays with the prefab, unlike Unity, which copies only serialized
                // fields and gives each copy its own.
                var copy = (Component)c.MemberwiseClone();
                copy.Attach(go);
                map[c] = copy;
            }
            foreach (var child in from.transform.children) Copy(child.gameObject, go.transform, map);
            return go;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            // Destroy with no delay marks the object dead at once and calls no OnDestroy, unlike
            // Unity, which destroys after the current Update loop and calls OnDestroy.
            if (t > 0) { Engine.At(null, null, t, () => Destroy(obj)); return; }
            if (!obj) return;
            obj.destroyed = true;
            if (!(obj is GameObject go)) return;
            foreach (var child in go.transform.children.ToArray()) Destroy(child.gameObject);
            foreach (var c in go.components) c.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            Engine.scene.Remove(go);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            new Transform().Attach(this);
            Engine.scene.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag and calls no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            c.Attach(this);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>Calls the named method, with or without the value, on every component that has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            // A method that no component has is skipped silently, unlike Unity, whose SendMessage
            // logs an error when nothing receives it.
            foreach (var c in components.ToArray()) c.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;
        public GameObject gameObject { get; private set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found) return found;
            return default;
        }

        internal void Attach(GameObject go)
        {
            gameObject = go;
            awoken = started = destroyed = false;
            go.components.Add(this);
        }

        internal virtual void Step(float dt) { }

        internal void Call(string method, object value = null)
        {
            var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal override void Step(float dt) => Call("Update");

        public void Invoke(string methodName, float time) => Engine.At(this, methodName, time, () => Call(methodName));
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.At(this, methodName, time, () => Call(methodName), repeatRate);
        public void CancelInvoke(string methodName) => Engine.Cancel(this, methodName);

        /// <summary>Runs the routine up to its first yield now, and each later step when its WaitForSeconds is over.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // A yield of anything but WaitForSeconds, null included, gets delay 0 and resumes in
            // the same frame's timer loop, unlike Unity, where yield return null waits a frame;
            // the routine also keeps running while its object is inactive, where Unity stops it.
            if (this && routine.MoveNext())
                Engine.At(this, null, (routine.Current as WaitForSeconds)?.seconds ?? 0, () => StartCoroutine(routine));
        }

        public static void print(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        /// <summary>A new parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => _parent;
            // Only world position and rotation are kept and the local scale is left as is, unlike
            // Unity's parent setter, which also keeps the world scale.
            set
            {
                var p = position;
                var r = rotation;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Transform GetChild(int index) => children[index];
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public struct Quaternion
    {
        readonly N.Quaternion q;
        Quaternion(N.Quaternion q) { this.q = q; }
        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

        /// <summary>Degrees about z, then x, then y, as Unity turns.</summary>
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));

        public static Quaternion Inverse(Quaternion r) => new Quaternion(N.Quaternion.Inverse(r.q));
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0, 1)));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);

        public static Vector3 operator *(Quaternion r, Vector3 v)
        {
            var t = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), r.q);
            return new Vector3(t.X, t.Y, t.Z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
        public static Color green => new Color(0, 1, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public class Collider : Component { }

    public class Collision
    {
        public readonly GameObject gameObject;
        public Collision(GameObject other) { gameObject = other; }
    }

    public enum ForceMode { Acceleration }

    /// <summary>Moves by its velocity each frame and slows by its drag; no gravity and no collisions.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;

        public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + force * Engine.FrameTime;

        internal override void Step(float dt)
        {
            transform.position = transform.position + velocity * dt;
            velocity = velocity * Math.Max(0, 1 - drag * dt);
        }
    }

    public class ParticleSystem : Component
    {
        public void Play() => Console.WriteLine("particles: " + name);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name + " at volume " + volume);
    }

    public class Sprite : Object { }

    public static class Application
    {
        /// <summary>The data folder: the GAME_DATA environment variable, else "data" in the working folder.</summary>
        public static string persistentDataPath => Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data");
    }

    /// <summary>Kept in PlayerPrefs.json in the data folder, written on Save; read again when the data folder changes.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteAll() => Values.Clear();

        /// <summary>
        /// Written only when Save is called, unlike Unity, which also writes preferences when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action calls;
        public void AddListener(Action call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The code that builds each scene, as Unity would load it from its scene file.</summary>
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>Destroys the scene's objects and builds the named scene anew; prefabs live on.</summary>
        public static void LoadScene(string sceneName)
        {
            Console.WriteLine("scene: load " + sceneName);
            // The old objects are destroyed and the new scene is built during this call, unlike
            // Unity, which loads the scene on the next frame.
            foreach (var go in Engine.scene.ToArray()) Object.Destroy(go);
            builders[sceneName]();
        }
    }
}
