// Stand-in for Unity's Object (UnityEngine), written for this project: a destroyed object compares
// equal to null; Instantiate clones a whole hierarchy and re-points the copied references into it;
// Destroy waits for the end of the frame. Also the SerializeField and Header attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;   // creation order
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (a is null || b is null)
            {
                return (a is null || a.destroyed) && (b is null || b.destroyed);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;

        public override int GetHashCode() => id;

        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.PendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // When the target is not a root object, this marks its root's whole hierarchy as
                // kept. Unity applies DontDestroyOnLoad only to root objects, or components on
                // them, and warns for any other.
                go.transform.root.gameObject.kept = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            for (int i = 0; i < Engine.Objects.Count; i++)
            {
                GameObject go = Engine.Objects[i];
                if (go.destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T t)
                {
                    return t;
                }
                foreach (Component c in go.components)
                {
                    if (c is T found)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            Transform from = Root(original).transform;
            return Instantiate(original, from.position, from.rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject source = Root(original);
            GameObject copy = CloneTree(source, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
            {
                foreach (FieldInfo f in CopiedFields(from.GetType()))
                {
                    // Every instance field that is not readonly is copied, including private
                    // fields without [SerializeField]. Unity's Instantiate copies only serialized
                    // fields, and the clone's other fields keep the values its own initializers
                    // gave.
                    f.SetValue(to, Copy(f.GetValue(from), map, 0));
                }
                if (from is Behaviour b)
                {
                    ((Behaviour)to).isEnabled = b.isEnabled;
                }
            }
            foreach ((Component from, Component to) in pairs)
            {
                to.Attached();
            }
            if (parent != null)
            {
                copy.transform.Link(parent);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.RefreshTree(copy);
            return (T)map[original];
        }

        static GameObject Root(Object original) => original as GameObject ?? ((Component)original).gameObject;

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelf = source.activeSelf;
            map[source] = go;
            Transform st = source.transform, t = go.transform;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in st.children)
            {
                CloneTree(child.gameObject, map, pairs).transform.Link(t);
            }
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Every instance field from the component's own type down to (not including) the engine's bases.
        static FieldInfo[] CopiedFields(Type type)
        {
            if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly)
                        {
                            list.Add(f);
                        }
                    }
                }
                fieldCache[type] = fields = list.ToArray();
            }
            return fields;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        // A copied value: references into the cloned hierarchy point at the clones; lists, arrays,
        // dictionaries and the engine's serializable classes (events...) are copied, not shared.
        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || depth > 10)
            {
                return value;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object clone) ? clone : o;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                var a = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                }
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)value)
                {
                    list.Add(Copy(e, map, depth + 1));
                }
                return list;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var d = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry e in (IDictionary)value)
                {
                    d[e.Key] = Copy(e.Value, map, depth + 1);
                }
                return d;
            }
            bool serializable = type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly;
            // Delegates and class instances without [Serializable] are shared between original and
            // clone here. Unity does not serialize such fields, so in Unity the clone keeps its
            // own initial value for them.
            if (type.IsValueType || value is string || value is Delegate
                || !(serializable || (type.Namespace ?? "").StartsWith("UnityEngine")))
            {
                return value;
            }
            object copy = memberwiseClone.Invoke(value, null);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.FieldType.IsPrimitive)
                    {
                        f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
                    }
                }
            }
            return copy;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is discarded here. Unity's HeaderAttribute keeps it in its public header
        /// field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }
}
