using System;
using System.IO;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The start of the program: what the Unity player does around the game's scripts. It loads the
	/// boot scene, carries the game's requests to the server stand-in, runs the frames on the game
	/// clock and reads a player's typed commands from standard input.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Options: --dev opens the developer start screen (NetworkManager.ForceDevServer), as a
		/// developer's scene has it; --data DIR keeps the device's data (PlayerPrefs) in DIR.
		/// </summary>
		public static int Main(string[] args)
		{
			bool dev = false;
			string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "farm-game");
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--dev")
				{
					dev = true;
				}
				else if (args[i] == "--data" && i + 1 < args.Length)
				{
					data = args[++i];
				}
				else
				{
					Console.Error.WriteLine("usage: Host [--dev] [--data DIR]");
					return 2;
				}
			}

			Engine.PersistentDataPath = data;
			long start = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			string gameData = Path.Combine(AppContext.BaseDirectory, "gamedata.json");
			var server = new GameServer.Server(gameData, () => start + (long)Time.realtimeSinceStartup);
			// Both the live and the development address of the game lead to the server stand-in.
			foreach (bool devServer in new[] { false, true })
			{
				NetworkManager.IsDevServer = devServer;
				Engine.RegisterTransport(NetworkManager.BaseGameUrl, (url, form) => server.Handle(form));
			}
			NetworkManager.IsDevServer = false;
			// The pictures of the game's CDN are art: each one is blank.
			Engine.RegisterTransport(NetworkManager.BaseCdnUrl, (url, form) => new byte[0]);
			Scenes.Register(gameData);
			Scenes.LoadBoot(dev);

			var commands = new Commands(Console.Out);
			commands.Start();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (!commands.Run(line.Trim()))
				{
					break;
				}
			}
			return 0;
		}
	}
}
