using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One tile of the board. It reports hovering and clicks through its events, and knows what
/// stands on it; the look of each marking is left to the concrete cell.
/// </summary>
public abstract class Cell : MonoBehaviour, IGraphNode
{
	/// <summary>
	/// Position of the cell in the grid, in cells.
	/// </summary>
	public Vector2 OffsetCoord;
	/// <summary>
	/// Cost of moving onto this cell; a unit may move as far as its own cell's cost allows.
	/// </summary>
	public int MovementCost = 1;

	public bool IsTaken;
	public bool IsExit;
	public bool IsUpgrade;
	public bool IsExplosive;

	/// <summary>
	/// Prefab names of what lies on the cell, "None" when nothing does.
	/// </summary>
	public string Item = "None";
	public string Decoration = "None";
	public string Obstacle = "None";

	public bool Pulsating;

	public event EventHandler CellClicked;
	public event EventHandler CellHighlighted;
	public event EventHandler CellDehighlighted;

	protected virtual void OnMouseEnter()
	{
		if (CellHighlighted != null)
			CellHighlighted.Invoke(this, new EventArgs());
	}

	protected virtual void OnMouseExit()
	{
		if (CellDehighlighted != null)
			CellDehighlighted.Invoke(this, new EventArgs());
	}

	public void CallCellClicked()
	{
		if (CellClicked != null)
			CellClicked.Invoke(this, new EventArgs());
	}

	public abstract int GetDistance(Cell other);

	public int GetDistance(IGraphNode other)
	{
		return GetDistance(other as Cell);
	}

	public abstract List<Cell> GetNeighbours(List<Cell> cells);

	/// <summary>
	/// True when the other cell is one of this cell's neighbours.
	/// </summary>
	public bool CheckAdjacency(Cell other, List<Cell> cells)
	{
		return GetNeighbours(cells).Contains(other);
	}

	/// <summary>
	/// The cell of the list nearest to this one; the first of them on a tie, null for an empty list.
	/// </summary>
	public Cell GetNearest(List<Cell> cells)
	{
		Cell nearest = null;
		foreach (Cell cell in cells)
		{
			if (nearest == null || GetDistance(cell) < GetDistance(nearest))
				nearest = cell;
		}
		return nearest;
	}

	/// <summary>
	/// A new list of the up to eight cells of the board around this one, diagonals included.
	/// </summary>
	public List<Cell> GetSurroundingCells()
	{
		return CellGrid.Instance.Cells.FindAll(c =>
			Mathf.Abs(c.OffsetCoord.x - OffsetCoord.x) <= 1 && Mathf.Abs(c.OffsetCoord.y - OffsetCoord.y) <= 1 && !c.Equals(this));
	}

	public void CallPulse(float height, float speed, float start)
	{
		StartCoroutine(Pulse(height, speed, start));
	}

	/// <summary>
	/// Swells the alpha of the "Highlighter" overlay up and down around start for as long as
	/// Pulsating stays set.
	/// </summary>
	private IEnumerator Pulse(float height, float speed, float start)
	{
		SpriteRenderer sprite = transform.Find("Highlighter").GetComponent<SpriteRenderer>();
		float time = 0;
		while (Pulsating)
		{
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, Mathf.Sin(time * Mathf.PI * speed) * height + start);
			time += Time.deltaTime;
			yield return null;
		}
	}

	public abstract Vector3 GetCellDimensions();

	public abstract void MarkAsReachable();
	public abstract void MarkAsNotReachable();
	public abstract void MarkAsPath();
	public abstract void MarkAsAttackPath();
	public abstract void MarkAsAttackablePath();
	public abstract void MarkAsHighlighted();
	public abstract void UnMark();
}
