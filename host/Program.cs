// The start of the game outside Unity: loads "_StartMenu" and reads typed commands (README).
using System;
using StandIn;
using UnityEngine;

namespace Host
{
	static class Program
	{
		static void Main()
		{
			PlayerPrefs.File = Environment.GetEnvironmentVariable("GAME_PREFS") ?? "playerprefs.txt";
			if (Environment.GetEnvironmentVariable("GAME_LOG") != null) Engine.Log = Console.Error;
			if (Environment.GetEnvironmentVariable("GAME_PLATFORM") != null)
				Engine.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), Environment.GetEnvironmentVariable("GAME_PLATFORM"), true);
			var game = new Game();
			game.Start();
			Console.WriteLine("Type show, wait <seconds> or quit.");
			string line;
			while (!game.Ended && (line = Console.ReadLine()) != null)
				Console.Write(game.Execute(line));
			if (!game.Ended) game.Execute("quit");
		}
	}
}
