// Starts the game through the host as a fresh run of the program would: an empty PlayerPrefs
// store and the game's static fields as they are at start-up; and lays out a board for a test.
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	// The game's static fields as they are when the program starts.
	static readonly System.Collections.Generic.Dictionary<FieldInfo, object> Statics = typeof(CellGridState).Assembly.GetTypes()
		.Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic); })
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.ToDictionary(f => f, f => f.GetValue(null));

	/// <summary>A run of the program; with a PlayerPrefs file, a run that keeps what the last one saved.</summary>
	public static Host.Game NewGame(string prefs = null, RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		PlayerPrefs.File = prefs;
		if (prefs == null) PlayerPrefs.DeleteAll();
		Social.Reset();
		Store.AnswersPaid = false;
		Engine.Platform = platform;
		foreach (var field in Statics) field.Key.SetValue(null, field.Value);
		var game = new Host.Game();
		game.Start();
		return game;
	}

	/// <summary>A new campaign started from the start menu, the tutorial skipped, on its first level.</summary>
	public static Host.Game Campaign(string prefs = null, RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		var game = NewGame(prefs, platform);
		game.Execute("wait 2");
		game.Execute("press Canvas/StartButton");
		game.Execute("press Canvas/StartTutorialMain/Skip");
		game.Execute("wait 4");
		return game;
	}

	public static CellGrid Grid { get { return CellGrid.Instance; } }
	public static Cell At(int x, int y) { return Grid.Cells.Find(c => c.OffsetCoord == new Vector2(x, y)); }

	/// <summary>Clears the board of everything but the hero, the exit, now at 5,7, and the
	/// upgrade tile, now at 5,0; then puts the hero and the given enemies (by prefab name) on
	/// these cells.</summary>
	public static void Board((int x, int y) hero, params (string name, int x, int y)[] enemies)
	{
		Tile(c => c.IsExit, "LevelExit", At(5, 7), (c, on) => c.IsExit = on);
		Tile(c => c.IsUpgrade, "UpgradeTile", At(5, 0), (c, on) => c.IsUpgrade = on);
		UpgradeController.Instance.cell = At(5, 0);
		foreach (var unit in Grid.Units.Where(u => u is Enemy).ToList()) { Grid.Units.Remove(unit); Object.Destroy(unit.gameObject); }
		foreach (var item in Grid.Items.ToList()) { Grid.Items.Remove(item); Object.Destroy(item.gameObject); }
		foreach (var cell in Grid.Cells)
		{
			cell.IsTaken = cell.IsExit || cell.IsUpgrade;
			cell.Obstacle = "None";
			cell.Item = "None";
			cell.IsExplosive = false;
		}
		if (Grid.Explosives != null) { Object.Destroy(Grid.Explosives.gameObject); Grid.Explosives = null; }
		Put(Grid.Hero, hero.x, hero.y);
		var prefabs = (System.Collections.Generic.List<GameObject>)typeof(LoadManager).GetField("_unitPrefabs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(LoadManager.Instance);
		foreach (var (name, x, y) in enemies)
		{
			var go = Object.Instantiate(prefabs.Find(p => p.name == name));
			go.name = name;
			go.transform.SetParent(DataManager.Instance.UnitParent);
			var enemy = go.GetComponent<Enemy>();
			enemy.PlayerNumber = 1;
			Put(enemy, x, y);
			enemy.Initialize();
			Grid.Units.Add(enemy);
			enemy.UnitClicked += (s, e) => Grid.CellGridState.OnUnitClicked(enemy);
		}
		Grid.CellGridState = new CellGridStateUnitSelected(Grid, Grid.Hero, false);
	}

	/// <summary>Plays this many levels through: each time the hero steps onto the exit.</summary>
	public static void ReachExits(Host.Game game, int levels)
	{
		for (int i = 0; i < levels; i++)
		{
			Board((5, 6));
			game.Execute("click 5 7");
			game.Execute("wait 6");
		}
	}

	/// <summary>Pauses and goes back to the start menu, which saves the run.</summary>
	public static void BackToMenu(Host.Game game)
	{
		game.Execute("press Canvas/PauseButton");
		game.Execute("wait 3");
		game.Execute("press Canvas/PauseMenu/Buttons/Menu");
		game.Execute("wait 3");
	}

	/// <summary>A campaign where the hero, on its last heart, steps into a red enemy's line of
	/// fire and is shot dead on the enemies' turn.</summary>
	public static Host.Game ShotDead(int freeRevives = 0, int revives = 0)
	{
		var game = Campaign();
		Board((3, 2), ("RedSoldier", 3, 6));
		PlayerPrefs.SetInt("FreeRevives", freeRevives);
		PlayerPrefs.SetInt("Revives", revives);
		Grid.Hero.HitPoints = 1;
		game.Execute("click 3 3");
		game.Execute("wait 4");
		return game;
	}

	/// <summary>An item (Medkit, Shoes or Bullet) on a cell, as the generator places one.</summary>
	public static Item Item(string name, int x, int y)
	{
		var prefabs = (System.Collections.Generic.List<GameObject>)typeof(LoadManager).GetField("_items", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(LoadManager.Instance);
		var go = Object.Instantiate(prefabs.Find(p => p.name == name), LoadManager.Instance.ItemParent);
		go.name = name;
		go.transform.position = At(x, y).transform.position;
		var item = go.GetComponent<Item>();
		item.Cell = At(x, y);
		item.Cell.Item = name;
		Grid.Items.Add(item);
		DataManager.Instance.InitializeItems(Grid.Hero);
		return item;
	}

	/// <summary>The explosive barrel on a cell, as the generator places it.</summary>
	public static ExplosiveBarrel Barrel(int x, int y)
	{
		var barrel = Object.Instantiate(LoadManager.Instance.BarrelPrefab).GetComponent<ExplosiveBarrel>();
		barrel.transform.position = At(x, y).transform.position;
		barrel.Cell = At(x, y);
		barrel.Cell.IsExplosive = barrel.Cell.IsTaken = true;
		return Grid.Explosives = barrel;
	}

	// Moves the exit or the upgrade tile; the other one on the same cell stays.
	static void Tile(System.Predicate<Cell> which, string name, Cell to, System.Action<Cell, bool> mark)
	{
		var from = Grid.Cells.Find(which);
		mark(from, false);
		from.transform.Find(name).SetParent(to.transform, false);
		mark(to, true);
	}

	static void Put(Unit unit, int x, int y)
	{
		unit.Cell = unit.CellPre = At(x, y);
		unit.Cell.IsTaken = true;
		unit.transform.position = unit.Cell.transform.position;
	}

	/// <summary>The path of an object from its scene root, as press takes it.</summary>
	public static string Path(Component c)
	{
		var path = c.name;
		for (var t = c.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	public static void NoErrors() { Assert.Empty(Engine.Errors); }
}
