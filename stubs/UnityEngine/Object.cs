// Stand-in for UnityEngine.Object: working replacement (Unity's fake null for destroyed objects, names, instance ids,
// Instantiate as a deep clone with references inside the clone remapped, deferred Destroy, DontDestroyOnLoad, Find*).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId;
        readonly int instanceId = --nextInstanceId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }
        public int GetInstanceID() { return instanceId; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        /// <summary>
        /// Only the destroyed flag makes an object compare equal to null here; Unity also treats as
        /// null an object that has no native counterpart, such as a component made with new.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null, bn = (object)b == null;
            if (an && bn) return true;
            if (bn) return a.destroyed;
            if (an) return b.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return this == (Object)other;
        }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        /// <summary>A clone placed under the parent, keeping its local position.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            T clone = Instantiate(original);
            Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
            if (t != null) t.SetParent(parent, false);
            return clone;
        }

        /// <summary>A root clone of the object's hierarchy (or of an asset's fields); Awake/OnEnable of the clones run.</summary>
        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // an asset (ScriptableObject, Sprite, ...): a copy of its fields
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var map = new Dictionary<Object, Object> { [original] = copy };
                Cloner.CopyFields(original, copy, map, false);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) so.RunCreateMessages();
                return copy;
            }
            var remap = new Dictionary<Object, Object>();
            var order = new List<Tuple<Component, Component>>();
            GameObject root = Cloner.CloneTree(srcGo, remap, order);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in order) Cloner.CopyFields(pair.Item1, pair.Item2, remap, true);
            EngineLoop.RefreshTree(root);
            return remap[original];
        }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if ((object)obj != null) EngineLoop.ScheduleDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            // Unity's DontDestroyOnLoad acts only on a root GameObject or a component on one, and
            // warns otherwise; here an object anywhere in a hierarchy marks the whole hierarchy of
            // its root.
            GameObject root = go.transform.root.gameObject;
            foreach (GameObject g in root.SelfAndDescendants()) g.dontDestroy = true;
        }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return Find(type, false).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Find(typeof(T), false).Cast<T>().ToArray(); }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object { return Find(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type) { return Find(type, false).ToArray(); }
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) { return Find(type, includeInactive).ToArray(); }

        static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c))
                        yield return c;
            }
        }
    }

    /// <summary>The deep copy behind Instantiate: the hierarchy, the components, and their field values.</summary>
    static class Cloner
    {
        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> remap, List<Tuple<Component, Component>> order)
        {
            GameObject go = GameObject.CreateBare(src.name, src.transform is RectTransform);
            go.activeSelfField = src.activeSelfField;
            go.tag = src.tag;
            go.layer = src.layer;
            remap[src] = go;
            Transform st = src.transform, dt = go.transform;
            dt.CopyLocalFrom(st);
            remap[st] = dt;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = go.CreateComponent(c.GetType());
                remap[c] = copy;
                order.Add(Tuple.Create(c, copy));
            }
            foreach (Transform child in st.children.ToList())
            {
                GameObject cc = CloneTree(child.gameObject, remap, order);
                cc.transform.SetParentInternal(dt, false);
            }
            return go;
        }

        static readonly Type[] engineTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        /// <summary>Copies the fields of src into dst. Project types copy their serialized fields only (the rest keep
        /// their initializers, as Unity does); the stand-ins' own component types copy all their state.</summary>
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> remap, bool serializedOnly)
        {
            for (Type t = src.GetType(); t != null && Array.IndexOf(engineTypes, t) < 0 && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !stub) continue;
                    if (serializedOnly && !stub && !EngineLoop.IsSerialized(f)) continue;
                    object v = f.GetValue(src);
                    object copy;
                    if (TryCopy(v, f.FieldType, remap, out copy)) f.SetValue(dst, copy);
                }
            }
        }

        static bool TryCopy(object v, Type declared, Dictionary<Object, Object> remap, out object copy)
        {
            copy = null;
            if (v == null) return true;
            Type t = v.GetType();
            if (v is Delegate) return false;
            if (v is Object uo) { Object r; copy = remap.TryGetValue(uo, out r) ? r : uo; return true; }
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) { copy = v; return true; }
            if (t.IsArray)
            {
                var a = (Array)v;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e; if (!TryCopy(a.GetValue(i), t.GetElementType(), remap, out e)) return false; n.SetValue(e, i); }
                copy = n; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.GetGenericArguments()[0];
                var l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) { object ec; if (!TryCopy(e, et, remap, out ec)) return false; l.Add(ec); }
                copy = l; return true;
            }
            if (t.IsValueType)
            {
                object box = v; // a boxed copy; fix up reference fields inside it
                CopyFields(v, box, remap, false);
                copy = box; return true;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t))
            {
                object n;
                try { n = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(v, n, remap, !(t.Assembly == typeof(Object).Assembly));
                copy = n; return true;
            }
            return false; // other objects are not serialized: the clone keeps its own initial value
        }
    }
}
