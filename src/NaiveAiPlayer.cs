/*
 * Plays the computer player's turn. PlayGame waits for motion to stop and ticks stun timers. It
 * then lets each unit that can already reach the hero attack. Next it picks destinations one unit
 * at a time so later picks avoid earlier ones, rotates those units together, starts all their
 * moves at once and ends the turn. Hero ability buttons stay disabled during the enemy turn.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


public class NaiveAiPlayer : Player
{
    private System.Random _rnd;

    public NaiveAiPlayer()
    {
        _rnd = new System.Random();
    }

    public override void Play(CellGrid cellGrid)
    {
        cellGrid.CellGridState = new CellGridStateTurnChanging(cellGrid);
        base.Play(cellGrid);
        // When the level is ending, the turn is passed on without any AI actions.
        if (CellGrid.Instance.EndingLevel)
        {
            StartCoroutine(CellGrid.Instance.EndTurn());
        }
        else
        {
            StartCoroutine(PlayGame());
        }
    }

    private IEnumerator PlayGame()
    {
        yield return new WaitUntil(() => CellGrid.Instance.NothingMoving());

        CellGrid.Instance.Hero._abilities.ForEach(a => a.Button.interactable = false);
        // Each unit of this player is cast to Enemy, and the cast throws for any other type.
        var AIUnits = CellGrid.Instance.Units.FindAll(u => u.PlayerNumber.Equals(PlayerNumber)).ToList().ConvertAll(u => (Enemy)u);
       
        // The snapshot is taken before StunCheck, so a unit whose stun ends this turn still sits
        // the turn out.
        var StunnedUnits = AIUnits.FindAll(u => u.Stunned).ToList();

		yield return StartCoroutine(StunCheck(AIUnits));

        AIUnits = AIUnits.Except(StunnedUnits).ToList();

        var hero = CellGrid.Instance.Hero;
        var UnitsAttack = AIUnits.FindAll(u => CanAttack(u)).ToList();
        // Attackers stay where they are, and only the remaining units get a destination.
        var AIUnitsOrdered = AIUnits.Except(UnitsAttack).ToList();


		//for every AIUnit we get the target destination
		List<Cell> TargetCell = new List<Cell>();

		// Every pick, including null, is appended so TargetCell[i] matches AIUnitsOrdered[i]. The
		// growing list is passed back in so later units avoid cells already claimed.
		foreach (var unit in AIUnitsOrdered)
		{
			var possibleTargetCell = GetTargetDestination(unit, TargetCell);
			TargetCell.Add(possibleTargetCell);
			unit.Finished = false;
		}

        int index = 0;
		foreach (var unit in UnitsAttack)
		{
			unit.CallDealDamage(hero);
			yield return new WaitForSeconds(0.5f);
			// No further attacks happen once the hero is at zero hit points.
			if (CellGrid.Instance.Hero.HitPoints == 0)
				break;
		}

        index = 0;

		//then first we rotate all the enemies
        yield return StartCoroutine(EnemyAnimator.RotateAllEnemies(AIUnitsOrdered, TargetCell));

		//then we move all the enemies
        foreach (var unit in AIUnitsOrdered)
		{
			// Moves are started together without waiting, the index keeps each cell paired with
			// its unit, and a null cell leaves the unit in place.
			if (TargetCell[index] != null)
				StartCoroutine(unit.Move(TargetCell[index], UnityEngine.Random.Range(unit.Animator.SmallJumpHeightMin, unit.Animator.SmallJumpHeightMax)));
			index++;
		}

		yield return new WaitUntil(() => CellGrid.Instance.NothingMoving());

        // In the tutorial the ability buttons stay disabled.
        if (!CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
        {
            CellGrid.Instance.Hero._abilities.ForEach(a => a.Button.interactable = true);
        }

        StartCoroutine(CellGrid.Instance.EndTurn());
    }

    /// <summary>
    /// Dead units are removed from CellGrid.Units, units marked Finished are skipped, and stunned
    /// units count down. For example, StunDuration 2 wiggles and drops to 1, the next turn it drops
    /// to 0 without a wiggle, and on the turn after that the unit recovers.
    /// </summary>
    private IEnumerator StunCheck(List<Enemy> units)
    {
        for (int i = 0; i < units.Count; i++)
        {
            Enemy unit = units[i];

            if (unit.HitPoints == 0)
            {
                if (CellGrid.Instance.Units.Contains(unit))
                {
                    CellGrid.Instance.Units.Remove(unit);
                    continue;
                }
                else
                    continue;
            }

            if (unit.Finished)
                continue;

            if (unit.Stunned)
            {
                var animator = unit.GetComponent<EnemyAnimator>();
                if (unit.StunDuration.Equals(0))
                {
                    if (unit.HitPoints == 0)
                    {
                        if (CellGrid.Instance.Units.Contains(unit))
                        {
                            CellGrid.Instance.Units.Remove(unit);
                            continue;
                        }
                        else
                            continue;
                    }

                    // On recovery the unit clears Stunned and plays the return sound, a wiggle and
                    // the stun jump, then switches to the "Black" model state.
                    unit.Stunned = false;

                    var rand = UnityEngine.Random.Range(animator.MinWiggle, animator.MaxWiggle);

                    StartCoroutine(AudioManager.PlaySound(unit.Audio, AudioManager.Instance.EnemyReturn, 0));

                    animator.CallWiggle(2, new Vector2(rand, rand), animator.WiggleSpeed, Vector2.zero);
                    StartCoroutine(animator.Jump(unit.transform, animator.StunJumpTimes, animator.StunJumpHeight, animator.StunJumpSpeed));
                    unit.SetModelState("Black");
                }
                else
                {
                    if (unit.HitPoints == 0)
                    {
                        if (CellGrid.Instance.Units.Contains(unit))
                        {
                            CellGrid.Instance.Units.Remove(unit);
                            continue;
                        }
                        else
                            continue;
                    }

                    if (!unit.StunDuration.Equals(1))
                        animator.CallWiggle(2, new Vector2(animator.MinWiggle, animator.MaxWiggle), animator.WiggleSpeed, Vector2.zero);

                    unit.StunDuration--;

                    // Units that are counting down are handled one after another, each waiting for
                    // its animation to finish.
                    yield return new WaitUntil(() => unit.Animator.NotMoving());
                }
            }
        }
    }

    /// <summary>
    /// The cells the unit could attack from its own cell go through RemoveObstaclesFrom with the
    /// hero's cell as the list, and IsUnitAttackable then decides whether the hero is among them.
    /// </summary>
    private bool CanAttack(Unit unit)
    {
        List<Cell> unavailableCells = new List<Cell>();

        List<Cell> attackCells = unit.FindAttackPath(CellGrid.Instance.Cells);

        unavailableCells.Add(CellGrid.Instance.Hero.Cell);

        attackCells = unit.RemoveObstaclesFrom(attackCells, unavailableCells);

        return unit.IsUnitAttackable(CellGrid.Instance.Hero, attackCells);
    }

    /// <summary>
    /// Starts MoveDirection.Rotate towards each enemy's cell, pairing cells by index and skipping
    /// nulls, then waits until CellGrid reports that no enemy is rotating.
    /// </summary>
    public IEnumerator RotateAllEnemies(List<Enemy> enemies, List<Cell> targetCells)
    {
        int index = 0;
        foreach (var enemy in enemies)
        {
            if (targetCells[index] != null)
                StartCoroutine(enemy.Animator.MoveDirection.Rotate(targetCells[index]));
            index++;
        }
        UnityEngine.Debug.Log(CellGrid.Instance.NoEnemiesRotating());
        yield return new WaitUntil(() => CellGrid.Instance.NoEnemiesRotating());
        UnityEngine.Debug.Log(CellGrid.Instance.NoEnemiesRotating());
    }

    /// <summary>
    /// Returns the cell the unit should move to, or null to stay put. It also claims that cell by
    /// freeing the unit's current cell and marking the target taken, so later calls in the same
    /// turn see it as occupied.
    /// </summary>
    private Cell GetTargetDestination(Unit unit, List<Cell> unavailableCells)
    {
        Cell targetCell = null;
        Dictionary<Cell, Dictionary<Cell, int>> graphEdges = unit.GetGraphEdges(CellGrid.Instance.Cells, unavailableCells);
        //this is the currentCell attached to the unit
        var currentCell = unit.Cell;

        //we set AI unit cell as if it was the hero cell so that we can visualize every possible attack surface the cell has
        unit.Cell = CellGrid.Instance.Hero.Cell;
        var attackCells = new List<Cell>(unit.FindAttackPath(CellGrid.Instance.Cells));
        attackCells = unit.RemoveObstaclesFrom(attackCells, new List<Cell> { CellGrid.Instance.Hero.Cell });
        unit.Cell = currentCell;

        //Doesn't necessarily need RemoveAll, except i want to have a detailed view of what is in and out
        attackCells.RemoveAll(c => c.IsTaken && !c.Equals(CellGrid.Instance.Hero.Cell));
        // Cells already claimed by other units this turn are dropped.
        attackCells = attackCells.Except(unavailableCells).ToList();
        // Candidates are sorted nearest first; the loop takes the first one with a path and exits,
        // so the nearest reachable attack cell is used.
        attackCells = attackCells.OrderBy(h => unit.Cell.GetDistance(h)).ToList();
        List<Cell> targetPath = null;

        for (int i = 0; i < attackCells.Count; i++)
        {
            var attackCell = attackCells[i];
            var possibleTargetPath = unit.FindPath(graphEdges, attackCell);
            if (possibleTargetPath.Count <= 0)
                continue;

            if(targetPath != null)
            {
                if (possibleTargetPath.Count <= 0 || possibleTargetPath.Sum(h => h.MovementCost) >= targetPath.Sum(h => h.MovementCost))
                    continue;
            }
            targetPath = possibleTargetPath;
            break;
        }

        if (targetPath != null && targetPath.Count > 0)
        {

            // Walks the chosen path in its stored order and takes the first cell whose own path
            // cost is above zero and no more than the current cell's MovementCost. The exit cell
            // is always skipped.
            for (int i = 0; i < targetPath.Count; i++)
            {
                var path = targetPath[i];
                List<Cell> movePath = unit.FindPath(graphEdges, path);
                int movementCount = movePath.Sum(p => p.MovementCost);

                if (movementCount <= 0 || movementCount > unit.Cell.MovementCost)
                    continue;
                if (path.Equals(CellGrid.Instance.Cells.Find(c => c.IsExit)))
                    continue;

                if (unit.HitPoints == 0)
                {
                    if (CellGrid.Instance.Units.Contains(unit))
                    {
                        CellGrid.Instance.Units.Remove(unit);
                        break;
                    }
                    else
                        break;
                }

                unit.Finished = true;
                targetCell = path;
                break;
            }
        }
        else
        {
            // When no attack cell is reachable, the unit steps to the free, non-exit neighbour
            // nearest the hero, or stays if none is free.
            var neighbours = unit.Cell.GetNeighbours(CellGrid.Instance.Cells);
            neighbours.RemoveAll(c => c.IsTaken || c.IsExit);
            if (neighbours.Count > 0)
            {
                if (unit.HitPoints == 0)
                {
                    if (CellGrid.Instance.Units.Contains(unit))
                    {
                        CellGrid.Instance.Units.Remove(unit);
                    }
                }

                var nearestCell = CellGrid.Instance.Hero.Cell.GetNearest(neighbours);
                unit.Finished = true;
                targetCell = nearestCell;
            }
        }

        if (targetCell != null)
        {
            unit.Cell.IsTaken = false;
            targetCell.IsTaken = true;
        }

        return targetCell;
    }
}
