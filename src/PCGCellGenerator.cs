using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lays out the board of a level: the grid of cells, and for a fresh level the hero, the enemies,
/// items, obstacles, decorations, the exit, the upgrade tile and the barrel, each placed the way
/// LoadManager rebuilds them from a save. The first generator of a run outlives scene loads; a
/// later scene's own generator gives way to it.
/// </summary>
public class PCGCellGenerator : MonoBehaviour
{
	public GameObject CellPrefab;
	[Tooltip("The six heroes, in the order of SelectedCharacter; each is named \"Lumberman\".")]
	public List<GameObject> Heroes;
	public List<GameObject> Enemies;
	public int EnemyAmount;
	[Tooltip("Items spawn by their SpawnRate and SpawnAmount, obstacles and decorations by their SpawnAmount.")]
	public List<GameObject> Items;
	public List<GameObject> Obstacles;
	public List<GameObject> Decorations;
	public GameObject Exit;
	public GameObject UpgradeTile;
	public GameObject Barrel;

	private static PCGCellGenerator _instance;

	public static PCGCellGenerator Instance
	{
		get { return _instance; }
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else if (_instance != this)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// GridWidth by GridHeight cells under the CellGrid, widthCell and heightCell apart.
	/// </summary>
	public List<Cell> GenerateGrid()
	{
		var grid = CellGrid.Instance;
		var cells = new List<Cell>();
		for (int x = 0; x < grid.GridWidth; x++)
		{
			for (int y = 0; y < grid.GridHeight; y++)
			{
				GameObject square = Instantiate(CellPrefab, grid.transform);
				square.name = CellPrefab.name;
				square.transform.localPosition = new Vector3(x * grid.widthCell, y * grid.heightCell);
				Cell cell = square.GetComponent<Cell>();
				cell.OffsetCoord = new Vector2(x, y);
				cells.Add(cell);
			}
		}
		return cells;
	}

	/// <summary>
	/// What a hand-laid board holds joins the grid on the cells it stands on: its units, its exit
	/// (the tile that highlights the exit) and its explosive barrel.
	/// </summary>
	public void CheckPreSpawnedUnits()
	{
		foreach (Unit unit in FindObjectsOfType<Unit>())
		{
			unit.Cell = CellUnder(unit.transform);
			if (unit.Cell == null || CellGrid.Instance.Units.Contains(unit))
				continue;
			unit.Cell.IsTaken = true;
			unit.Initialize();
			CellGrid.Instance.Units.Add(unit);
		}
		highlightExit exit = FindObjectOfType<highlightExit>();
		if (exit != null && CellUnder(exit.transform) != null)
		{
			Cell exitCell = CellUnder(exit.transform);
			exitCell.IsExit = true;
			exitCell.IsTaken = true;
			exit.transform.SetParent(exitCell.transform);
		}
		ExplosiveBarrel barrel = FindObjectOfType<ExplosiveBarrel>();
		if (barrel != null && CellUnder(barrel.transform) != null)
		{
			barrel.Cell = CellUnder(barrel.transform);
			barrel.Cell.IsExplosive = true;
			barrel.Cell.IsTaken = true;
			CellGrid.Instance.Explosives = barrel;
		}
	}

	private static Cell CellUnder(Transform placed)
	{
		return CellGrid.Instance.Cells.Find(c => DataManager.InsideCell(placed, c.transform));
	}

	/// <summary>
	/// A fresh level: the hero on the bottom row, the exit on the top row, the rest on free cells.
	/// </summary>
	public void GenerateLevel()
	{
		List<Cell> cells = CellGrid.Instance.Cells;
		int top = cells.Max(c => (int)c.OffsetCoord.y);

		Cell heroCell = RandomCell(cells.FindAll(c => c.OffsetCoord.y == 0));
		int character = Mathf.Clamp(PlayerPrefs.GetInt("SelectedCharacter"), 1, Heroes.Count);
		AddUnit(Heroes[character - 1], heroCell, 0);

		Cell exitCell = RandomCell(cells.FindAll(c => c.OffsetCoord.y == top && !c.IsTaken));
		exitCell.IsExit = true;
		Place(Exit, exitCell);

		Cell upgradeCell = RandomCell(FreeCells());
		upgradeCell.IsUpgrade = true;
		Place(UpgradeTile, upgradeCell);

		// Enemies never start next to the hero, so the hero gets the first move.
		for (int i = 0; i < EnemyAmount; i++)
		{
			Cell enemyCell = RandomCell(FreeCells().FindAll(c => c.GetDistance(heroCell) > 2));
			if (enemyCell != null)
				AddUnit(Enemies[Random.Range(0, Enemies.Count)], enemyCell, 1).Index = i;
		}

		Cell barrelCell = RandomCell(FreeCells());
		barrelCell.IsExplosive = true;
		barrelCell.IsTaken = true;
		GameObject barrel = Instantiate(Barrel);
		barrel.name = Barrel.name;
		barrel.transform.position = barrelCell.transform.position;
		barrel.GetComponent<ExplosiveBarrel>().Cell = barrelCell;
		CellGrid.Instance.Explosives = barrel.GetComponent<ExplosiveBarrel>();

		foreach (GameObject obstacle in Obstacles)
		{
			for (int i = 0; i < obstacle.GetComponent<Obstacle>().SpawnAmount; i++)
			{
				Cell cell = RandomCell(FreeCells().FindAll(c => c.Item.Equals("None")));
				if (cell == null)
					break;
				cell.Obstacle = obstacle.name;
				Place(obstacle, cell);
			}
		}

		foreach (GameObject item in Items)
		{
			Item spawn = item.GetComponent<Item>();
			for (int i = 0; i < spawn.SpawnAmount; i++)
			{
				Cell cell = RandomCell(FreeCells().FindAll(c => c.Item.Equals("None")));
				if (cell == null || Random.value >= spawn.SpawnRate)
					continue;
				GameObject placed = Instantiate(item, LoadManager.Instance.ItemParent);
				placed.name = item.name;
				placed.transform.position = cell.transform.position;
				cell.Item = item.name;
				placed.GetComponent<Item>().Cell = cell;
				CellGrid.Instance.Items.Add(placed.GetComponent<Item>());
			}
		}
		DataManager.Instance.InitializeItems(CellGrid.Instance.Units.Find(u => u.PlayerNumber.Equals(0)) as MyHero);

		foreach (GameObject decoration in Decorations)
		{
			for (int i = 0; i < decoration.GetComponent<Decoration>().SpawnAmount; i++)
			{
				Cell cell = RandomCell(cells.FindAll(c => c.Decoration.Equals("None") && c.Obstacle.Equals("None")));
				if (cell == null)
					break;
				cell.Decoration = decoration.name;
				Place(decoration, cell);
			}
		}
	}

	private List<Cell> FreeCells()
	{
		return CellGrid.Instance.Cells.FindAll(c => !c.IsTaken);
	}

	private static Cell RandomCell(List<Cell> cells)
	{
		return cells.Count == 0 ? null : cells[Random.Range(0, cells.Count)];
	}

	// A tile object on the cell, taking the cell.
	private static void Place(GameObject prefab, Cell cell)
	{
		GameObject placed = Instantiate(prefab, cell.transform);
		placed.name = prefab.name;
		placed.transform.localPosition = Vector3.zero;
		if (!prefab.GetComponent<Decoration>())
			cell.IsTaken = true;
	}

	private static Unit AddUnit(GameObject prefab, Cell cell, int playerNumber)
	{
		GameObject placed = Instantiate(prefab);
		placed.name = prefab.name;
		placed.transform.position = cell.transform.position;
		placed.transform.SetParent(DataManager.Instance.UnitParent);
		Unit unit = placed.GetComponent<Unit>();
		unit.PlayerNumber = playerNumber;
		unit.Cell = cell;
		cell.IsTaken = true;
		unit.Initialize();
		CellGrid.Instance.Units.Add(unit);
		return unit;
	}
}
