// The start: does the engine's part for the game. It registers the build list, the scene builders
// and the prefabs, loads the first scene (the intro screen), then runs the typed commands read from
// standard input or from the file given as the first argument. See README.md for the commands.
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            GameStart.Begin(GameStart.DefaultDataPath());
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (!GameStart.Execute(line))
                    break;
            }
            return 0;
        }
    }
}
