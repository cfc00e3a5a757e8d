// Stand-in for UnityEngine.Resources: working replacement reading the game's data files under
// <AppContext.BaseDirectory>/Resources: text files as TextAsset, <path>.json as a ScriptableObject filled field by field;
// other paths from the host's prefab table (EngineLoop.ResourceProvider), else a blank placeholder. One object a path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> cache = new Dictionary<string, List<Object>>();
        static readonly string[] textExtensions = { ".xml", ".txt", ".json", ".bytes" };

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            Object o = Cached(path, type);
            if (o != null) return o;
            o = LoadFile(path, type);
            if (o == null && EngineLoop.ResourceProvider != null) o = EngineLoop.ResourceProvider(path, type);
            // Where Unity returns null for a path with no resource, this stub falls back to a
            // blank placeholder of the asked type, so a missing prefab, component or asset still
            // loads; only some types, TextAsset among them, still give null.
            if (o == null) o = Blank(path, type, LastSegment(path));
            if (o != null) Remember(path, o);
            return o;
        }

        /// <summary>
        /// Unity's UnloadUnusedAssets frees assets that nothing references; this one frees nothing,
        /// leaving every cached object loaded, and just returns a new AsyncOperation.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        static Object Cached(string path, Type type)
        {
            List<Object> list;
            if (!cache.TryGetValue(path, out list)) return null;
            foreach (Object o in list)
            {
                if (o == null) continue;
                if (type.IsInstanceOfType(o)) return o;
                if (o is GameObject go && typeof(Component).IsAssignableFrom(type) && go.GetComponent(type) != null) return go.GetComponent(type);
            }
            return null;
        }

        static void Remember(string path, Object o)
        {
            List<Object> list;
            if (!cache.TryGetValue(path, out list)) cache[path] = list = new List<Object>();
            if (!list.Contains(o)) list.Add(o);
        }

        internal static IEnumerable<Object> Loaded() { return cache.Values.SelectMany(l => l).Where(o => o != null); }

        internal static void Clear()
        {
            foreach (Object o in cache.Values.SelectMany(l => l)) o.destroyed = true;
            cache.Clear();
        }

        static string LastSegment(string path) { int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }

        static Object LoadFile(string path, Type type)
        {
            string file = Path.Combine(Root, path);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                // Only these four extensions are tried, in this order, so x.xml wins over x.json;
                // Unity also imports other text files, such as .csv, .htm or .yaml, as TextAsset.
                foreach (string ext in textExtensions)
                    if (File.Exists(file + ext))
                        return new TextAsset(File.ReadAllBytes(file + ext)) { name = LastSegment(path) };
                // Unity's Resources.Load returns null for a missing TextAsset without a message;
                // this stub also logs a warning.
                if (type == typeof(TextAsset)) { Debug.LogWarning("Resources.Load: no text file for '" + path + "'"); return null; }
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && File.Exists(file + ".json"))
            {
                var so = (ScriptableObject)Activator.CreateInstance(type, true);
                so.name = LastSegment(path);
                Remember(path, so); // before its fields, so that assets that refer to each other get this one
                FillFromJson(so, JObject.Parse(File.ReadAllText(file + ".json")));
                EngineLoop.FillEmpty(so);
                so.RunCreateMessages();
                return so;
            }
            return null;
        }

        /// <summary>A blank object of the asked type: a prefab (not in the scene) for GameObject and component types.</summary>
        static Object Blank(string path, Type type, string name)
        {
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                GameObject go = EngineLoop.CreatePrefab(name);
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || typeof(Transform).IsAssignableFrom(type))
                    return typeof(Transform).IsAssignableFrom(type) ? EngineLoop.CreatePrefab(name, type).transform : null;
                GameObject go = EngineLoop.CreatePrefab(name, type);
                EngineLoop.FillPlaceholders(go);
                return go.GetComponent(type);
            }
            if (type.IsAbstract || type == typeof(TextAsset)) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type);
                so.name = name;
                return so;
            }
            try { var o = (Object)Activator.CreateInstance(type, true); o.name = name; return o; }
            catch (MissingMethodException) { return null; }
        }

        // ---------------- JSON → fields ----------------
        static void FillFromJson(object target, JObject json)
        {
            IEnumerable<FieldInfo> fields = target is Object ? EngineLoop.SerializedFields(target.GetType())
                : target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(EngineLoop.IsSerialized);
            foreach (FieldInfo f in fields)
            {
                JProperty p = json.Property(f.Name, StringComparison.Ordinal) ?? json.Property(f.Name, StringComparison.OrdinalIgnoreCase);
                if (p == null) continue;
                try
                {
                    object v;
                    if (Convert(p.Value, f.FieldType, out v)) f.SetValue(target, v);
                }
                catch (Exception e) { Debug.LogWarning("Resources: field " + target.GetType().Name + "." + f.Name + ": " + e.Message); }
            }
        }

        static bool IsBlankAsset(Type t)
        {
            // art and prefab references given by name: Sprite, AudioClip, Texture*, Material, GameObject
            for (Type b = t; b != null; b = b.BaseType)
                if (b == typeof(GameObject) || b.Name == "Sprite" || b.Name == "AudioClip" || b.Name == "Texture" || b.Name == "Material") return true;
            return false;
        }

        static bool Convert(JToken tok, Type t, out object value)
        {
            value = null;
            if (tok.Type == JTokenType.Null) return !t.IsValueType;
            if (t == typeof(string)) { value = tok.Type == JTokenType.String ? (string)tok : tok.ToString(); return true; }
            if (t.IsEnum)
            {
                value = tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok, true) : Enum.ToObject(t, tok.ToObject<long>());
                return true;
            }
            if (t.IsPrimitive || t == typeof(decimal)) { value = tok.ToObject(t); return true; }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (tok.Type != JTokenType.String) return false;
                string s = (string)tok;
                if (s.Length == 0) return true;
                if (IsBlankAsset(t))
                {
                    Object o = Cached(s, t);
                    if (o == null && EngineLoop.ResourceProvider != null) o = EngineLoop.ResourceProvider(s, t);
                    if (o == null) o = Blank(s, t, s);
                    if (o != null) Remember(s, o);
                    value = o;
                }
                else value = Load(s, t);
                return true;
            }
            Type et = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (et != null)
            {
                if (!(tok is JArray arr)) return false;
                var items = new List<object>();
                foreach (JToken e in arr) { object ev; Convert(e, et, out ev); items.Add(ev); }
                if (t.IsArray)
                {
                    Array a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    value = a;
                }
                else
                {
                    var l = (IList)Activator.CreateInstance(t);
                    foreach (object ev in items) l.Add(ev);
                    value = l;
                }
                return true;
            }
            MethodInfo implicitOp = ImplicitFrom(t, tok.Type);
            if (implicitOp != null)
            {
                value = implicitOp.Invoke(null, new[] { tok.ToObject(implicitOp.GetParameters()[0].ParameterType) });
                return true;
            }
            if (tok is JObject obj && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
            {
                object inst = Activator.CreateInstance(t, true);
                FillFromJson(inst, obj);
                value = inst;
                return true;
            }
            return false;
        }

        /// <summary>An implicit conversion into t from the token's plain type (e.g. int → an obscured int).</summary>
        static MethodInfo ImplicitFrom(Type t, JTokenType kind)
        {
            Type[] wanted = kind == JTokenType.Integer ? new[] { typeof(int), typeof(long), typeof(float), typeof(double) }
                : kind == JTokenType.Float ? new[] { typeof(float), typeof(double) }
                : kind == JTokenType.String ? new[] { typeof(string) }
                : kind == JTokenType.Boolean ? new[] { typeof(bool) } : new Type[0];
            var ops = t.GetMethods(BindingFlags.Public | BindingFlags.Static).Where(m => m.Name == "op_Implicit" && m.ReturnType == t).ToList();
            foreach (Type w in wanted)
                foreach (MethodInfo m in ops)
                    if (m.GetParameters()[0].ParameterType == w) return m;
            return null;
        }
    }
}
