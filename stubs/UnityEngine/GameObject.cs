// Stand-in for the Unity engine: GameObject (name, tag, layer, activity, components, Find by name and tag).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeFlag = true, isAsset, kept;

        public GameObject() : this("New Game Object", false) { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            components.Add(tr);
            Host.Register(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity throws when the tag is not
        /// defined in its tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy { get { return activeFlag && (tr.parentT == null || tr.parentT.go.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (value == activeFlag) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            Host.ActivityChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform)) ToRect();
                return tr;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new Type[] { rc.m_Type0, rc.m_Type1 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            Component c = (Component)Activator.CreateInstance(type, true);
            Add(c);
            Host.Added(c);
            return c;
        }

        internal void Add(Component c)
        {
            c.go = this;
            components.Add(c);
            Host.Track(c);
        }

        void ToRect()
        {
            RectTransform r = new RectTransform();
            r.go = this;
            r.SetLocal(tr.localPosition, tr.localRotation, tr.localScale);
            r.parentT = tr.parentT;
            if (r.parentT != null) r.parentT.children[r.parentT.children.IndexOf(tr)] = r;
            r.children.AddRange(tr.children);
            foreach (Transform c in r.children) c.parentT = r;
            tr.destroyed = true;
            components[components.IndexOf(tr)] = r;
            tr = r;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> r = new List<T>();
            foreach (Component c in components) if (!c.destroyed && c is T) r.Add((T)(object)c);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> r = new List<T>();
            Collect(this, includeInactive, r);
            return r.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> r)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components) if (!c.destroyed && c is T) r.Add((T)(object)c);
            foreach (Transform ch in go.tr.children) Collect(ch.go, includeInactive, r);
        }

        public static GameObject Find(string name)
        {
            int slash = name.IndexOf('/');
            foreach (GameObject go in Host.live)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (slash < 0) { if (go.name == name) return go; continue; }
                if (name.StartsWith("/") && go.tr.parentT != null) continue;
                string path = name.TrimStart('/');
                int s = path.IndexOf('/');
                if (s < 0) { if (go.name == path) return go; continue; }
                if (go.name != path.Substring(0, s)) continue;
                Transform t = go.tr.Find(path.Substring(s + 1));
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined simply finds nothing and gives null in this stub, unlike
        /// Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Host.live) if (!go.destroyed && go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// As with the single search, an undefined tag gives an empty array here, where Unity
        /// throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject go in Host.live) if (!go.destroyed && go.tag == tag && go.activeInHierarchy) r.Add(go);
            return r.ToArray();
        }
    }
}
