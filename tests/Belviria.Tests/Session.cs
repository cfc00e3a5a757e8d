// Test helper: a fresh start of the game in its own save folder, driven by the host's typed commands.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Threading;
using UnityEngine;
using BelviriaHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belviria.Tests
{
    public sealed class Session : IDisposable
    {
        public readonly string DataPath;

        /// <summary>The data folder of the session that ended last: a later session of its test may take it on (given
        /// its path); else it is removed when the next session starts, or when the run ends.</summary>
        static string endedFolder;

        static Session() { AppDomain.CurrentDomain.ProcessExit += (sender, e) => RemoveEndedFolder(null); }

        static void RemoveEndedFolder(string takenOn)
        {
            if (endedFolder != null && endedFolder != takenOn && Directory.Exists(endedFolder)) Directory.Delete(endedFolder, true);
            endedFolder = null;
        }

        public Session(string dataPath = null)
        {
            RemoveEndedFolder(dataPath);
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "belviria-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("BELVIRIA_DATA_PATH", DataPath);
            Environment.SetEnvironmentVariable("BELVIRIA_SEED", "1");
            ResetGameStatics();
            Game.Boot();
        }

        /// <summary>Runs typed commands, one a line; returns what they print.</summary>
        public string Run(string commands)
        {
            string output = "";
            foreach (string line in commands.Split('\n'))
            {
                string o = Game.Execute(line);
                if (!string.IsNullOrEmpty(o)) output += o + "\n";
            }
            return output;
        }

        /// <summary>A new process would start with the game's static state fresh: so does each session.</summary>
        static void ResetGameStatics()
        {
            foreach (Type t in typeof(BelviriaSavePlayer).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                if (t.TypeInitializer != null) RunInitializer(t.TypeInitializer);
            }
        }

        /// <summary>Runs a static initializer again (reflection's Invoke does not re-run it): a call through its pointer.</summary>
        static void RunInitializer(ConstructorInfo cctor)
        {
            var dm = new DynamicMethod("cctor", typeof(void), Type.EmptyTypes, typeof(Session).Module, true);
            ILGenerator il = dm.GetILGenerator();
            il.Emit(OpCodes.Ldc_I8, (long)cctor.MethodHandle.GetFunctionPointer());
            il.Emit(OpCodes.Conv_I);
            il.EmitCalli(OpCodes.Calli, CallingConventions.Standard, typeof(void), Type.EmptyTypes, null);
            il.Emit(OpCodes.Ret);
            dm.Invoke(null, null);
        }

        /// <summary>Runs frames while real time passes (about 1.7 s of game time a second) until done or the time is up:
        /// the server stand-in answers over HTTP in real time.</summary>
        public static bool WaitFor(Func<bool> done, double seconds = 5)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done() && sw.Elapsed.TotalSeconds < seconds)
            {
                EngineLoop.Frame();
                Thread.Sleep(20);
            }
            return done();
        }

        /// <summary>The message of the dialog on top, or null.</summary>
        public static string DialogText()
        {
            BelviriaDialog d = BelviriaDialogController.core.GetCurrentActiveDialog();
            return d == null ? null : d.messageText.text;
        }

        /// <summary>A date that many seconds ago, in the save's own form (year:month:day:hour:minute:second).</summary>
        public static string EncodedDateAgo(double seconds)
        {
            DateTime d = DateTime.Now.AddSeconds(-seconds);
            return d.Year + ":" + d.Month + ":" + d.Day + ":" + d.Hour + ":" + d.Minute + ":" + d.Second;
        }

        /// <summary>Presses the button of that row or menu that calls the method, as `call` does (refused while the button
        /// is off); returns what it prints.</summary>
        public string Press(Component c, string method, params string[] args)
        {
            return Game.Call(c, method, args);
        }

        /// <summary>Opens the village's shop (on that tab), taps the building's buy button and confirms the dialog.</summary>
        public void Buy(string id, string tab = "BelviriaTabListShop0")
        {
            Run("call BelviriaMainController OnMarketBtnTriggered\nwait 1\ncall BelviriaShopMenu OnShopTabSelected " + tab + "\nwait 1");
            Press(System.Linq.Enumerable.First(UnityEngine.Object.FindObjectsOfType<BelviriaShopCellView>(), c => c.cellData.data.id == id), "OnBuyButtonClicked");
            Run("call BelviriaDialog CallLeftCallback\nwait 1");
        }

        /// <summary>Buys that building and places it where the shop puts it, with its gold given for it: the feature that the
        /// building unlocks opens.</summary>
        public void Place(string id)
        {
            BelviriaSavePlayer save = BelviriaUserData.GetSelectedPlayerData();
            float golds = save.golds;
            save.golds = 100000f;
            Buy(id);
            Run("call BelviriaMainController OnPlaceDraggedBuilding\nwait 1");
            save.golds = golds;
            save.SaveGold();
        }

        public T Find<T>() where T : UnityEngine.Component
        {
            return (T)Game.Find(typeof(T).Name);
        }

        public void Dispose()
        {
            Game.Shutdown();
            endedFolder = DataPath;
        }
    }
}
