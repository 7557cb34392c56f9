// Stand-in for the Unity engine (not the engine itself): objects, components, the transform
// hierarchy and the frame loop with the messages that the game's scripts rely on, written from
// Unity's documented behaviour. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // A destroyed object compares equal to null, as in the engine.
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        /// <summary>
        /// Only registered prefabs and materials can be copied, and anything else throws. A prefab
        /// copy is built afresh by its builder rather than cloned, so changes made to the prefab
        /// handle are not carried over; Unity instead clones any object as it stands.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            if (original is GameObject prefab && prefab.build != null) {
                GameObject copy;
                Engine.building++;
                try {
                    copy = prefab.build();
                } finally {
                    Engine.building--;
                }
                copy.name = prefab.name + "(Clone)";
                if (Engine.building == 0) Engine.AwakeAll();
                return copy;
            }
            if (original is Material m) return new Material(m) { name = m.name + "(Clone)" };
            throw new NotSupportedException("The stand-in instantiates prefabs and materials only: " + original);
        }

        public static void Destroy(Object obj)
        {
            if (obj) Engine.toDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj) Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects) {
                if (!go.activeInHierarchy) continue;
                T c = go.GetComponent<T>();
                if (c) return c;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly Func<GameObject> build;
        internal bool keep;
        bool active = true;

        /// <summary>
        /// Any string is taken as a tag here, unlike Unity, where setting a tag that is not defined
        /// in the project throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            AddComponent<Transform>();
        }

        // A prefab as Resources.Load hands it out: a handle that Instantiate builds afresh.
        internal GameObject(string name, Func<GameObject> build)
        {
            this.name = name;
            this.build = build;
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy {
            get {
                if (!active || destroyed) return false;
                Transform p = transform.parentTransform;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Activation only sends Awake to behaviours that have not yet awoken, and no OnEnable or
        /// OnDisable is ever sent, unlike Unity, which sends them on activation and deactivation.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value && Engine.building == 0) Engine.AwakeTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            if (c is Transform t && components.Count > 0) {
                // A RectTransform takes the place of the plain Transform.
                Transform old = transform;
                t.CopyFrom(old);
                old.destroyed = true;
                components[0] = t;
            } else {
                components.Add(c);
            }
            c.OnAdded();
            if (c is MonoBehaviour mb) {
                Engine.behaviours.Add(mb);
                if (Engine.building == 0 && activeInHierarchy) Engine.Awake(mb);
            }
            return c;
        }

        public T GetComponent<T>() where T : Object
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return null;
        }

        public T[] GetComponents<T>() where T : Object
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        // The searches below include this object and inactive children alike.
        public T GetComponentInChildren<T>() where T : Object
        {
            // Because inactive objects are included, these differ from Unity, whose
            // GetComponentInChildren and GetComponentsInChildren skip inactive objects unless
            // includeInactive is true.
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Object
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found) where T : Object
        {
            found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Collect(found);
        }

        public T GetComponentInParent<T>() where T : Object
        {
            for (Transform t = transform; t != null; t = t.parentTransform) {
                T c = t.gameObject.GetComponent<T>();
                if (c) return c;
            }
            return null;
        }

        // Finds an active object by name; "A/B" must match the end of the object's path.
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject go in Engine.objects) {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform.parentTransform;
                int i = parts.Length - 2;
                while (i >= 0 && t != null && t.gameObject.name == parts[i]) {
                    t = t.parentTransform;
                    i--;
                }
                if (i < 0) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        internal virtual void OnAdded() { }

        internal virtual void OnRemoved() { }

        public T GetComponent<T>() where T : Object { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : Object { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : Object { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Object { return gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() where T : Object { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled only flips the flag here; Unity also sends OnEnable or OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;

        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            // The body runs at once up to its first yield, as in the engine.
            if (Engine.Step(c)) Engine.coroutines.Add(c);
            return c;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyFrom(Transform old)
        {
            localPosition = old.localPosition;
            localRotation = old.localRotation;
            localScale = old.localScale;
            parentTransform = old.parentTransform;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (Transform c in children) c.parentTransform = this;
        }

        // Reparenting keeps the world position, rotation and scale.
        public Transform parent {
            get { return parentTransform; }
            set {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
                position = p;
                rotation = r;
                Vector3 ps = value != null ? value.lossyScale : Vector3.one;
                localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
            }
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public Vector3 lossyScale {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 position {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set {
                if (parentTransform == null) {
                    localPosition = value;
                    return;
                }
                Vector3 l = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                Vector3 s = parentTransform.lossyScale;
                localPosition = new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
            }
        }

        public Quaternion rotation {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        // Finds a child by a path of names, inactive ones too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/')) {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped, so no component is added for it here, unlike Unity, which adds the
        /// required component when the class carrying the attribute is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }

    public class ExecuteInEditMode : Attribute { }

    public class HideInInspector : Attribute { }

    /// <summary>
    /// The host's side of the stand-in: the example program and the tests register the scenes,
    /// prefabs and materials here and run the frames.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, Material> materials = new Dictionary<string, Material>();
        internal static int building;
        internal static int pendingScene = -1;
        internal static int loadFrames;
        internal static AsyncOperation pendingLoad;

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }

        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; }

        public static void RegisterMaterial(string path, Material material) { materials[path] = material; }

        /// <summary>Live root objects in creation order.</summary>
        public static IEnumerable<GameObject> Roots {
            get { return objects.Where(o => o.transform.parentTransform == null).ToArray(); }
        }

        /// <summary>Destroys every object and forgets the frame's state; preferences are read
        /// again from their file, as after a restart.</summary>
        public static void Reset()
        {
            foreach (GameObject go in Roots) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            Physics.bodies.Clear();
            Physics.colliders.Clear();
            Physics.contacts.Clear();
            pendingScene = -1;
            pendingLoad = null;
            building = 0;
            Time.time = 0f;
            Time.timeScale = 1f;
            Input.Clear();
            PlayerPrefs.Unload();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
        }

        public static void Frame()
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            // One FixedUpdate and one physics step run per frame, each over the frame's deltaTime,
            // whereas Unity runs as many fixed steps of fixedDeltaTime as the elapsed time needs.
            if (Time.timeScale > 0) {
                Send("FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            Send("Update");
            foreach (Coroutine c in coroutines.ToArray()) {
                if (!Step(c)) coroutines.Remove(c);
            }
            Send("LateUpdate");
            Input.EndFrame();
            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            if (pendingScene >= 0 && loadFrames-- <= 0) LoadScene();
        }

        // Start runs first, once, for each active and enabled behaviour, in creation order.
        static void Send(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) {
                if (!b.isActiveAndEnabled || b.destroyed || !b.awoken) continue;
                if (!b.started) {
                    if (Doomed(b)) continue;
                    b.started = true;
                    Invoke(b, "Start");
                    if (!b.isActiveAndEnabled || b.destroyed) continue;
                }
                Invoke(b, message);
            }
        }

        // A behaviour that Destroy has queued (or whose object or a parent it has) goes at the
        // end of the frame without starting, as in the engine.
        static bool Doomed(MonoBehaviour b)
        {
            if (toDestroy.Contains(b)) return true;
            for (Transform t = b.transform; t != null; t = t.parentTransform) {
                if (toDestroy.Contains(t.gameObject)) return true;
            }
            return false;
        }

        internal static bool Step(Coroutine c)
        {
            if (c.owner.destroyed) return false;
            try {
                // Whatever the routine yields is ignored and it resumes every frame, so a
                // WaitForSeconds or a nested routine does not wait here, unlike Unity. The routine
                // also stops only when its owner is destroyed, while Unity stops it when the
                // object is deactivated.
                return c.routine.MoveNext();
            } catch (Exception e) {
                Debug.LogError(e);
                return false;
            }
        }

        static MethodInfo Method(Type type, string name, int args)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m)) {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        // A message that throws is logged and the frame goes on.
        internal static void Invoke(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = Method(b.GetType(), name, args.Length);
            if (m == null) return;
            try {
                m.Invoke(b, args);
            } catch (TargetInvocationException e) {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Awake(MonoBehaviour b)
        {
            if (b.awoken || b.destroyed) return;
            b.awoken = true;
            Invoke(b, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) Awake(b);
            foreach (Transform child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
        }

        internal static void AwakeAll()
        {
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b.gameObject.activeInHierarchy) Awake(b);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go) {
                Transform p = go.transform.parentTransform;
                if (p != null) p.children.Remove(go.transform);
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.Skip(1).ToArray()) DestroyNow(c);
                go.transform.destroyed = true;
                objects.Remove(go);
            } else if (o is Component c && !(o is Transform)) {
                c.OnRemoved();
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb) {
                    behaviours.Remove(mb);
                    // As in the engine, only a behaviour that has awoken is told.
                    if (mb.awoken) Invoke(mb, "OnDestroy");
                }
            }
            o.destroyed = true;
        }

        // Every object that DontDestroyOnLoad did not keep goes, then the scene's builder runs.
        static void LoadScene()
        {
            int index = pendingScene;
            AsyncOperation load = pendingLoad;
            pendingScene = -1;
            pendingLoad = null;
            foreach (GameObject go in Roots) if (!go.keep) DestroyNow(go);
            coroutines.RemoveAll(c => c.owner.destroyed);
            building++;
            try {
                scenes[index]();
            } finally {
                building--;
            }
            AwakeAll();
            if (load != null) load.isDone = true;
        }
    }
}
