// The host's session: the build list, the frame loop and the typed commands. Tests drive
// the game through it as a player does through the console.
using System;
using System.Globalization;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public class Game
	{
		public static readonly string[] BuildList =
		{
			// A saved run that fails to load restarts at build index 1, the campaign's first level.
			"_StartMenu", "Main0", "Main1", "Main2", "Main3", "Main4", "Main5",
			"CharacterSelecter", "Tutorial", "Tutorial1", "Tutorial2", "Tutorial3",
			"Quick0", "Quick1", "Quick2", "Quick3", "Quick4", "Quick5",
		};

		public bool Ended { get; private set; }
		Cell hovered;

		/// <summary>Starts the game at build index 0 and runs its first frame.</summary>
		public void Start()
		{
			Engine.Reset();
			Engine.BuildList = BuildList;
			Engine.SceneBuilder = Scenes.Build;
			Scenes.Resources();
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

		/// <summary>The player leaves: the game loses focus, then quits.</summary>
		void Quit()
		{
			Engine.SendAll("OnApplicationFocus", false);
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
					case "click": return Click(int.Parse(words[1]), int.Parse(words[2]));
					case "press": return Press(line.Trim().Substring(6).Trim());
					case "key":
						UnityEngine.Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
						Wait(0);
						return "";
					case "swipe": return Swipe(words[1]);
					case "slide": return Slide(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
					case "focus":
						Engine.SendAll("OnApplicationFocus", words[1] == "on");
						Wait(0);
						return "";
				}
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { }
			return "unknown command: " + line + "\n";
		}

		/// <summary>The pointer leaves the cell it was over, enters this one and is released
		/// over the board, as a mouse click on a cell does.</summary>
		string Click(int x, int y)
		{
			var grid = CellGrid.Instance;
			var cell = grid == null || grid.Cells == null ? null : grid.Cells.Find(c => c.OffsetCoord == new Vector2(x, y));
			if (cell == null) return "no cell at " + x + " " + y + "\n";
			if (hovered && hovered != cell) Engine.Send(hovered.gameObject, "OnMouseExit");
			if (hovered != cell) Engine.Send(cell.gameObject, "OnMouseEnter");
			hovered = cell;
			UnityEngine.Input.PressMouse(0, false);
			UnityEngine.Input.PressMouse(0, true);
			Engine.Send(grid.gameObject, "OnMouseUp");
			Wait(0);
			return "";
		}

		/// <summary>The object at a path from one of the scene's roots, hidden ones too.</summary>
		static Transform Find(string path)
		{
			var root = Engine.Live().FirstOrDefault(g => g.transform.parent == null && (path + "/").StartsWith(g.name + "/"));
			if (root == null) return null;
			return path == root.name ? root.transform : root.transform.Find(path.Substring(root.name.Length + 1));
		}

		/// <summary>A click on a UI button, found by its path under the scene's roots.</summary>
		string Press(string path)
		{
			var button = Find(path)?.GetComponent<Button>();
			if (button == null) return "no button " + path + "\n";
			if (!button.isActiveAndEnabled || !button.interactable) return "button " + path + " cannot be pressed now\n";
			// The pointer leaves the board for the button.
			if (hovered) Engine.Send(hovered.gameObject, "OnMouseExit");
			hovered = null;
			button.OnPointerClick(new UnityEngine.EventSystems.PointerEventData());
			Wait(0);
			return "";
		}

		/// <summary>Drags a UI slider to a value.</summary>
		string Slide(string path, float value)
		{
			var slider = Find(path)?.GetComponent<Slider>();
			if (slider == null || !slider.isActiveAndEnabled || !slider.interactable) return "no slider " + path + " to drag now\n";
			slider.value = value;
			Wait(0);
			return "";
		}

		/// <summary>A finger swipes towards that side of the board. The board lies turned on
		/// the screen, so its up runs up and to the right there, its right down and to the right.</summary>
		string Swipe(string direction)
		{
			var d = direction == "up" ? new Vector2(1, 1) : direction == "down" ? new Vector2(-1, -1) : direction == "left" ? new Vector2(-1, 1) : direction == "right" ? new Vector2(1, -1) : Vector2.zero;
			if (d == Vector2.zero) return "unknown command: swipe " + direction + "\n";
			var start = new Vector2(Screen.width / 2, Screen.height / 2);
			UnityEngine.Input.AddTouch(new Touch { phase = TouchPhase.Began, position = start });
			Wait(0);
			UnityEngine.Input.AddTouch(new Touch { phase = TouchPhase.Ended, position = start + d * (Screen.height / 8) });
			Wait(0);
			return "";
		}
	}
}
