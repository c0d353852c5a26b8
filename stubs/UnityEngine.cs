// Stand-in for the Unity engine (UnityEngine): only what the game's scripts call, plus Engine, the
// frame loop that a host drives. It is not Unity; it lets the scripts run without the native player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Equality here is plain reference equality, so a destroyed object still compares unequal to
    /// null, unlike Unity, whose == reports destroyed objects as null.
    /// </summary>
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (Component o in map.Values.OfType<Component>())
            {
                // Fields that point into the original's tree are pointed into the copy's.
                for (Type t = o.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(o) is Object v && map.TryGetValue(v, out Object n))
                        {
                            f.SetValue(o, n);
                        }
                    }
                }
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            var c = new GameObject(g.name) { tag = g.tag, activeSelf = g.activeSelf };
            map[g] = c;
            map[g.transform] = c.transform;
            c.transform.SetParent(parent);
            c.transform.localPosition = g.transform.localPosition;
            c.transform.localRotation = g.transform.localRotation;
            foreach (Component k in g.components)
            {
                // This is a shallow copy, and it copies started as well. A clone of a behaviour
                // that has already run Start never runs it again, and arrays and lists stay shared
                // with the original, whereas Unity calls Start on each clone and copies serialized
                // arrays.
                var n = (Component)k.MemberwiseClone();
                n.gameObject = c;
                c.components.Add(n);
                map[k] = n;
            }
            foreach (Transform child in g.transform.children)
            {
                Copy(child.gameObject, c.transform, map);
            }
            return c;
        }

        public static void Destroy(Object obj)
        {
            // Only GameObjects are accepted: any other Object fails the cast, while Unity's
            // Destroy also takes components. The object leaves the scene at the end of the next
            // Step.
            Engine.destroyed.Add((GameObject)obj);
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();

        /// <summary>Joins the loaded scene.</summary>
        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            Engine.scene.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes; Unity also calls OnEnable or OnDisable on the object's
            // behaviours.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            // Matches the bare name only; Unity's Find also accepts a path with slashes.
            return Engine.Active().FirstOrDefault(g => g.name == name);
        }

        public static GameObject FindWithTag(string tag)
        {
            return Engine.Active().FirstOrDefault(g => g.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Active().Where(g => g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Engine.routines.Add(c);
            c.Step();
            return c;
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            StartCoroutine(Repeat(methodName, time, repeatRate));
        }

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Engine.Call(this, methodName, null);
                yield return new WaitForSeconds(repeatRate);
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double wakeAt;

        /// <summary>Runs to the next wait; false once the routine has ended.</summary>
        internal bool Step()
        {
            while (stack.Count > 0)
            {
                if (!stack.Peek().MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                object y = stack.Peek().Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wakeAt = Engine.clock + (y is WaitForSeconds w ? w.seconds : 0);
                return true;
            }
            Engine.routines.Remove(this);
            return false;
        }
    }

    public sealed class Transform : Component
    {
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            // Uses parent position and rotation only. Transform has no scale here, while Unity's
            // world position also applies each parent's scale.
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// <summary>Keeps the world position and rotation, as Unity does.</summary>
        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (parent != null) parent.children.Remove(this);
            parent = p;
            if (p != null) p.children.Add(this);
            position = pos;
            rotation = rot;
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position);
        }

        public Transform FindChild(string name)
        {
            return children.FirstOrDefault(c => c.gameObject.name == name);
        }
    }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        /// <summary>A force applied over one 0.02 s physics step to a mass of 1.</summary>
        public void AddForce(Vector3 force)
        {
            if (!isKinematic) velocity += force * 0.02f;
        }
    }

    public class Collider : Component
    {
    }

    public class Collision
    {
        public readonly Collider collider;
        public readonly GameObject gameObject;
        public readonly Transform transform;

        /// <summary>The other side of a contact.</summary>
        public Collision(GameObject other)
        {
            gameObject = other;
            transform = other.transform;
            collider = other.GetComponent<Collider>();
        }
    }

    /// <summary>A blank placeholder clip: a name and a length.</summary>
    public sealed class AudioClip : Object
    {
        public readonly float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        double endsAt = -1;

        public bool isPlaying { get { return clip != null && Engine.clock < endsAt; } }

        public void Play()
        {
            if (clip != null) endsAt = Engine.clock + clip.length;
        }
    }

    /// <summary>A blank placeholder image.</summary>
    public sealed class Sprite : Object
    {
    }

    public sealed class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public bool flipX;
        public Color color = Color.white;
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }

    public sealed class MeshRenderer : Behaviour
    {
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main
        {
            get { GameObject g = GameObject.FindWithTag("MainCamera"); return g == null ? null : g.GetComponent<Camera>(); }
        }
    }

    /// <summary>Axes and buttons are set by name by the host.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();

        public static float GetAxis(string axisName)
        {
            // Returns the set value unchanged, whereas Unity's input manager smooths keyboard axes
            // toward their target over several frames.
            return axes.TryGetValue(axisName, out float v) ? v : 0;
        }

        public static bool GetButton(string buttonName)
        {
            return held.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return down.Contains(buttonName);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void SetButton(string buttonName, bool pressed)
        {
            if (!pressed) held.Remove(buttonName);
            else if (held.Add(buttonName)) down.Add(buttonName);
        }

        internal static void EndFrame()
        {
            down.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f); }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>The upper bound is exclusive.</summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    /// <summary>A stand-in display with a few fixed modes.</summary>
    public static class Screen
    {
        public static readonly Resolution[] resolutions =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 }
        };
        public static int width = 1280, height = 720;
        public static bool fullScreen;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Takes effect at once, whereas Unity applies a resolution change when the current
            // frame ends.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        /// <summary>The host listens here and ends.</summary>
        public static event Action quitting;

        public static void Quit()
        {
            if (quitting != null) quitting();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>The frame loop and the loaded scene, which the host drives.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static double clock;

        public static IEnumerable<GameObject> Active()
        {
            return scene.Where(g => g.activeInHierarchy).ToList();
        }

        /// <summary>Takes an object and its children out of the scene, to be held as a prefab.</summary>
        public static GameObject Prefab(GameObject g)
        {
            scene.Remove(g);
            foreach (Transform c in g.transform.children) Prefab(c.gameObject);
            return g;
        }

        /// <summary>Empties the scene, as a scene load does.</summary>
        internal static void Clear()
        {
            scene.Clear();
            routines.Clear();
            destroyed.Clear();
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            clock += deltaTime;
            // Only Start and Update are called; Awake, OnEnable, FixedUpdate and LateUpdate, which
            // Unity also calls, never are.
            List<MonoBehaviour> live = Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in live.Where(b => b.enabled && !b.started).ToList())
            {
                b.started = true;
                if (Call(b, "Start", null) is IEnumerator start) b.StartCoroutine(start);
            }
            foreach (MonoBehaviour b in live.Where(b => b.enabled && b.started && b.gameObject.activeInHierarchy))
            {
                Call(b, "Update", null);
            }
            foreach (Coroutine c in routines.ToList())
            {
                // A routine whose owner is inactive is only skipped and resumes once the object is
                // active again, whereas Unity stops it. A routine started earlier in this frame
                // that yields null has wakeAt equal to clock, so it resumes within the same frame;
                // Unity resumes it next frame.
                if (c.wakeAt <= clock + 1e-6 && c.owner.gameObject.activeInHierarchy) c.Step();
            }
            foreach (Rigidbody r in Active().SelectMany(g => g.components.OfType<Rigidbody>()))
            {
                // Bodies move only by their velocity: there is no gravity and no contact, both of
                // which Unity's physics applies. Contacts come only from Send.
                if (!r.isKinematic) r.transform.position += r.velocity * deltaTime;
            }
            foreach (GameObject g in destroyed)
            {
                g.transform.SetParent(null);
                Prefab(g);
            }
            routines.RemoveAll(c => !scene.Contains(c.owner.gameObject));
            destroyed.Clear();
            Input.EndFrame();
        }

        /// <summary>Delivers an engine message, such as OnCollisionEnter, to each behaviour of an object.</summary>
        public static void Send(GameObject g, string message, object arg)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList()) Call(b, message, arg);
        }

        internal static object Call(MonoBehaviour b, string method, object arg)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }
}
