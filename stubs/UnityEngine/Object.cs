// Stand-in for the engine's Object and ScriptableObject (UnityEngine): names, the null check that
// treats destroyed objects as null, Instantiate (deep clone), Destroy, DontDestroyOnLoad, finds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Object equality treats a destroyed object as null, and each instance gets a negative id from
    /// a shared counter. Instantiate copies a ScriptableObject, or a GameObject's whole tree, and
    /// records each original-to-copy pair in a reference map so that fields pointing inside the
    /// tree are redirected to the copies. It then places and reparents the copied root. Destroy
    /// queues work on the engine host, and the finds walk the host's scene objects.
    /// </summary>
    public class Object
    {
        static int nextId;
        readonly int id = --nextId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public int GetInstanceID() { return id; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        public override int GetHashCode() { return id; }

        // ---- Instantiate ----
        public static Object Instantiate(Object original) { return Activate(Clone(original, null, false, null, null)); }
        public static Object Instantiate(Object original, Transform parent) { return Instantiate(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            var clone = Clone(original, null, false, null, null);
            (clone as GameObject ?? (clone as Component)?.gameObject)?.transform.Reparent(parent, instantiateInWorldSpace);
            return Activate(clone);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Activate(Clone(original, null, false, position, rotation)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Activate(Clone(original, parent, true, position, rotation)); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Transform parent, bool worldSpace) where T : Object { return (T)Instantiate((Object)original, parent, worldSpace); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

        static Object Activate(Object clone)
        {
            var go = clone as GameObject ?? (clone as Component)?.gameObject;
            if (go != null)
                EngineHost.Sync(go);
            return clone;
        }

        // Clones as a root where the original stands; then parents (keeping world values) and places it.
        static Object Clone(Object original, Transform parent, bool hasParent, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.CreateInstance(so.GetType());
                map[so] = copy;
                CopyFields(so, copy, map);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = CloneTree(source, map, pairs);
            foreach (var pair in pairs)
                CopyFields(pair.Key, pair.Value, map);
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if (source.transform.parent != null)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
                t.localScale = source.transform.lossyScale;
            }
            if (hasParent)
                t.Reparent(parent, true);
            if (position.HasValue)
                t.position = position.Value;
            if (rotation.HasValue)
                t.rotation = rotation.Value;
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var clone = new GameObject(source.name, source.transform.GetType(), false);
            clone.active = source.activeSelf;
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            foreach (var c in source.components)
            {
                Component copy = c is Transform ? clone.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform))
                    clone.Attach(copy);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map, pairs).transform.Link(clone.transform, -1);
            return clone;
        }

        // Copies the fields a scene would keep: all instance fields below Object, except readonly,
        // [NonSerialized] and C# event/delegate fields (UnityEvent listeners are kept).
        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            // Unity copies only public fields and fields marked SerializeField, but this also
            // copies private fields. A field holding a class that is not a List, an array or a
            // [Serializable] type outside System (a Dictionary, say) ends up sharing the
            // original's object here, where Unity would not serialize that field at all.
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType)
                return v;
            if (map.TryGetValue(v, out var mapped))
                return mapped;
            if (v is Object)
                return v;
            if (v is Delegate d)
                return Delegate.Combine(d.GetInvocationList().Select(x => x.Target != null && map.TryGetValue(x.Target, out var target)
                    ? Delegate.CreateDelegate(x.GetType(), target, x.Method) : x).ToArray());
            Type type = v.GetType();
            if (v is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System") && type.Assembly != typeof(object).Assembly && !type.IsGenericTypeDefinition)
            {
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
                map[v] = copy;
                CopyFields(v, copy, map);
                return copy;
            }
            return v;
        }

        // ---- Destroy and the rest ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                EngineHost.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Given a child object, this marks the root of its hierarchy; Unity instead leaves a
            // non-root object alone and logs a warning.
            if (!IsNull(go))
                go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindAll(typeof(T)).Cast<T>().ToArray(); }

        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (var go in EngineHost.SceneObjects)
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (var c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                        yield return c;
            }
        }
    }

    /// <summary>A data asset: made by CreateInstance (which sends Awake and OnEnable) and filled in.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineHost.Call(so, "Awake", null);
            EngineHost.Call(so, "OnEnable", null);
            return so;
        }
    }
}
