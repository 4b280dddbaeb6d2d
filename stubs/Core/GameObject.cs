// Stand-in for Unity's GameObject: components, tag, layer, activation and the static finders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool dontDestroyOnLoad;
        bool active = true;

        /// <summary>
        /// This stub accepts any string as a tag. In Unity, setting a tag that is not defined in
        /// the tag list throws a UnityException.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// This stub accepts any int as a layer. Unity logs an error for a layer outside the range
        /// 0 to 31 and does not set it.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            World.Register(this);
            AttachComponent(new Transform());
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active) return false;
                Transform p = transform.parent;
                if (p == null) return !isAsset;
                return p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) World.ActivationChanged(this, !was);
        }

        /// <summary>Sets activeSelf without lifecycle messages (copies and prefab assets).</summary>
        internal void SetActiveRaw(bool value) { active = value; }

        public bool CompareTag(string tag) { return this.tag == tag; }

        internal void AttachComponent(Component c)
        {
            c.gameObjectRef = this;
            c.name = name;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Transform old = transform;
                if (type == old.GetType()) return old;
                var t = (Transform)Activator.CreateInstance(type, true);
                t.gameObjectRef = this;
                old.MoveTo(t);
                components[0] = t;
                old.destroyed = true;
                return t;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            World.InitSerializedFields(c);
            AttachComponent(c);
            World.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            // The object itself is always searched, as Unity documents; includeInactive decides for the children.
            var list = new List<T>(components.OfType<T>());
            foreach (Transform child in transform.children) child.gameObject.CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children) child.gameObject.CollectInChildren(list, includeInactive);
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
            {
                if (World.Call(mb, methodName, value, true)) received = true;
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in World.LiveObjects().Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
                {
                    Transform t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return World.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// With a tag that is not defined, this finder and FindGameObjectsWithTag only find
        /// nothing, giving null and an empty array. Unity throws a UnityException for an undefined
        /// tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return World.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return World.LiveObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            go.AddComponent<SphereCollider>();
            return go;
        }
    }
}
