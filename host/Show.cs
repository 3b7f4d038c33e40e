// What the host prints for "show": what a player would see of the scene.
using System.Globalization;
using System.Linq;
using System.Text;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	static class Show
	{
		static string F(float f) { return f.ToString("0.0", CultureInfo.InvariantCulture); }

		public static string Screen()
		{
			var s = new StringBuilder();
			s.AppendLine("scene " + Engine.ActiveScene + ", time " + F(Time.time) + " s");
			var platform = Object.FindObjectOfType<PlatformCheck>();
			if (platform != null) s.AppendLine("platform " + platform.CurrentPlatform);
			var grid = CellGrid.Instance;
			if (grid != null && grid.Cells != null && grid.Hero != null) Board(s, grid);
			foreach (var canvas in Engine.Live().Where(g => g.name == "Canvas" && g.activeInHierarchy).ToList())
				foreach (Transform panel in canvas.transform)
					Panel(s, panel);
			var notice = GameObject.Find("BottomText");
			if (notice != null && notice.GetComponent<Text>().color.a > 0.05f) s.AppendLine("notice \"" + notice.GetComponent<Text>().text + "\"");
			if (Social.AchievementsUIOpen)
			{
				// The sign-in service's own achievements screen, seen and closed.
				s.AppendLine("achievements screen: " + string.Join(", ", Social.Progress.Select(p => p.Key + " " + p.Value.ToString("0", CultureInfo.InvariantCulture) + "%")));
				Social.AchievementsUIOpen = false;
			}
			return s.ToString();
		}

		// An open panel or a button on the canvas, with the texts it shows.
		static void Panel(StringBuilder s, Transform panel)
		{
			var upgrades = panel.GetComponent<UpgradeController>();
			if (upgrades != null)
			{
				if (upgrades.Active) s.AppendLine("panel Upgrades [" + string.Join(", ", upgrades.Buttons.Where(b => b).Select(b => Path(b.transform) + " \"" + b.GetComponentInChildren<Text>().text + "\"")) + "]");
				return;
			}
			if (!panel.gameObject.activeInHierarchy || panel.name == "Lives" || panel.name.EndsWith("Button") && panel.parent.name == "Canvas" && CellGrid.Instance != null) return;
			var image = panel.GetComponent<Image>();
			var texts = panel.GetComponentsInChildren<Text>().Where(t => t.enabled && t.color.a > 0.05f && t.text.Length > 0).Select(t => Tick(t) + "\"" + t.text.Trim().Replace("\n", " / ") + "\"").ToList();
			var buttons = panel.GetComponentsInChildren<Button>().Where(b => b.transform != panel && b.interactable)
				.Select(b => Path(b.transform).Substring(Path(panel).Length + 1) + (b.GetComponent<Toggle>() == null ? "" : b.GetComponent<Toggle>().IsOn ? ":on" : ":off")).ToList();
			bool isButton = panel.GetComponent<Button>() != null;
			if (!isButton && buttons.Count == 0 && texts.Count == 0 && (image == null || !image.enabled || image.color.a < 0.05f || panel.childCount > 0)) return;
			s.Append((isButton ? "button " : "panel ") + panel.name);
			if (panel.localScale != Vector3.one) s.Append(", scale " + F(panel.localScale.x));
			if (texts.Count > 0) s.Append(" " + string.Join(" ", texts));
			if (buttons.Count > 0) s.Append(" [" + string.Join(", ", buttons) + "]");
			s.AppendLine();
		}

		// An entry with a tick beside its text, as in the achievements list: [x] or [ ].
		static string Tick(Text text)
		{
			var tick = text.transform.parent == null ? null : text.transform.parent.Find("Image");
			var toggle = tick == null ? null : tick.GetComponent<Toggle>();
			return toggle == null ? "" : toggle.IsOn ? "[x]" : "[ ]";
		}

		static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

		/// <summary>The board, top row first: the hero H, enemies by colour and hit points
		/// (Y2, B1, ...), items m s b, obstacles ##, the exit EX, the upgrade tile UP, the
		/// barrel XX; then level, hearts, ability counts and whose turn it is.</summary>
		static void Board(StringBuilder s, CellGrid grid)
		{
			int width = (int)grid.Cells.Max(c => c.OffsetCoord.x) + 1, height = (int)grid.Cells.Max(c => c.OffsetCoord.y) + 1;
			s.Append("   ");
			for (int x = 0; x < width; x++) s.Append(x.ToString().PadLeft(3));
			s.AppendLine();
			for (int y = height - 1; y >= 0; y--)
			{
				s.Append(y.ToString().PadLeft(3));
				for (int x = 0; x < width; x++)
				{
					var cell = grid.Cells.Find(c => c.OffsetCoord == new Vector2(x, y));
					s.Append(Mark(grid, cell).PadLeft(3));
				}
				s.AppendLine();
			}
			var hearts = grid.Lives.GetComponentsInChildren<Heart>();
			var abilities = grid.Hero._abilities.Select(a => a.Name.ToLower() + a.Button.GetComponentInChildren<Text>().text);
			s.AppendLine("level " + DataManager.GetInt(DataManager.SaveData.level)
				+ ", hearts " + hearts.Count(h => h.GetComponent<Image>().sprite != null && h.GetComponent<Image>().sprite.name == "HeartFull") + "/" + hearts.Length
				+ ", " + string.Join(",", abilities)
				+ ", turn " + (grid.CurrentPlayerNumber == 0 ? "hero" : "enemies")
				+ ", hero " + grid.Hero.GetComponent<SpriteRenderer>().sprite.name);
			var view = Object.FindObjectOfType<CameraController>();
			if (view != null) s.AppendLine("camera " + view.CamMode + " at " + view.transform.localPosition);
		}

		/// <summary>An empty cell's marking: o where the hero can go, x in an enemy's or the
		/// hero's attack range, ! where an attack would hit, . when unmarked.</summary>
		static string Marking(Cell cell)
		{
			var highlighter = cell.transform.Find("Highlighter");
			if (highlighter == null || !highlighter.gameObject.activeSelf) return ".";
			var color = highlighter.GetComponent<SpriteRenderer>().color;
			if (color.g > 0.5f) return "o";
			return color.a > 0.5f ? "!" : "x";
		}

		static string Mark(CellGrid grid, Cell cell)
		{
			if (cell == null) return " ";
			var unit = grid.Units.Find(u => u.Cell == cell && u.HitPoints > 0);
			if (unit is MyHero) return "H";
			if (unit is Enemy e) return e.Type.ToString().Substring(0, 1) + e.HitPoints;
			if (cell.IsExit) return "EX";
			if (cell.IsUpgrade) return "UP";
			if (cell.IsExplosive) return "XX";
			if (cell.Obstacle != "None") return "##";
			var item = grid.Items.Find(i => i && i.Cell == cell);
			if (item != null) return item.Name.ToString().Substring(0, 1).ToLower();
			return Marking(cell);
		}
	}
}
