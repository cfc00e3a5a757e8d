// The host's scene and prefab table: what the engine's scene and prefab files would hold: each scene's root
// objects and their components, each prefab's component, the data file of each data reference. Components are named
// by type so that a scene builds with what the game has.
// Each scene's part of the table is in its own file (Scene*.cs); this file holds the table's machinery.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BelviriaHost
{
    public static partial class Scenes
    {
        /// <summary>A root object of a scene: its name and the components it carries.</summary>
        class Obj
        {
            public string name;
            public bool keep;
            public string[] components;
            public Obj(string name, bool keep, params string[] components) { this.name = name; this.keep = keep; this.components = components; }
        }

        static readonly Dictionary<string, Obj[]> scenes = new Dictionary<string, Obj[]>();
        /// <summary>"Type.field" -> what the scene or prefab file gives that field (a prefab, an asset, an array, a scene object).</summary>
        static readonly Dictionary<string, Func<Component, object>> given = new Dictionary<string, Func<Component, object>>();
        /// <summary>Resources path -> the prefab that Resources.Load finds there.</summary>
        static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        /// <summary>Prefab patterns: a path prefix -> the prefab for the rest of the path.</summary>
        static readonly Dictionary<string, Func<string, GameObject>> prefabPatterns = new Dictionary<string, Func<string, GameObject>>();
        static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

        static Scenes()
        {
            AddTitle();
            AddMenus();
            AddOptions();
            AddHeroes();
            AddShops();
            AddGameplay();
            AddMap();
            AddBattle();
        }

        /// <summary>Called by Game.Boot: prefabs made before a reset were destroyed with it.</summary>
        public static void Clear()
        {
            made.Clear();
        }

        public static bool Build(string name)
        {
            Obj[] objs;
            if (!scenes.TryGetValue(name, out objs))
                return false;
            EngineLoop.BeginSceneBuild();
            var roots = new List<GameObject>();
            foreach (Obj o in objs)
            {
                var go = new GameObject(o.name);
                if (o.keep) UnityEngine.Object.DontDestroyOnLoad(go);
                Add(go, o.components);
                roots.Add(go);
            }
            foreach (GameObject go in roots)
                EngineLoop.FillPlaceholders(go);
            EngineLoop.EndSceneBuild();
            return true;
        }

        static void Add(GameObject go, string[] components)
        {
            foreach (string c in components)
            {
                Type t = Game.FindType(c);
                if (t != null && go.GetComponent(t) == null) go.AddComponent(t);
            }
        }

        /// <summary>EngineLoop.PlaceholderProvider: the table's answer for an unset field, or null for a blank placeholder.</summary>
        public static object Given(Component c, FieldInfo f)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                Func<Component, object> make;
                if (given.TryGetValue(t.Name + "." + f.Name, out make))
                {
                    object o = make(c);
                    return o == EngineLoop.LeaveUnset ? o : As(o, f.FieldType);
                }
            }
            return null;
        }

        /// <summary>EngineLoop.ResourceProvider: the prefab table.</summary>
        public static UnityEngine.Object Prefab(string path, Type type)
        {
            Func<GameObject> make;
            GameObject go = null;
            if (prefabs.TryGetValue(path, out make))
                go = Made(path, make);
            else
                foreach (var kv in prefabPatterns)
                    if (path.StartsWith(kv.Key))
                    {
                        string rest = path.Substring(kv.Key.Length);
                        go = Made(path, () => kv.Value(rest));
                        break;
                    }
            return go == null ? null : (UnityEngine.Object)As(go, type);
        }

        static GameObject Made(string key, Func<GameObject> make)
        {
            GameObject go;
            if (!made.TryGetValue(key, out go) || go == null)
                made[key] = go = make();
            return go;
        }

        /// <summary>The object as the asked type: the GameObject, its transform, or its component.</summary>
        static object As(object o, Type t)
        {
            GameObject go = o as GameObject;
            if (go == null || t.IsAssignableFrom(typeof(GameObject))) return o;
            if (t == typeof(Transform)) return go.transform;
            if (typeof(Component).IsAssignableFrom(t)) return go.GetComponent(t);
            return o;
        }

        /// <summary>A prefab asset (not in the scene) with those components; its unset fields get placeholders inside it.</summary>
        static GameObject MakePrefab(string name, params string[] components)
        {
            EngineLoop.BeginSceneBuild();
            GameObject go = EngineLoop.CreatePrefab(name, components.Select(Game.FindType).Where(t => t != null).ToArray());
            EngineLoop.EndSceneBuild();
            return go;
        }

        /// <summary>A child object inside a prefab (or a scene object) with those components.</summary>
        static GameObject Child(GameObject parent, string name, params string[] components)
        {
            EngineLoop.BeginSceneBuild();
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            Add(go, components);
            EngineLoop.EndSceneBuild();
            return go;
        }

        /// <summary>Fills the prefab's unset fields (after its children are in place).</summary>
        static GameObject Done(GameObject prefab)
        {
            EngineLoop.FillPlaceholders(prefab);
            return prefab;
        }

        /// <summary>A cached prefab of one component, for the "given" table.</summary>
        static Func<Component, object> One(string name, params string[] components)
        {
            return c => Made("given:" + name, () => Done(MakePrefab(name, components)));
        }

        /// <summary>An array of n prefabs made by make(i).</summary>
        static Func<Component, object> Many(int n, Type element, Func<int, GameObject> make)
        {
            return c =>
            {
                Array a = Array.CreateInstance(element, n);
                for (int i = 0; i < n; i++) a.SetValue(As(make(i), element), i);
                return a;
            };
        }

        /// <summary>A scene object for the field, set up as the scene's file has it (e.g. hidden at start).</summary>
        static Func<Component, object> SceneObj<T>(string name, bool active, Action<T> setup = null) where T : Component
        {
            return c =>
            {
                var go = new GameObject(name);
                go.transform.SetParent(c.transform, false);
                T t = go.GetComponent<T>() ?? go.AddComponent<T>();
                if (setup != null) setup(t);
                go.SetActive(active);
                return t;
            };
        }

        /// <summary>A button of the component, as the scene's file wires it: inside the component's object (or the object of its
        /// parentField), so hidden with it; its click calls the method on the target (the component itself when none is
        /// given), with the argument that its row carries where the method takes one. A `call` of that method goes through
        /// the button, and is refused while no such button is active, enabled and interactable.</summary>
        static Func<Component, object> Wired(string name, string method, string parentField = null,
            Func<Component, object> target = null, Func<Component, object> argument = null)
        {
            return c => WiredButton(parentField == null ? c.gameObject : Panel(c, parentField), name,
                target == null ? c : (Component)target(c), method, argument == null ? null : argument(c));
        }

        /// <summary>The component's panel in that field: made now (as the table gives it, or a child named after the field)
        /// where the field comes after the one being filled.</summary>
        static GameObject Panel(Component c, string field)
        {
            FieldInfo f = c.GetType().GetField(field);
            if (f.GetValue(c) == null)
                f.SetValue(c, Given(c, f) ?? As(Child(c.gameObject, field, "RectTransform"), f.FieldType));
            object v = f.GetValue(c);
            return v as GameObject ?? ((Component)v).gameObject;
        }

        /// <summary>A button row of a dialog, shown by the dialog's code: a child of the dialog, its buttons (method, argument)
        /// calling the component that holds the dialog.</summary>
        static Func<Component, object> Row(string name, Func<Component, object> holder, params (string, object)[] buttons)
        {
            return c =>
            {
                GameObject row = Child(c.gameObject, name, "RectTransform");
                foreach (var (method, argument) in buttons)
                    WiredButton(row, method, (Component)holder(c), method, argument);
                return row;
            };
        }

        /// <summary>Buttons wired to a method of their own component, "Type.field" -> method (see Wired).</summary>
        static void WireAll(string[,] table)
        {
            foreach (var w in table.Pairs())
                given[w.Item1] = Wired(w.Item1.Substring(w.Item1.IndexOf('.') + 1), w.Item2);
        }

        static UnityEngine.UI.Button WiredButton(GameObject parent, string name, Component target, string method, object argument = null)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            UnityEngine.UI.Button b = go.AddComponent<UnityEngine.UI.Button>();
            b.onClick.AddPersistentListener(target, method, argument);
            return b;
        }

        /// <summary>A field the scene's file leaves as None: it stays null (a blank placeholder there would read as a
        /// selection or as data).</summary>
        static readonly Func<Component, object> None = c => EngineLoop.LeaveUnset;

        /// <summary>A data file of src/Resources, for a data reference.</summary>
        static Func<Component, object> Data<T>(string path) where T : UnityEngine.Object
        {
            return c => Resources.Load<T>(path);
        }
    }
}
