// The start: registers the scene builders, loads the main menu and runs frames while reading the player's commands.
using System;
using System.IO;
using UnityStandIn;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] _args)
        {
            // A built game runs beside its data: Data/ and Saves/ resolve against the game's folder.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            SceneBuilders.RegisterAll();
            CommandRunner runner = new CommandRunner(Console.WriteLine);
            runner.Boot();
            TextReader input = _args.Length > 0 ? new StreamReader(_args[0]) : Console.In;
            string line;
            while (!runner.Finished && (line = input.ReadLine()) != null)
            {
                runner.Execute(line);
            }
            return 0;
        }
    }
}
