// The start: does the engine's part for the game's scripts (see README.md). Reads commands on standard input.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static class Program
	{
		/// <summary>
		/// Options: --data DIR (the game's data folder, Unity's Assets; default the src/ folder found
		/// from the current or the program's folder; env HOST_DATA_PATH), --save DIR (saves, options and
		/// preferences; default under the user's home; env HOST_PERSISTENT_PATH).
		/// </summary>
		public static int Main(string[] args)
		{
			string dataPath = Option(args, "--data", "HOST_DATA_PATH") ?? Startup.FindDataPath();
			string savePath = Option(args, "--save", "HOST_PERSISTENT_PATH")
				?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-host");
			if (dataPath == null)
			{
				Console.Error.WriteLine("The game's data folder (src/) was not found; give it with --data DIR.");
				return 1;
			}

			GameServer server = Startup.Start(dataPath, savePath);
			var commands = new Commands(Console.Out);
			try
			{
				string line;
				while (!commands.Done && (line = Console.In.ReadLine()) != null)
				{
					commands.Run(line);
				}
			}
			finally
			{
				server.Stop();
			}
			return 0;
		}

		private static string Option(string[] args, string name, string variable)
		{
			int at = Array.IndexOf(args, name);
			if (at >= 0 && at + 1 < args.Length)
			{
				return Path.GetFullPath(args[at + 1]);
			}
			string value = Environment.GetEnvironmentVariable(variable);
			return string.IsNullOrEmpty(value) ? null : Path.GetFullPath(value);
		}
	}

	/// <summary>
	/// What the engine does before the first frame: the data folders, the server stand-in, the
	/// content, the scenes, and the title scene loaded.
	/// </summary>
	public static class Startup
	{
		/// <summary>
		/// The server stand-in the scenes point the game's server addresses at.
		/// </summary>
		public static GameServer Server { get; private set; }

		/// <summary>
		/// Starts the game with the given data and save folders and returns the running server
		/// stand-in (stop it at the end).
		/// </summary>
		public static GameServer Start(string dataPath, string persistentDataPath)
		{
			Application.dataPath = dataPath;
			Application.persistentDataPath = persistentDataPath;
			// Project setting: one physics step a frame, so GameTaskManager's frame budget restarts every frame.
			Time.fixedDeltaTime = 1f / 60f;

			Server = new GameServer();
			string localization = Path.Combine(dataPath, "StreamingAssets", "Localization");
			if (Directory.Exists(localization))
			{
				Server.LoadTranslations(localization);
			}
			Server.News.Add(new NewsItem { id = 1, newsId = "WELCOME", news = "Headquarters: the fleet is ready for new commanders.", posted = "2024-01-01" });
			Server.Start();

			Content.Build();
			SceneManager.RegisterScene(MetaManager.TITLE_SCENE, TitleScene.Build);
			SceneManager.RegisterScene(MetaManager.GAME_SCENE, GameScene.Build);
			SceneManager.RegisterScene(MetaManager.CREDITS_SCENE, CreditsScene.Build);
			SceneManager.LoadScene(MetaManager.TITLE_SCENE);
			return Server;
		}

		/// <summary>
		/// The src/ folder (it plays Unity's Assets folder): searched upwards from the current folder,
		/// then from the program's folder, then from where this file was built; null if not found.
		/// </summary>
		public static string FindDataPath([CallerFilePath] string sourceFile = "")
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, Path.GetDirectoryName(sourceFile) })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					string candidate = Path.Combine(dir.FullName, "src");
					if (File.Exists(Path.Combine(candidate, "Game.csproj")))
					{
						return candidate;
					}
				}
			}
			return null;
		}
	}
}
