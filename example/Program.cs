// The start: boots the game (--development for a development build) and runs the command script read from standard input.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool development = args.Contains("--development");
            // Each run starts as a fresh install: the save files go to a new temporary folder.
            var data = Path.Combine(Path.GetTempPath(), "example-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            EngineHost.PersistentDataPath = data;
            SceneBuilder.Boot(development);
            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                try
                {
                    Commands.Execute(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error in `" + line.Trim() + "`: " + e);
                }
            }
            if (EngineHost.QuitRequested) Console.WriteLine("application quit");
            Directory.Delete(data, true);
            return 0;
        }
    }
}
