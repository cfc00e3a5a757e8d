// The host's console: what Unity and a player's finger do (call, wait, show, key, tap, drag, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BelviriaHost
{
    public static class Game
    {
        public static bool QuitRequested { get { return quit || Application.quitRequested; } }
        static bool quit;

        /// <summary>Starts the game: the server stand-in, the engine hooks, then the "Title" scene.</summary>
        public static void Boot()
        {
            quit = false;
            EngineLoop.Reset();
            ServerHost.Start();
            Scenes.Clear();
            EngineLoop.SceneBuilder = Scenes.Build;
            EngineLoop.ResourceProvider = Scenes.Prefab;
            EngineLoop.PlaceholderProvider = Scenes.Given;
            // The game database asset, as the Title scene's references load it (its OnEnable sets SOGameDatabase.core).
            Type db = FindType("SOGameDatabase");
            if (db != null) Resources.Load("Data/GameDatabase", db);
            SceneManager.LoadScene("Title");
            Frames(2);
        }

        /// <summary>Quits as the player's device would (the game's OnApplicationQuit runs), then clears the engine.</summary>
        public static void Shutdown()
        {
            Application.Quit();
            EngineLoop.Frame();
            EngineLoop.Reset();
            ServerHost.Stop();
        }

        /// <summary>Runs one typed command and returns what it prints.</summary>
        public static string Execute(string line)
        {
            string[] words = Split(line);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return null;
            try
            {
                switch (words[0])
                {
                    case "call": return Call(words);
                    case "wait": EngineLoop.Run(F(words[1])); return null;
                    case "show": return Show();
                    case "key": Input.QueueKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); Frames(3); return null;
                    case "tap": Tap(new Vector2(F(words[1]), F(words[2]))); return null;
                    case "drag": Drag(new Vector2(F(words[1]), F(words[2])), new Vector2(F(words[3]), F(words[4])), words.Length > 5 ? F(words[5]) : 0.3f); return null;
                    case "quit": quit = true; return null;
                    default: return "unknown command: " + words[0];
                }
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                return "error: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
            }
        }

        static void Frames(int n)
        {
            for (int i = 0; i < n; i++) EngineLoop.Frame();
        }

        static float F(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        static string[] Split(string line)
        {
            var words = new List<string>();
            var cur = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line.Trim())
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(c) && !quoted) { if (any) words.Add(cur.ToString()); cur.Clear(); any = false; continue; }
                cur.Append(c); any = true;
            }
            if (any) words.Add(cur.ToString());
            return words.ToArray();
        }

        /// <summary>The live instance of a component type, active ones first; "Type#n" is the n-th of them (from 1),
        /// e.g. the n-th row of a list.</summary>
        public static Component Find(string typeName)
        {
            int n = 1, hash = typeName.IndexOf('#');
            if (hash > 0) { n = int.Parse(typeName.Substring(hash + 1)); typeName = typeName.Substring(0, hash); }
            Type t = FindType(typeName);
            if (t == null) return null;
            var all = UnityEngine.Object.FindObjectsOfType(t, true).OfType<Component>().ToList();
            return all.Where(c => c.gameObject.activeInHierarchy).Concat(all.Where(c => !c.gameObject.activeInHierarchy)).ElementAtOrDefault(n - 1);
        }

        public static Type FindType(string typeName)
        {
            foreach (Assembly a in new[] { Assembly.Load("Belviria"), typeof(GameObject).Assembly })
            {
                Type t = a.GetTypes().FirstOrDefault(x => x.Name == typeName || x.FullName == typeName);
                if (t != null) return t;
            }
            return null;
        }

        static string Call(string[] words)
        {
            Component target = Find(words[1]);
            if (target == null)
                return "no live " + words[1];
            return Call(target, words[2], words.Skip(3).ToArray());
        }

        /// <summary>Calls a public method of that component with typed arguments, as `call` does. A method that the scene's
        /// buttons call is pressed through one of them that calls it with these arguments: refused while none of those is
        /// active, enabled and interactable (Unity's UI would not let it be pressed); any other method is refused while the
        /// component's object is not active (a closed menu or dialog), a property's getter still answers.</summary>
        public static string Call(Component target, string method, params string[] args)
        {
            string name = target.GetType().Name;
            MethodInfo m = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(x => x.Name == method)
                .FirstOrDefault(x => x.GetParameters().Length >= args.Length && x.GetParameters().Skip(args.Length).All(p => p.IsOptional));
            if (m == null)
                return "no method " + name + "." + method + " taking " + args.Length + " argument(s)";
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
            var wired = UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.UI.Button), true).OfType<UnityEngine.UI.Button>()
                .Select(b => new { b, calls = Enumerable.Range(0, b.onClick.GetPersistentEventCount())
                    .Where(i => b.onClick.GetPersistentTarget(i) == target && b.onClick.GetPersistentMethodName(i) == m.Name).ToList() })
                .Where(x => x.calls.Count > 0).ToList();
            if (wired.Count > 0)
            {
                var press = wired.FirstOrDefault(x => x.b.isActiveAndEnabled && x.b.IsInteractable() && x.calls.Any(i =>
                    Carries(x.b.onClick.GetPersistentArgument(i), values)));
                if (press == null)
                    return "refused: no active, interactable button calls " + name + "." + m.Name + (args.Length > 0 ? " with " + string.Join(" ", args) : "");
                press.b.onClick.Invoke();
                EngineLoop.Frame();
                return null;
            }
            if (!target.gameObject.activeInHierarchy && !m.Name.StartsWith("get_"))
                return "refused: " + name + " is shut (not active), so none of its buttons can be pressed";
            object result = m.Invoke(target, values);
            EngineLoop.Frame();
            return m.ReturnType == typeof(void) ? null : "=> " + (result ?? "null");
        }

        /// <summary>Whether a button's wired argument is the call's: none for a method without parameters.</summary>
        static bool Carries(object argument, object[] values)
        {
            return argument == null ? values.Length == 0 : values.Length == 1 && argument.Equals(values[0]);
        }

        static object Convert(string s, Type t)
        {
            if (s == "null") return null;
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(bool)) return bool.Parse(s);
            if (typeof(GameObject).IsAssignableFrom(t)) return FindGameObject(s);
            if (typeof(Component).IsAssignableFrom(t))
            {
                // "Name" finds the component on the object of that name; "Type" its live instance.
                GameObject go = FindGameObject(s);
                return go != null ? go.GetComponent(t) : Find(s);
            }
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        static GameObject FindGameObject(string name)
        {
            return UnityEngine.Object.FindObjectsOfType(typeof(Transform), true).OfType<Transform>()
                .Select(x => x.gameObject).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault(g => g.name == name);
        }

        /// <summary>The screen as text: every active text component.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (Component c in UnityEngine.Object.FindObjectsOfType(typeof(TMPro.TMP_Text), false).OfType<Component>()
                .Concat(UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.UI.Text), false).OfType<Component>()))
            {
                if (!c.gameObject.activeInHierarchy) continue;
                string text = c is TMPro.TMP_Text tmp ? tmp.text : ((UnityEngine.UI.Text)c).text;
                if (!string.IsNullOrEmpty(text))
                    sb.AppendLine("[" + c.gameObject.name + "] " + text);
            }
            return sb.ToString().TrimEnd();
        }

        static void Tap(Vector2 p)
        {
            Input.QueueTouch(p, TouchPhase.Began);
            Input.QueueTouch(p, TouchPhase.Ended);
            Frames(3);
        }

        static void Drag(Vector2 from, Vector2 to, float seconds)
        {
            int steps = Math.Max(2, (int)(seconds / EngineLoop.FrameStep));
            Input.QueueTouch(from, TouchPhase.Began);
            for (int i = 1; i < steps; i++)
                Input.QueueTouch(Vector2.Lerp(from, to, (float)i / steps), TouchPhase.Moved);
            Input.QueueTouch(to, TouchPhase.Ended);
            Frames(steps + 3);
        }
    }
}
