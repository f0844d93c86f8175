// Stand-in for the engine's GameObject (UnityEngine): components, activation, tag and layer, finds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool prefab;
        internal bool keepOnLoad;

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in its tag
        /// manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, typeof(Transform), false) { }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var type in components)
                AddComponent(type);
        }

        internal GameObject(string name, Type transformType, bool prefab)
        {
            this.name = name;
            this.prefab = prefab;
            transform = (Transform)Activator.CreateInstance(transformType, true);
            Attach(transform);
            EngineHost.Register(this);
        }

        /// <summary>A prefab is any object whose root was made by EngineHost.CreatePrefab.</summary>
        internal bool IsPrefab { get { return transform.root.gameObject.prefab; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            EngineHost.Sync(this);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined is searched for like any other here, while Unity throws a
            // UnityException for an undefined, empty or null tag.
            return EngineHost.SceneObjects.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            EngineHost.Register(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return type.IsInstanceOfType(transform) ? transform : ReplaceTransform(type);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (needed != null && !needed.IsAbstract && !needed.IsInterface && GetComponent(needed) == null)
                        AddComponent(needed);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour m)
                EngineHost.SyncBehaviour(m);
            return c;
        }

        // Adding a RectTransform turns the Transform into one, keeping place, parent and children.
        Transform ReplaceTransform(Type type)
        {
            var old = transform;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.go = this;
            t.lp = old.lp;
            t.lr = old.lr;
            t.ls = old.ls;
            t.Link(old.parent, old.parent != null ? old.parent.children.IndexOf(old) : -1);
            old.Link(null, -1);
            foreach (var child in old.children.ToArray())
                child.Link(t, -1);
            components[0] = t;
            transform = t;
            old.destroyed = true;
            return t;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return Below(includeInactive).SelectMany(g => g.components.OfType<T>()).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Below(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray(); }

        public T GetComponentInParent<T>(bool includeInactive = false) { return Above(includeInactive).SelectMany(g => g.components.OfType<T>()).FirstOrDefault(); }

        IEnumerable<GameObject> Below(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.gameObject.Below(includeInactive))
                    yield return g;
        }

        IEnumerable<GameObject> Above(bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    yield return t.gameObject;
        }
    }
}
