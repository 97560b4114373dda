// Stand-in for Unity's UnityEngine.Application: the data folders (set by the host), the player's flags, Quit and OpenURL.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "standin-persistent");

        /// <summary>The game's data folder (Unity's Assets folder); settable: host API.</summary>
        public static string dataPath { get; set; } = Directory.GetCurrentDirectory();

        /// <summary>The folder for saved files; settable: host API. It exists once read.</summary>
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
            set { s_persistentDataPath = value; }
        }

        public static bool isEditor => false;

        public static bool isPlaying => true;

        /// <summary>Opens nothing: prints the address on standard output.</summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }

        /// <summary>Asks the host to end its frame loop (EngineLoop.QuitRequested).</summary>
        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }
    }
}
