// Stand-in for Unity's Object: Unity-null, deferred Destroy, Instantiate as a deep copy of serialized data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        [NonSerialized] internal int instanceId = nextId++;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName = "";

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public int GetInstanceID() => instanceId;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

        public override int GetHashCode() => instanceId;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Engine.Destroy(obj, 0);

        public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

        /// <summary>
        /// Flags the root of the target's hierarchy, so a child GameObject or its component works
        /// here too; Unity only accepts root GameObjects and their components and logs a warning
        /// otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.dontDestroyOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Live components of T: active in the loaded scene, not destroyed, Behaviours enabled.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T self)
                {
                    result.Add(self);
                }
                foreach (Component c in go.components)
                {
                    if (c is T t && !c.destroyed && (!(c is Behaviour b) || b.enabled))
                    {
                        result.Add(t);
                    }
                }
            }
            return result.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object asset = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                asset.instanceId = nextId++;
                asset.objectName = original.name + "(Clone)";
                Cloner.CopyFields(original, asset, new Dictionary<Object, Object>());
                return asset;
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            using (Engine.Suspend())
            {
                copy = Cloner.CloneHierarchy(source, null, map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component c)
                    {
                        Cloner.CopyFields(c, pair.Value, map);
                    }
                }
                copy.name = source.name + "(Clone)";
                copy.transform.localPosition = source.transform.position;
                copy.transform.localRotation = source.transform.rotation;
            }
            Engine.Refresh(copy);
            return map[original];
        }
    }

    /// <summary>Copies what Unity would serialize, pointing references inside the copy at the copy.</summary>
    static class Cloner
    {
        internal static GameObject CloneHierarchy(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            foreach (Component c in src.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = go.AddComponentInternal(c.GetType(), false);
                }
            }
            foreach (Transform child in src.transform.children)
            {
                if (!child.gameObject.destroyed)
                {
                    CloneHierarchy(child.gameObject, go.transform, map);
                }
            }
            return go;
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        /// <summary>
        /// Game scripts keep Unity's rule (public or [SerializeField] fields of serializable types);
        /// the stand-in's own components copy every field not marked [NonSerialized].
        /// </summary>
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    if (!engine && !IsSerializedField(f))
                    {
                        continue;
                    }
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        /// <summary>
        /// As Unity's serializer does for a new script: null serialized strings, arrays, lists,
        /// events and [Serializable] classes become empty ones.
        /// </summary>
        internal static void FillSerializedNulls(Component c)
        {
            for (Type t = c.GetType(); t != null && !IsEngineType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.GetValue(c) != null || !IsSerializedField(f) || typeof(Object).IsAssignableFrom(ft))
                    {
                        continue;
                    }
                    if (ft == typeof(string))
                    {
                        f.SetValue(c, "");
                    }
                    else if (ft.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (!ft.IsValueType && !ft.IsAbstract)
                    {
                        f.SetValue(c, Activator.CreateInstance(ft, true));
                    }
                }
            }
        }

        /// <summary>Unity's rule for a script's field: public or [SerializeField], of a type it serializes.</summary>
        static bool IsSerializedField(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType);

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        internal static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return v;
                case UnityEventBase e:
                    return e.CloneFor(map);
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    }
                    return arr;
                case IList list when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list)
                    {
                        copy.Add(CopyValue(item, map));
                    }
                    return copy;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || IsEngineType(t) && t.IsValueType)
            {
                return v;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false))
            {
                object clone = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        f.SetValue(clone, CopyValue(f.GetValue(v), map));
                    }
                }
                return clone;
            }
            return v;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T so = (T)Activator.CreateInstance(typeof(T), true);
            // Names the new instance after its type, whereas Unity's CreateInstance leaves the
            // name empty.
            so.name = typeof(T).Name;
            return so;
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
