// Stand-in for the game engine's GameObject: a real object tree with components, activation, messages and lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_isAsset;
        [NonSerialized] internal bool m_inScene;
        [NonSerialized] bool m_activeSelf = true;
        [NonSerialized] Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        GameObject(string name, bool attach)
        {
            this.name = name;
            tag = "Untagged";
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (attach) { m_inScene = true; Engine.Register(this); }
        }

        // A prefab: an asset that the scene's lifecycle never touches and that Instantiate copies.
        internal static GameObject CreateAsset(string name) { var go = new GameObject(name, false); go.m_isAsset = true; return go; }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is stored here; Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag { get; set; }
        /// <summary>
        /// Any int is accepted here; Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool isStatic { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_gameObject.m_activeSelf) return false;
                return true;
            }
        }
        internal bool IsAsset { get { return m_transform.root.m_gameObject.m_isAsset; } }
        // Not destroyed, in the scene, active up to its root, and the root no asset (one walk up: a frame asks it of every object).
        internal bool IsLive
        {
            get
            {
                if (m_destroyed || !m_inScene) return false;
                Transform t = m_transform;
                for (; ; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf) return false;
                    if (t.m_parent == null) return !t.m_gameObject.m_isAsset;
                }
            }
        }

        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            var before = LiveStates();
            m_activeSelf = value;
            Engine.Changed();
            ApplyLiveChanges(before);
        }

        internal Dictionary<GameObject, bool> LiveStates()
        {
            var d = new Dictionary<GameObject, bool>();
            foreach (var go in SelfAndDescendants()) d[go] = go.IsLive;
            return d;
        }

        internal void ApplyLiveChanges(Dictionary<GameObject, bool> before)
        {
            foreach (var pair in before)
            {
                bool now = pair.Key.IsLive;
                if (now == pair.Value) continue;
                foreach (var c in pair.Key.m_components.ToList())
                    if (c is MonoBehaviour mb) { if (now) mb.BecomeLive(); else mb.BecomeDead(); }
                    else if (now) c.BecameLive();
            }
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (var child in m_transform.m_children.ToList())
                foreach (var go in child.m_gameObject.SelfAndDescendants()) yield return go;
        }

        // Instantiate: copies the tree's objects and components; the fields are copied by the caller once every object exists.
        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, false) { tag = tag, layer = layer, isStatic = isStatic };
            copy.m_activeSelf = m_activeSelf;
            copy.hideFlags = hideFlags;
            map[this] = copy;
            map[m_transform] = copy.m_transform;
            copy.m_transform.localPosition = m_transform.localPosition;
            copy.m_transform.localRotation = m_transform.localRotation;
            copy.m_transform.localScale = m_transform.localScale;
            foreach (var c in m_components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_gameObject = copy;
                copy.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in m_transform.m_children)
            {
                var childCopy = child.m_gameObject.CloneTree(map);
                childCopy.m_transform.m_parent = copy.m_transform;
                copy.m_transform.m_children.Add(childCopy.m_transform);
            }
            return copy;
        }

        // Puts a built tree into the scene and runs Awake/OnEnable where it is active.
        internal void AttachToScene()
        {
            var all = SelfAndDescendants().ToList();
            foreach (var go in all) { go.m_inScene = true; Engine.Register(go); }
            foreach (var go in all)
                if (go.IsLive)
                    foreach (var c in go.m_components.ToList())
                        if (c is MonoBehaviour mb) mb.BecomeLive(); else c.BecameLive();
        }

        /// <summary>
        /// No duplicate check is made here, so a second Transform or any other type can be added
        /// freely, whereas Unity refuses a second Transform and types marked
        /// DisallowMultipleComponent.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in req.Types)
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            Engine.Changed();
            if (IsLive) { if (c is MonoBehaviour mb) mb.BecomeLive(); else c.BecameLive(); }
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className)
        {
            var t = Engine.FindType(className);
            return t == null ? null : AddComponent(t);
        }

        public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_destroyed); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return m_components.FirstOrDefault(c => c.GetType().Name == type && !c.m_destroyed); }
        public Component[] GetComponents(Type type) { return m_components.Where(c => type.IsInstanceOfType(c) && !c.m_destroyed).ToArray(); }
        public T[] GetComponents<T>() { return m_components.Where(c => c is T && !c.m_destroyed).Cast<T>().ToArray(); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            Collect(type, includeInactive, found);
            return found.ToArray();
        }
        void Collect(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy) return;
            found.AddRange(GetComponents(type));
            foreach (var child in m_transform.m_children.ToList()) child.m_gameObject.Collect(type, includeInactive, found);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                var c = t.m_gameObject.activeInHierarchy ? t.m_gameObject.GetComponent(type) : null;
                if (c != null) return c;
            }
            return null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (Transform t = m_transform; t != null; t = t.m_parent)
                if (includeInactive || t.m_gameObject.activeInHierarchy) found.AddRange(t.m_gameObject.GetComponents<T>());
            return found.ToArray();
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = activeInHierarchy && Deliver(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = m_transform; t != null; t = t.m_parent)
                if (t.m_gameObject.activeInHierarchy) received |= t.m_gameObject.Deliver(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = false;
            foreach (var go in SelfAndDescendants().ToList())
                if (go.activeInHierarchy) received |= go.Deliver(methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        internal bool Deliver(string methodName, object value)
        {
            bool received = false;
            foreach (var mb in m_components.OfType<MonoBehaviour>().ToList())
                if (!mb.m_destroyed) received |= Engine.CallMessage(mb, methodName, value, true);
            return received;
        }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            foreach (var child in m_transform.m_children.ToList()) child.m_gameObject.DestroyNow();
            foreach (var c in m_components.ToList()) if (!(c is Transform)) c.DestroyNow();
            if (m_transform.m_parent != null) m_transform.m_parent.m_children.Remove(m_transform);
            m_transform.m_parent = null;
            m_transform.m_destroyed = true;
            base.DestroyNow();
            Engine.Unregister(this);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (var go in Engine.SceneObjects())
                {
                    if (go.m_transform.m_parent != null || go.name != rootName) continue;
                    var t = slash < 0 ? go.m_transform : go.m_transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// An unknown tag matches nothing here and gives an empty array (and null from
        /// FindGameObjectWithTag), whereas Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// Unlike Unity, no MeshFilter or mesh is added, only the renderer, and a Cylinder falls to
        /// the last branch and gets a BoxCollider where Unity gives it a CapsuleCollider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
            else if (type == PrimitiveType.Capsule) go.AddComponent<CapsuleCollider>();
            else if (type == PrimitiveType.Plane || type == PrimitiveType.Quad) go.AddComponent<MeshCollider>();
            else go.AddComponent<BoxCollider>();
            return go;
        }
    }
}
