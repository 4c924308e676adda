// Stand-in for the Unity engine: Object (null semantics of destroyed objects, Instantiate, Destroy, DontDestroyOnLoad).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's Object: == and the bool conversion treat a destroyed object as equal to
    /// null, Destroy and DestroyImmediate pass the object to Host, and Instantiate copies a
    /// GameObject's whole hierarchy. For each copied component, its fields are copied into the new
    /// one, with references into the copied hierarchy pointed at the copies, and Host.Awaken is
    /// then given the new objects.
    /// </summary>
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        public string name
        {
            get { Component c = this as Component; return c != null ? c.gameObject.name : objName; }
            set { Component c = this as Component; if (c != null) c.gameObject.name = value; else objName = value; }
        }

        internal bool Alive { get { return !destroyed; } }

        static bool Same(Object x, Object y)
        {
            bool xn = (object)x == null, yn = (object)y == null;
            if (xn && yn) return true;
            if (yn) return x.destroyed;
            if (xn) return y.destroyed;
            return ReferenceEquals(x, y);
        }
        public static bool operator ==(Object x, Object y) { return Same(x, y); }
        public static bool operator !=(Object x, Object y) { return !Same(x, y); }
        public static implicit operator bool(Object exists) { return !Same(exists, null); }
        public override bool Equals(object o) { return (o == null || o is Object) && Same(this, (Object)o); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { if ((object)obj != null) Host.QueueDestroy(obj); }
        public static void DestroyImmediate(Object obj) { if ((object)obj != null) Host.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go != null && go.transform.parent == null) go.kept = true;
        }

        public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, true, position, rotation); }

        // Copies a GameObject hierarchy (or a component's) with its components' field values; references into the
        // copied hierarchy are remapped to the copies. Other objects are copied field by field.
        static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject root = original as GameObject;
            if (root == null && original is Component) root = ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (root == null)
            {
                Object copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
                CopyFields(original, copy, map);
                copy.destroyed = false;
                copy.objName = original.objName + "(Clone)";
                return copy;
            }
            List<GameObject> made = new List<GameObject>();
            List<Component> pairs = new List<Component>();
            GameObject clone = CloneTree(root, null, map, made, pairs);
            for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);
            clone.name = root.name + "(Clone)";
            Transform t = clone.transform, o = root.transform;
            t.localScale = o.localScale;
            t.localPosition = placed ? position : o.position;
            t.localRotation = placed ? rotation : o.rotation;
            Host.Awaken(made);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> made, List<Component> pairs)
        {
            GameObject go = new GameObject(src.name, src.transform is RectTransform);
            map[src] = go;
            made.Add(go);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeFlag = src.activeFlag;
            Transform t = go.transform, o = src.transform;
            map[o] = t;
            pairs.Add(o); pairs.Add(t);
            t.SetLocal(o.localPosition, o.localRotation, o.localScale);
            if (parent != null) t.Attach(parent);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                map[c] = n;
                pairs.Add(c); pairs.Add(n);
                go.Add(n);
            }
            foreach (Transform child in o.children.ToArray()) CloneTree(child.gameObject, t, map, made, pairs);
            return go;
        }

        static readonly HashSet<Type> coreTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };

        // Copies instance fields from src to dst by the clone rule (stub types: all fields; game types: serialized ones).
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            if (src == null) return;
            if (src is Behaviour) ((Behaviour)dst).enabledFlag = ((Behaviour)src).enabledFlag;
            for (Type t = src.GetType(); t != null && t != typeof(object) && !coreTypes.Contains(t); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!stub && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), stub, map));
                }
            }
        }

        static object CopyValue(object v, bool stub, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate) return v;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return v;
            object done;
            if (v is Object) return map.TryGetValue(v, out done) ? done : v;
            if (map.TryGetValue(v, out done)) return done;
            if (t.IsArray)
            {
                Array a = (Array)v, c = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = c;
                for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), stub, map), i);
                return c;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)v, c = (IList)Activator.CreateInstance(t);
                map[v] = c;
                foreach (object e in l) c.Add(CopyValue(e, stub, map));
                return c;
            }
            if (v is IDictionary)
            {
                // A dictionary field of a game script, and at the end any field of a type that is
                // not marked Serializable, keeps the original's object or value in the clone.
                // Unity does not serialize such fields, so its clone keeps what its own
                // initializer or constructor gave.
                if (!stub) return v;
                IDictionary d = (IDictionary)v, c = (IDictionary)Activator.CreateInstance(t);
                map[v] = c;
                foreach (DictionaryEntry e in d) c[CopyValue(e.Key, stub, map)] = CopyValue(e.Value, stub, map);
                return c;
            }
            bool stubType = t.Assembly == typeof(Object).Assembly;
            if (stubType || t.IsDefined(typeof(SerializableAttribute), false))
            {
                object c = stubType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                    ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
                if (!t.IsValueType) map[v] = c;
                CopyFields(v, c, map);
                return c;
            }
            return v;
        }
    }
}
