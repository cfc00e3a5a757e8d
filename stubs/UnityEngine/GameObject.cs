// Stand-in for UnityEngine.GameObject: working replacement (components, active state driving the lifecycle, tags, lookup).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [ThreadStatic] internal static GameObject constructing;
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool dontDestroy;
        internal bool isAsset;
        Transform transformField;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Any(t => t != null && (typeof(RectTransform).IsAssignableFrom(t) || EngineLoop.NeedsRectTransform(t)));
            SetTransform(MakeTransform(rect));
            EngineLoop.Register(this);
            foreach (Type t in components)
                if (t != null && !typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        GameObject(bool bare) { }

        /// <summary>A GameObject with a transform and no lifecycle yet (the cloner's).</summary>
        internal static GameObject CreateBare(string name, bool rect)
        {
            var go = new GameObject(true);
            go.name = name;
            go.SetTransform(go.MakeTransform(rect));
            EngineLoop.Register(go);
            return go;
        }

        Transform MakeTransform(bool rect)
        {
            constructing = this;
            try { return rect ? new RectTransform() : new Transform(); } finally { constructing = null; }
        }

        void SetTransform(Transform t)
        {
            transformField = t;
            components.Insert(0, t);
        }

        public Transform transform { get { return transformField; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string can be assigned as a tag in this stub, unlike Unity, whose setter throws for
        /// a tag that is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, while Unity logs an error for a layer outside 0 to 31
        /// and does not take it.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// A tag that is not defined just gives false in this stub, unlike Unity, which also logs
        /// an error for it.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformField; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            EngineLoop.RefreshTree(this);
        }

        // ---- components ----
        internal Component CreateComponent(Type type)
        {
            constructing = this;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            finally { constructing = null; }
            c.gameObjectField = this;
            components.Add(c);
            EngineLoop.RegisterComponent(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (destroyed) throw new InvalidOperationException("Cannot add a component to a destroyed GameObject");
            if (typeof(RectTransform).IsAssignableFrom(componentType) || EngineLoop.NeedsRectTransform(componentType))
                UseRectTransform();
            if (typeof(Transform).IsAssignableFrom(componentType))
                return transformField;
            if (componentType.IsAbstract) { Debug.LogError("Cannot add an abstract component: " + componentType.Name); return null; }
            EngineLoop.AddRequired(this, componentType);
            Component c = CreateComponent(componentType);
            EngineLoop.RefreshComponent(c);
            return c;
        }

        /// <summary>Swaps the plain Transform for a RectTransform (as Unity does when a UI component is added).</summary>
        void UseRectTransform()
        {
            if (transformField is RectTransform) return;
            Transform old = transformField;
            Transform rt = MakeTransform(true);
            rt.CopyLocalFrom(old);
            Transform parent = old.parent;
            int index = parent != null ? old.GetSiblingIndex() : -1;
            foreach (Transform child in old.children.ToList()) child.SetParentInternal(rt, false);
            if (parent != null) { old.SetParentInternal(null, false); rt.SetParentInternal(parent, false); rt.SetSiblingIndex(index); }
            components.Remove(old);
            old.destroyed = true;
            SetTransform(rt);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (!c.destroyed && c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject g in SelfAndDescendants())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                T c = g.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            foreach (GameObject g in SelfAndDescendants())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                Component c = g.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents(type)).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transformField; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transformField; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>This object and everything under it, parents before children.</summary>
        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in transformField.children.ToList())
                foreach (GameObject g in child.gameObject.SelfAndDescendants())
                    yield return g;
        }

        // ---- lookup ----
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in EngineLoop.SceneObjects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    Transform t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineLoop.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }
}
