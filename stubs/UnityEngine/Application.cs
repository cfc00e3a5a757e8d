// Stand-in for UnityEngine.Application: working replacement (persistentDataPath from the setting BELVIRIA_DATA_PATH,
// OpenURL and Quit logged; Quit sets quitRequested, which the host reads, and EngineLoop sends OnApplicationQuit).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool quitRequested;

        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("BELVIRIA_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "BelviriaData");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static string dataPath { get { return AppContext.BaseDirectory; } }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); quitRequested = true; }
    }
}
