// The start: builds the "Title" scene and reads typed commands (README, "Start").
using System;

namespace BelviriaHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Game.Boot();
            string line;
            while (!Game.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string output = Game.Execute(line);
                if (!string.IsNullOrEmpty(output))
                    Console.WriteLine(output);
            }
            Game.Shutdown();
            return 0;
        }
    }
}
