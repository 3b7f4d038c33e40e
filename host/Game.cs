// The host's session: the build list, the frame loop and the typed commands. Tests drive
// the game through it as a player does through the console.
using System;
using System.Globalization;
using System.Text;
using StandIn;
using UnityEngine;

namespace Host
{
	public class Game
	{
		public static readonly string[] BuildList =
		{
			"_StartMenu", "CharacterSelecter", "Tutorial", "Tutorial1", "Tutorial2", "Tutorial3",
			"Main0", "Main1", "Main2", "Main3", "Main4", "Main5",
			"Quick0", "Quick1", "Quick2", "Quick3", "Quick4", "Quick5",
		};

		public bool Ended { get; private set; }

		/// <summary>Starts the game at build index 0 and runs its first frame.</summary>
		public void Start()
		{
			Engine.Reset();
			Engine.BuildList = BuildList;
			Engine.SceneBuilder = Scenes.Build;
			Engine.LoadNow(BuildList[0]);
			Engine.Frame();
		}

		/// <summary>Runs frames for this many seconds of game time.</summary>
		public void Wait(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / Engine.FrameTime - 1e-3));
			for (int i = 0; i < frames && !Ended; i++)
			{
				Engine.Frame();
				if (Engine.QuitRequested) Quit();
			}
		}

		void Quit()
		{
			Engine.SendAll("OnApplicationQuit");
			PlayerPrefs.Save();
			Ended = true;
		}

		/// <summary>Carries out one typed command and returns what it prints.</summary>
		public string Execute(string line)
		{
			var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return "";
			try
			{
				switch (words[0])
				{
					case "show": return Show.Screen();
					case "wait":
						Wait(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1f);
						return "";
					case "quit":
						Quit();
						return "bye\n";
				}
			}
			catch (FormatException) { }
			return "unknown command: " + line + "\n";
		}
	}
}
