// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.Sprites): the types and members that
// the game's scripts and the example use, and Host, a small player that loads a scene built in code and runs
// its frames. Nothing is drawn and no sound plays; components keep their state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be copied here: a component fails the cast and throws, where
            // Unity clones the component's whole object and returns the matching component of the
            // copy.
            return (T)(Object)Host.Clone((GameObject)(Object)original);
        }

        public static void Destroy(Object obj)
        {
            // Only whole objects can be destroyed here: a component fails the cast and throws,
            // where Unity removes just that component.
            Host.Destroy((GameObject)obj);
        }

        public override string ToString()
        {
            return name;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool destroyed;

        public Transform transform { get; private set; }

        public GameObject(string name = "GameObject", params Type[] types)
        {
            this.name = name;
            transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
            foreach (Type type in types.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Host.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Host.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        // Called on a copy made by Instantiate, for state that must not be shared with the original.
        internal virtual void OnCloned()
        {
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so switching it sends neither OnEnable nor OnDisable as Unity's enabled
        /// property does; it only gates Start, Update and Wake.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parent_transform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parent_transform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform new_parent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (parent_transform != null) parent_transform.children.Remove(this);
            parent_transform = new_parent;
            if (new_parent != null) new_parent.children.Add(this);
            // Only the world position is kept; local scale and rotation stay as they were, whereas
            // Unity also adjusts them to keep the world scale and rotation.
            if (worldPositionStays) position = world;
            Host.ActiveChanged(gameObject, was);
        }

        public Vector3 lossyScale
        {
            get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
        }

        // Rotation is kept but not applied to positions: the game only turns the clock's arrows.
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition); }
            set
            {
                if (parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = parent.lossyScale, delta = value - parent.position;
                localPosition = new Vector3(Divide(delta.x, scale.x), Divide(delta.y, scale.y), Divide(delta.z, scale.z));
            }
        }

        private static float Divide(float value, float by)
        {
            return by == 0 ? value : value / by;
        }

        public bool IsChildOf(Transform other)
        {
            for (Transform t = this; t != null; t = t.parent)
            {
                if (t == other) return true;
            }
            return false;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    /// <summary>
    /// The player: loads the scene built in code, runs frames, coroutines and taps, and fills what the scene
    /// leaves out with blank placeholders.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<GameObject> to_destroy = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        private static bool loaded;
        private static readonly MethodInfo member_clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait_until;
        }

        public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

        /// <summary>Forgets the scene, its time, tweens and taps, so a new scene can be built.</summary>
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            to_destroy.Clear();
            routines.Clear();
            DG.Tweening.DOTween.Clear();
            loaded = false;
            Time.time = 0;
            Time.deltaTime = 0;
            Input.tapped = false;
        }

        /// <summary>Awake then OnEnable on every component of an active object, in the order they were added.</summary>
        public static void Load()
        {
            loaded = true;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.gameObject.activeInHierarchy) Wake(behaviour);
            }
        }

        /// <summary>One frame: Start, Update, coroutines, tweens, then the objects destroyed during it go.</summary>
        public static void Frame(float delta_time)
        {
            Time.deltaTime = delta_time;
            Time.time += delta_time;
            MonoBehaviour[] current = behaviours.ToArray();
            foreach (MonoBehaviour behaviour in current)
            {
                if (!behaviour.started && behaviour.isActiveAndEnabled && !behaviour.gameObject.destroyed)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in current)
            {
                if (behaviour.started && behaviour.isActiveAndEnabled && !behaviour.gameObject.destroyed) Send(behaviour, "Update");
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (routine.owner.gameObject.destroyed || !routine.owner.gameObject.activeInHierarchy)
                {
                    routines.Remove(routine);
                }
                else if (Time.time >= routine.wait_until)
                {
                    Step(routine);
                }
            }
            DG.Tweening.DOTween.Update(delta_time);
            foreach (GameObject obj in to_destroy.ToArray())
            {
                Remove(obj);
            }
            to_destroy.Clear();
            Input.tapped = false;
        }

        /// <summary>One tap at a world point, reported during the next frame.</summary>
        public static void Tap(Vector3 point)
        {
            Input.tapped = true;
            Input.mousePosition = point;
        }

        public static void Quit()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.live) Send(behaviour, "OnApplicationQuit");
            }
        }

        /// <summary>
        /// Gives every null public field of type GameObject, a component, Sprite or AudioClip on the scripts under
        /// root (and in their serializable structs) a new blank one named after the field. Arrays are left alone.
        /// </summary>
        public static void FillPlaceholders(GameObject root)
        {
            List<MonoBehaviour> list = behaviours.Where(b => b.transform.IsChildOf(root.transform)).ToList();
            for (int i = 0; i < list.Count; i++)
            {
                Fill(list[i], list[i], list);
            }
        }

        private static void Fill(MonoBehaviour owner, object holder, List<MonoBehaviour> list)
        {
            foreach (FieldInfo field in holder.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type = field.FieldType;
                object value = field.GetValue(holder);
                if (type.IsValueType && !type.IsPrimitive && !type.IsEnum && type.IsSerializable)
                {
                    Fill(owner, value, list);
                    field.SetValue(holder, value);
                    continue;
                }
                if (value != null) continue;
                if (type == typeof(Sprite) || type == typeof(AudioClip))
                {
                    value = Activator.CreateInstance(type);
                    ((Object)value).name = field.Name;
                }
                else if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract))
                {
                    GameObject obj = type == typeof(RectTransform) ? new GameObject(field.Name, type) : new GameObject(field.Name);
                    obj.transform.SetParent(owner.transform, false);
                    if (type == typeof(GameObject)) value = obj;
                    else if (typeof(Transform).IsAssignableFrom(type)) value = obj.transform;
                    else value = obj.AddComponent(type);
                    if (value is MonoBehaviour) list.Add((MonoBehaviour)value);
                }
                else continue;
                field.SetValue(holder, value);
            }
        }

        internal static void Added(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null) return;
            behaviours.Add(behaviour);
            if (loaded && behaviour.gameObject.activeInHierarchy) Wake(behaviour);
        }

        internal static void ActiveChanged(GameObject obj, bool was)
        {
            bool now = obj.activeInHierarchy;
            if (!loaded || now == was) return;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (!behaviour.transform.IsChildOf(obj.transform)) continue;
                if (now && behaviour.gameObject.activeInHierarchy) Wake(behaviour);
                else if (!now && behaviour.live)
                {
                    behaviour.live = false;
                    Send(behaviour, "OnDisable");
                }
            }
        }

        private static void Wake(MonoBehaviour behaviour)
        {
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.live && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.live = true;
                Send(behaviour, "OnEnable");
            }
        }

        /// <summary>Calls a message by name, private ones too, as the engine does.</summary>
        private static void Send(MonoBehaviour target, string message)
        {
            string key = target.GetType().FullName + "." + message;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type type = target.GetType(); type != null && method == null; type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            if (method == null) return;
            try
            {
                object result = method.Invoke(target, null);
                if (result is IEnumerator) StartCoroutine(target, (IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                // An exception from a message leaves Send and ends the rest of the frame, unlike
                // Unity, which logs it and goes on with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
            return new Coroutine();
        }

        private static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            // Only WaitForSeconds delays a coroutine. Any other yielded value, a Coroutine
            // included, leaves wait_until at 0, so the coroutine resumes at the next pass over
            // coroutines, and one started in Start or Update resumes later in that same frame. In
            // Unity, yielding null waits for the next frame, and yielding a Coroutine waits until
            // that coroutine ends.
            routine.wait_until = wait == null ? 0 : Time.time + wait.seconds;
        }

        internal static void Destroy(GameObject obj)
        {
            if (!to_destroy.Contains(obj)) to_destroy.Add(obj);
        }

        private static void Remove(GameObject obj)
        {
            // Objects go without OnDestroy, which Unity sends; their scripts get OnDisable at
            // most, through SetActive(false).
            if (obj.destroyed) return;
            if (obj.activeSelf) obj.SetActive(false);
            obj.transform.parent = null;
            foreach (GameObject gone in objects.Where(o => o.transform.IsChildOf(obj.transform)).ToArray())
            {
                gone.destroyed = true;
                objects.Remove(gone);
                behaviours.RemoveAll(b => b.gameObject == gone);
            }
        }

        /// <summary>
        /// Copies an object, its children and components; fields that point into the copied objects point to the
        /// copies. The copy is a root named NAME(Clone), and its scripts wake at once.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<Component> copies = new List<Component>();
            // Every field of each component is copied, private and unserialized ones too, and a
            // list or other reference that does not point into the copied objects stays shared
            // with the original. Unity copies only serialized fields and gives the copy its own
            // lists.
            GameObject root = Copy(original, null, map, copies);
            root.name = original.name + "(Clone)";
            foreach (Component copy in copies)
            {
                for (Type type = copy.GetType(); type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(copy);
                        if (value != null && map.ContainsKey(value))
                        {
                            field.SetValue(copy, map[value]);
                        }
                        else if (value is Object[] && ((Object[])value).Any(map.ContainsKey))
                        {
                            Array array = (Array)((Array)value).Clone();
                            for (int i = 0; i < array.Length; i++)
                            {
                                object item = array.GetValue(i);
                                if (item != null && map.ContainsKey(item)) array.SetValue(map[item], i);
                            }
                            field.SetValue(copy, array);
                        }
                    }
                }
                copy.OnCloned();
            }
            foreach (Component copy in copies)
            {
                Added(copy);
            }
            return root;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map, List<Component> copies)
        {
            GameObject obj = original.transform is RectTransform ? new GameObject(original.name, typeof(RectTransform)) : new GameObject(original.name);
            obj.active = original.active;
            Transform source = original.transform, target = obj.transform;
            target.localPosition = source.localPosition;
            target.localRotation = source.localRotation;
            target.localScale = source.localScale;
            if (source is RectTransform) ((RectTransform)target).anchoredPosition = ((RectTransform)source).anchoredPosition;
            if (parent != null) target.SetParent(parent, false);
            map[original] = obj;
            map[source] = target;
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                Component copy = (Component)member_clone.Invoke(component, null);
                copy.gameObject = obj;
                MonoBehaviour behaviour = copy as MonoBehaviour;
                if (behaviour != null) behaviour.awoken = behaviour.live = behaviour.started = false;
                obj.components.Add(copy);
                copies.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.children.ToArray())
            {
                Copy(child.gameObject, target, map, copies);
            }
            return obj;
        }
    }

    public class YieldInstruction
    {
    }

    public class Coroutine : YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum SystemLanguage
    {
        English,
        Russian
    }

    public static class Application
    {
        /// <summary>
        /// Always English here, whereas Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static void OpenURL(string url)
        {
            // Prints the URL instead of opening it, as Unity does.
            Console.WriteLine("Application.OpenURL: " + url);
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static float Range(float min, float max)
        {
            // NextDouble never reaches 1, so max itself is never returned, unlike Unity's float
            // Range, which includes both ends.
            return min + (float)random.NextDouble() * (max - min);
        }

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Abs(float value)
        {
            return Math.Abs(value);
        }

        public static float Sign(float value)
        {
            return value >= 0 ? 1f : -1f;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", x, y);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", x, y, z);
        }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity { get { return new Quaternion(); } }

        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion { eulerAngles = euler };
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        public static Color magenta { get { return new Color(1, 0, 1); } }
    }

    /// <summary>Ints, floats and strings kept in the file PlayerPrefs.txt in the current folder, written on each change.</summary>
    public static class PlayerPrefs
    {
        private const string file = "PlayerPrefs.txt";
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length == 2) values[parts[0]] = parts[1];
                        }
                    }
                }
                return values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(file, Values.Select(pair => pair.Key + "\t" + pair.Value));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            // Values keep no type. GetInt on a key saved with SetFloat, say 1.5, throws
            // FormatException here, where Unity returns the default.
            return Values.TryGetValue(key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            string value;
            return Values.TryGetValue(key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(file);
        }
    }

    public static class Input
    {
        internal static bool tapped;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && tapped;
        }
    }

    public class Camera : Behaviour
    {
        private static Camera main_camera;

        public static Camera main
        {
            // With no camera, one named Main Camera is made and kept, where Unity's Camera.main
            // gives null.
            get { return main_camera ?? (main_camera = new GameObject("Main Camera").AddComponent<Camera>()); }
        }

        // The host's taps are already world points.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);
    }

    public static class Physics2D
    {
        /// <summary>The active box colliders that hold the point, nearest z first.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            // Only the first BoxCollider2D of each object counts, and rotation is ignored; Unity
            // tests every 2D collider shape and turns boxes with their object.
            return Host.objects.Where(o => o.activeInHierarchy)
                .Select(o => o.GetComponent<BoxCollider2D>())
                .Where(c => c != null && c.enabled && Holds(c, point))
                .OrderBy(c => c.transform.position.z)
                .ToArray();
        }

        private static bool Holds(BoxCollider2D box, Vector2 point)
        {
            Vector3 scale = box.transform.lossyScale;
            Vector3 center = box.transform.position + Vector3.Scale(scale, box.offset);
            return Math.Abs(point.x - center.x) <= Math.Abs(box.size.x * scale.x) / 2
                && Math.Abs(point.y - center.y) <= Math.Abs(box.size.y * scale.y) / 2;
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Pause or Stop, since no clip runs out here; in Unity it turns
        /// false when a clip that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }

        /// <summary>
        /// Does nothing, whereas Unity plays the clip from a temporary object.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1)
        {
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) { bools[name] = value; }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; }
        public bool isPaused { get; private set; }

        public void Play() { isPaused = false; }
        public void Pause() { isPaused = true; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute
    {
    }

    public class ExecuteInEditMode : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so AddComponent adds no required component, unlike Unity, which
        /// adds it first. A script marked RequireComponent(typeof(TextMesh)) finds no TextMesh
        /// unless one is added separately.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; }
        public Color color { get; set; } = Color.white;
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
    }
}
