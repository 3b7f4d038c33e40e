/*
 * Places a pickup on the grid: Start records its rigidbody constraints and position and sets its
 * spawn rate by game mode, then InitializeItem ties it to the cell that contains it and to the
 * matching hero ability.
 */
using System.Collections.Generic;
using UnityEngine;

public class Item : MonoBehaviour
{
	public enum Items {Medkit, Shoes, Bullet};
	public Vector2 prePos;
	public Vector2 postPos;
	[Range(0.0f, 1.0f)] public float SpawnRate = 0.0f;
	[Range(0, 10)] public int SpawnAmount = 0;
	public Items Name;
	public MyHero.Ability ItemType;
	public RigidbodyConstraints DefaultConstraints;

	public Cell Cell { get; set; }

	public void Start()
	{
		DefaultConstraints = GetComponent<Rigidbody>().constraints;
		prePos = transform.position;
		postPos = transform.position;

		// Main gives 0.25 and Quick 0.5; any other mode keeps the inspector value.
		if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Main))
			SpawnRate = 0.25f;
		if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Quick))
			SpawnRate = 0.5f;
	}

	public void InitializeItem(List<Cell> cells)
	{
		Cell = cells.Find(c => InsideCell(transform, c.transform));

		prePos = transform.position;
		postPos = transform.position;

		Cell.Item = gameObject.name;
		
		switch (Name)
		{
			case Items.Bullet:
				ItemType = CellGrid.Instance.Hero.range;
				break;
			case Items.Medkit:
				ItemType = CellGrid.Instance.Hero.heal;
				break;
			case Items.Shoes:
				ItemType = CellGrid.Instance.Hero.jump;
				break;
		}
	}

	public bool InsideCell(Transform trans, Transform cell)
	{
		// The bounds are strict: with widthCell 2 and a cell at x 4, the item's x must lie between
		// 3 and 5 exclusive, so a point exactly on an edge matches no cell.
		return (trans.position.x < cell.position.x + CellGrid.Instance.widthCell / 2 && trans.position.x > cell.position.x - CellGrid.Instance.widthCell / 2
			&& trans.position.y < cell.position.y + CellGrid.Instance.heightCell / 2 && trans.position.y > cell.position.y - CellGrid.Instance.heightCell / 2);
	}
}
