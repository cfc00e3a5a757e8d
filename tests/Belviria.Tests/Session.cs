// Test helper: a fresh start of the game in its own save folder, driven by the host's typed commands.
using System;
using System.IO;
using BelviriaHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Belviria.Tests
{
    public sealed class Session : IDisposable
    {
        public readonly string DataPath;

        public Session(string dataPath = null)
        {
            DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "belviria-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Environment.SetEnvironmentVariable("BELVIRIA_DATA_PATH", DataPath);
            Environment.SetEnvironmentVariable("BELVIRIA_SEED", "1");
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

        public void Dispose()
        {
            Game.Shutdown();
        }
    }
}
