using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A piece on the board: the hero (player 0) or an enemy (player 1). It moves from cell to cell,
/// attacks, takes damage and leaves the board when its hit points run out.
/// </summary>
public abstract class Unit : MonoBehaviour
{
	/// <summary>
	/// The side of its cell that a unit came in from.
	/// </summary>
	public enum Direction
	{
		up,
		down,
		left,
		right
	}

	public Direction CameFrom;
	public int Index;
	public int HitPoints;
	public int PlayerNumber;
	public bool Finished;
	public int AttackRange;
	public int AttackFactor;

	[HideInInspector]
	public bool isMoving;
	[HideInInspector]
	public bool isAttacking;

	/// <summary>
	/// Units this one is attacking right now.
	/// </summary>
	public List<Unit> Targets = new List<Unit>();

	public Cell Cell { get; set; }
	public Cell CellPre { get; set; }
	public UnitAnimator Animator { get; private set; }
	public AudioSource Audio { get; private set; }

	public event EventHandler UnitClicked;

	private UnitState _unitState;
	private static readonly IPathfinding _pathfinder = new AStarPathfinding();

	public virtual void Initialize()
	{
		Animator = GetComponent<UnitAnimator>();
		Audio = GetComponent<AudioSource>();
	}

	public void CallUnitClicked()
	{
		if (UnitClicked != null)
			UnitClicked.Invoke(this, new EventArgs());
	}

	public void SetState(UnitState state)
	{
		if (_unitState != null)
			_unitState.MakeTransition(state);
		else
			state.Apply();
		_unitState = state;
	}

	/// <summary>
	/// Shows the child of Base/Model/States with this name and hides its siblings; a name that no
	/// child has changes nothing.
	/// </summary>
	public void SetModelState(string state)
	{
		Transform states = transform.Find("Base/Model/States");
		if (states == null || states.Find(state) == null)
			return;
		foreach (Transform child in states)
			child.gameObject.SetActive(child.name.Equals(state));
	}

	#region Turns
	public virtual void OnTurnStart()
	{
		Targets.Clear();
	}

	public virtual void OnTurnEnd()
	{
		Finished = true;
	}

	public virtual void OnTurnRestart()
	{
		Finished = false;
	}

	/// <summary>
	/// Selection hooks; the grid states draw the marks, so a plain unit shows nothing itself.
	/// </summary>
	public virtual void OnUnitSelected() { }
	public virtual void OnUnitDeselected() { }
	#endregion

	#region Reach
	public bool IsCellMovableTo(Cell cell)
	{
		return !cell.IsTaken;
	}

	/// <summary>
	/// Cells that can be reached along free cells for no more than the cost of the unit's own cell.
	/// </summary>
	public virtual List<Cell> GetMoveDestination(List<Cell> cells)
	{
		var edges = GetGraphEdges(cells);
		return cells.FindAll(c => !c.Equals(Cell) && FindPath(edges, c) is var path && path.Count > 0 && path.Sum(p => p.MovementCost) <= Cell.MovementCost);
	}

	/// <summary>
	/// Cells in a straight row or column from the unit, up to AttackRange away.
	/// </summary>
	public virtual List<Cell> FindAttackPath(List<Cell> cells)
	{
		return cells.FindAll(c => !c.Equals(Cell) &&
			(c.OffsetCoord.x == Cell.OffsetCoord.x && Mathf.Abs(c.OffsetCoord.y - Cell.OffsetCoord.y) <= AttackRange ||
			c.OffsetCoord.y == Cell.OffsetCoord.y && Mathf.Abs(c.OffsetCoord.x - Cell.OffsetCoord.x) <= AttackRange));
	}

	public virtual bool IsUnitAttackable(Unit other, List<Cell> cells)
	{
		return cells.Contains(other.Cell);
	}

	/// <summary>
	/// A new list of the cells that no obstacle hides from the unit: along each line from the unit,
	/// the nearest taken cell is still in reach and the cells behind it are not. Cells in ignore
	/// never block.
	/// </summary>
	public virtual List<Cell> RemoveObstaclesFrom(List<Cell> list, List<Cell> ignore)
	{
		var blockers = list.FindAll(c => !IsCellMovableTo(c) && !c.OffsetCoord.Equals(Cell.OffsetCoord) && !ignore.Contains(c));
		return list.FindAll(c => !blockers.Exists(b => IsBehind(c, b)));
	}

	// True when cell lies on the same line from the unit as blocker, farther away.
	private bool IsBehind(Cell cell, Cell blocker)
	{
		Vector2 c = cell.OffsetCoord - Cell.OffsetCoord;
		Vector2 b = blocker.OffsetCoord - Cell.OffsetCoord;
		return c.x * b.y == c.y * b.x && Mathf.Sign(c.x) == Mathf.Sign(b.x) && Mathf.Sign(c.y) == Mathf.Sign(b.y) && c.magnitude > b.magnitude;
	}

	/// <summary>
	/// Edges between neighbouring cells that the unit may pass, weighted by the cost of the cell
	/// entered. The unit's own cell is always a start; cells in unavailable are left out.
	/// </summary>
	public Dictionary<Cell, Dictionary<Cell, int>> GetGraphEdges(List<Cell> cells, List<Cell> unavailable = null)
	{
		Func<Cell, bool> passable = c => c.Equals(Cell) || IsCellMovableTo(c) && (unavailable == null || !unavailable.Contains(c));
		var edges = new Dictionary<Cell, Dictionary<Cell, int>>();
		foreach (Cell cell in cells.Where(passable))
		{
			edges[cell] = new Dictionary<Cell, int>();
			foreach (Cell neighbour in cell.GetNeighbours(cells).Where(passable))
				edges[cell][neighbour] = neighbour.MovementCost;
		}
		return edges;
	}

	/// <summary>
	/// The path from the unit's cell, destination first and without the unit's own cell; empty when
	/// the destination cannot be reached.
	/// </summary>
	public List<Cell> FindPath(Dictionary<Cell, Dictionary<Cell, int>> edges, Cell destination)
	{
		return _pathfinder.FindPath(edges, Cell, destination);
	}
	#endregion

	#region Moving
	public void CallMove(Cell destinationCell, float jumpHeight)
	{
		StartCoroutine(Move(destinationCell, jumpHeight));
	}

	/// <summary>
	/// Takes the unit onto the destination cell in one hop of the given height.
	/// </summary>
	public virtual IEnumerator Move(Cell destinationCell, float jumpHeight)
	{
		Vector2 from = Cell.OffsetCoord - destinationCell.OffsetCoord;
		if (Mathf.Abs(from.x) > Mathf.Abs(from.y))
			CameFrom = from.x > 0 ? Direction.right : Direction.left;
		else
			CameFrom = from.y > 0 ? Direction.up : Direction.down;

		CellPre = Cell;
		Cell = destinationCell;
		CellPre.IsTaken = false;
		Cell.IsTaken = true;

		yield return StartCoroutine(Animator.MoveAnimation(transform, destinationCell, CellPre, Animator.MovementSpeed, jumpHeight, CameFrom, false, this as MyHero));
	}

	/// <summary>
	/// Sets the unit down on its cell again, beside an item that shares the cell.
	/// </summary>
	public void ResetPlacement(MyHero hero)
	{
		StartCoroutine(Animator.MoveAnimation(transform, Cell, Cell, Animator.MovementSpeed, 0, CameFrom, true, hero));
	}

	public bool StoppedMoving()
	{
		return Animator.NotMoving();
	}
	#endregion

	#region Fighting
	public virtual void CallDealDamage(Unit other)
	{
		StartCoroutine(DealDamage(other));
	}

	/// <summary>
	/// Turns to the other unit, plays the attack and then lets the other unit take the hit.
	/// </summary>
	public virtual IEnumerator DealDamage(Unit other)
	{
		isAttacking = true;
		Targets.Add(other);
		Animator.MoveDirection.CallRotate(other.Cell);
		Animator.CallAttackAnimation(other.transform, PlayerNumber != 0);
		StartCoroutine(AudioManager.PlaySound(Audio, AttackSound()));
		yield return new WaitUntil(() => !isAttacking);
		Targets.Remove(other);
		yield return StartCoroutine(other.Defend(this, AttackFactor));
	}

	private AudioClip AttackSound()
	{
		switch (name)
		{
			case "YellowSoldier": return AudioManager.Instance.YellowAttack;
			case "BlueSoldier": return AudioManager.Instance.BlueAttack;
			case "OrangeSoldier": return AudioManager.Instance.OrangeAttack;
			case "RedSoldier": return AudioManager.Instance.RedAttack;
			default: return AudioManager.Instance.HeroNormalAttack;
		}
	}

	/// <summary>
	/// Hit by another unit. The hit points drop at once; once the hit has played, a unit left with
	/// none is taken off the board, the hero being offered a revive.
	/// </summary>
	public virtual IEnumerator Defend(Unit other, int damage)
	{
		return TakeHit(other.transform, damage, () => CellGrid.Instance.OnUnitDestroyed2(this, other));
	}

	/// <summary>
	/// Hit from a cell, by the blast of the barrel that the hero shot; the hero counts as the killer
	/// and a hero caught in its own blast is not offered a revive.
	/// </summary>
	public virtual IEnumerator Defend(Cell other, int damage)
	{
		return TakeHit(other.transform, damage, () => CellGrid.Instance.OnUnitDestroyed(this, CellGrid.Instance.Hero));
	}

	private IEnumerator TakeHit(Transform from, int damage, Action destroyed)
	{
		HitPoints = Mathf.Clamp(HitPoints - damage, 0, HitPoints);
		if (PlayerNumber == 0)
			CellGrid.Instance.Lives.UpdateHealth();
		Animator.CallDefendAnimation(from);
		yield return new WaitUntil(Animator.NotMoving);
		if (HitPoints == 0)
		{
			OnDestroyed();
			destroyed();
		}
	}

	/// <summary>
	/// Frees the cell; a killed enemy counts as a kill, towards the survivor kill achievements too,
	/// and goes onto the stack of killed enemies.
	/// </summary>
	protected virtual void OnDestroyed()
	{
		Cell.IsTaken = false;
		DataManager.AddValue(DataManager.SaveData.killCount, 1);
		if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Quick))
			AchievementManager.Instance.KillEnemies();
		GameObject.Find("KilledEnemies").GetComponent<KillStacks>().CallMoveStack(transform, 20);
	}
	#endregion
}
