/*
 * Command-line entry point. It reads optional --scene and --platform pairs, starts the game there,
 * then feeds each line of standard input to Game.Run until input ends or the game ends, and always
 * returns 0.
 */
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        /// <summary>dotnet run --project host [-- --scene NAME] [--platform Android]; then one command a line.</summary>
        public static int Main(string[] args)
        {
            string scene = "boot";
            var platform = RuntimePlatform.WindowsPlayer;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--scene") scene = args[++i];
                else if (args[i] == "--platform") platform = Enum.Parse<RuntimePlatform>(args[++i], true);
            }
            Game.Start(scene, platform);
            string line;
            while (!Game.Ended && (line = Console.ReadLine()) != null)
            {
                if (!Game.Run(line)) break;
            }
            return 0;
        }
    }
}
