// The host's scene and prefab table: what the engine's scene and prefab files would hold (DESIGN.md,
// "Scenes and prefabs"). Components are named by type so that a scene builds with what the game has.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BelviriaHost
{
    public static class Scenes
    {
        /// <summary>A root object of a scene: its name and the project components it carries.</summary>
        class Obj
        {
            public string name;
            public bool keep;
            public string[] components;
            public Obj(string name, bool keep, params string[] components) { this.name = name; this.keep = keep; this.components = components; }
        }

        static readonly Dictionary<string, Obj[]> scenes = new Dictionary<string, Obj[]>
        {
            ["Title"] = new[]
            {
                new Obj("BelviriaRoot", true, "BelviriaRootController", "HinolanguageMgr", "BelviriaResource",
                    "BelviriaDialogController", "BelviriaMenuResourcesRef", "BelviriaMenuReferences", "BelviriaMenuEvents",
                    "BelviriaNotificationBroadcastMgr", "BelviriaAchievementBroadcastMgr", "BelviriaMysqlConnector",
                    "BelviriaServiceAnalytics", "BelviriaServiceCenter", "BelviriaServiceQuestsAndEvents", "BelviriaServiceSavedGames",
                    "BelviriaServiceVideoAds", "BelviriaServiceBilling", "BelviriaServiceFB", "BelviriaAutoSavePlayerDataToServer",
                    "BelviriaSpinWheelTimeSync", "BelviriaNativeBackBtnMgr"),
                new Obj("SceneCover", true, "BelviriaSceneCover"),
                new Obj("SPTransition", true, "BelviriaSPTransition"),
                new Obj("RewardsMenu", true, "BelviriaRewardsMenu"),
                new Obj("XmlAsset", true, "BelviriaXmlAsset"),
                new Obj("TitleScreen", false, "BelviriaTitleScreenController"),
            },
        };

        /// <summary>Data references that the scene's objects are given (field name -> Resources path).</summary>
        static readonly Dictionary<string, string> dataRefs = new Dictionary<string, string>
        {
            ["BelviriaXmlAsset.gameLevelXML"] = "Levels/GameLevel_Easy",
            ["BelviriaXmlAsset.gameLevelXML_Medium"] = "Levels/GameLevel_Medium",
            ["BelviriaXmlAsset.gameLevelXML_Hard"] = "Levels/GameLevel_Hard",
            ["BelviriaXmlAsset.gameRandomTalkXML"] = "Data/RandomTalk",
        };

        public static bool Build(string name)
        {
            Obj[] objs;
            if (!scenes.TryGetValue(name, out objs))
                return false;
            if (name == "Title")
                Resources.Load("Data/GameDatabase", Game.FindType("SOGameDatabase") ?? typeof(ScriptableObject));
            EngineLoop.BeginSceneBuild();
            var roots = new List<GameObject>();
            foreach (Obj o in objs)
            {
                var go = new GameObject(o.name);
                if (o.keep) UnityEngine.Object.DontDestroyOnLoad(go);
                foreach (string c in o.components)
                {
                    Type t = Game.FindType(c);
                    if (t != null) go.AddComponent(t);
                }
                roots.Add(go);
            }
            foreach (GameObject go in roots)
                foreach (Component c in go.GetComponents<Component>())
                    SetDataRefs(c);
            foreach (GameObject go in roots)
                EngineLoop.FillPlaceholders(go);
            EngineLoop.EndSceneBuild();
            return true;
        }

        static void SetDataRefs(Component c)
        {
            foreach (var kv in dataRefs)
            {
                string[] parts = kv.Key.Split('.');
                if (c.GetType().Name != parts[0]) continue;
                FieldInfo f = c.GetType().GetField(parts[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null) f.SetValue(c, Resources.Load(kv.Value, f.FieldType));
            }
        }

        /// <summary>The prefab table: what Resources.Load gives for a prefab path.</summary>
        public static UnityEngine.Object Prefab(string path, Type type)
        {
            return null;
        }
    }
}
