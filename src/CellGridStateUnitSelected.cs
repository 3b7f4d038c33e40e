/*
 * Handles input while the player's hero is selected: a click on a cell or unit is turned into a
 * move, jump, range attack, explosive detonation, upgrade use or reselection, depending on the
 * hero's current action state. OnStateEnter builds the destination and attack cell lists from the
 * hero's position, and the click and hover handlers read those lists. Most transitions set the
 * grid's state to a fresh instance of this class, which gathers the lists again on entry. The
 * constructor builds the path graph and fills the list fields that OnStateEnter adds to. Cell
 * clicks do nothing while the hero is moving, attacking or healing, or while the level is ending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class CellGridStateUnitSelected : CellGridState
{
    /// <summary>
    /// The constructor casts the given Unit to MyHero, so passing any other unit type throws
    /// InvalidCastException.
    /// </summary>
    private MyHero _unit;

    /// <summary>
    /// Set in OnStateEnter from GetMoveDestination. OnCellSelected marks a hovered cell as path
    /// only if it is in this list.
    /// </summary>
    private List<Cell> _CallMovementPath;
    /// <summary>
    /// Cells a click can send the hero to in Move or Jump state. Filled in OnStateEnter.
    /// </summary>
    private List<Cell> _movablePath;
    private List<Cell> _attackPath;
    /// <summary>
    /// Attack cells after RemoveObstaclesFrom and the taken-cell pruning in OnStateEnter. Range
    /// attacks on units and on explosives need their target cell to be in this list.
    /// </summary>
    private List<Cell> _attackablePath;
    /// <summary>
    /// Cells of the enemy units in range, plus the exit cell. They are passed to
    /// RemoveObstaclesFrom and are spared when taken cells are pruned.
    /// </summary>
    private List<Cell> _unitsInRangeCells;
    /// <summary>
    /// Edge costs from GetGraphEdges, built once per state instance and read by FindPath.
    /// </summary>
    private Dictionary<Cell, Dictionary<Cell, int>> _graph;
    private List<Unit> _unitsInRange;
    private List<Item> _items;
    /// <summary>
    /// The hero's cell captured on entry. Clicking it re-enters this state with highlighting.
    /// </summary>
    private Cell _unitCell;

    public CellGridStateUnitSelected(CellGrid cellGrid, Unit unit, bool highlight) :
        base(cellGrid)
    {
        _graph = unit.GetGraphEdges(cellGrid.Cells);
        _highlight = highlight;
        _unit = (MyHero)unit;
        _unitsInRangeCells = new List<Cell>();
        _movablePath = new List<Cell>();
        _unitsInRange = new List<Unit>();
        _attackPath = new List<Cell>();
    }

    public override void OnCellClicked(Cell cell)
    {
        // These guards drop the click entirely, so a click made during an animation is not queued.
        if (_unit.isMoving || _unit.isAttacking || CellGrid.Instance.EndingLevel || _unit.State.Equals(MyHero.States.Heal))
        {
            return;
        }

        // Clicking an explosive in RangeAttack state, when its cell is attackable, spends one
        // range charge and detonates it. Any other click on an explosive only shows its range.
        // While explosives are selected, a click anywhere else just hides that range and is
        // consumed.
        if (CellGrid.Instance.Explosives != null && cell.IsExplosive)
        {
            if (_unit.State.Equals(MyHero.States.RangeAttack) && _attackablePath.Contains(cell))
            {
                _unit.range.Amount--;
                CellGrid.Instance.Explosives.CallExplode();
            }
            else
            {
                CellGrid.Instance.Explosives.ShowRange(true);
            }
            return;
        }
        else if (CellGrid.Instance.Explosives != null && CellGrid.Instance.Explosives.Selected)
        {
            CellGrid.Instance.Explosives.ShowRange(false);
            return;
        }

        // Re-entering with highlight true recomputes every list and redraws the marks.
        if (_unitCell.Equals(cell))
        {
            CellGrid.Instance.CellGridState = new CellGridStateUnitSelected(CellGrid.Instance, _unit, true);
        }
        else if (cell.IsTaken && !cell.IsExit)
        {
            // When the hero stands next to the upgrade cell, the upgrade opens in place.
            if (!UpgradeController.Instance.UsedUpgrade && cell.Equals(UpgradeController.Instance.cell) && CellGrid.Instance.Cells.FindAll(c => _unit.Cell.CheckAdjacency(c, CellGrid.Instance.Cells)).Contains(cell))
            {
                UpgradeController.Instance.Initialize();
            }
            else if (CellGrid.Instance.Cells.Find(c => c.IsExit) != null && !UpgradeController.Instance.UsedUpgrade && cell.Equals(UpgradeController.Instance.cell) && _unit.levelCleared)
            {
                Cell newCell = _unit.Cell.GetNearest(CellGrid.Instance.Cells.FindAll(c => CellGrid.Instance.Cells.Find(c2 => c2.IsUpgrade).CheckAdjacency(c, CellGrid.Instance.Cells)));
                _unit.CallMove(newCell, _unit.Animator.BigJumpHeight);
                _unit.CallJumpToUpgrade();
                GlowMaterial.clear = true;
            }
        }
        else if (_movablePath.Contains(cell))
        {
            var path = _unit.FindPath(_graph, cell);
            MyHero.States currentState = _unit.State;
            switch (currentState)
            {
                // A Move uses a random small jump height and leaves the turn running. Only
                // reaching the exit changes state, to the menu.
                case MyHero.States.Move:
                    _unit.CallMove(cell, UnityEngine.Random.Range(_unit.Animator.SmallJumpHeightMin, _unit.Animator.SmallJumpHeightMax));
                    if (cell.IsExit)
                    {
                        CellGrid.Instance.CellGridState = new CellGridStateMenu(CellGrid.Instance, CellGrid.Instance.CellGridState);
                    }
                    break;
                // A Jump spends one jump charge and then hands over to the turn-changing state,
                // unless it lands on the exit.
                case MyHero.States.Jump:
                    _unit.jump.Amount--;
                    _unit.CallMove(cell, _unit.Animator.BigJumpHeight);
                    if (cell.IsExit)
                    {
                        CellGrid.Instance.CellGridState = new CellGridStateMenu(CellGrid.Instance, CellGrid.Instance.CellGridState);
                    }
                    else
                    {
                        CellGrid.Instance.CellGridState = new CellGridStateTurnChanging(CellGrid.Instance);
                    }
                    break;
            }
        }
        else if (_unit.levelCleared)
        {
            List<Cell> jumpDestinations = new List<Cell>();
            CellGrid.Instance.Items.ForEach(i => jumpDestinations.Add(i.Cell));
            jumpDestinations.Add(CellGrid.Instance.Cells.Find(c => c.IsExit));
            jumpDestinations.AddRange(CellGrid.Instance.Cells.FindAll(c => !c.IsTaken));

            if (CellGrid.Instance.Cells.Find(c => c.IsUpgrade) != null)
            {
                jumpDestinations.AddRange(CellGrid.Instance.Cells.FindAll(c => CellGrid.Instance.Cells.Find(c2 => c2.IsUpgrade).CheckAdjacency(c, CellGrid.Instance.Cells)));
            }

            if (jumpDestinations.Contains(cell))
            {
                // The State is set to Jump again after each transition, so the hero is still in
                // Jump state after the new grid state has been set.
                _unit.State = MyHero.States.Jump;
                _unit.CallMove(cell, _unit.Animator.BigJumpHeight);
                if (cell.IsExit)
                {
                    CellGrid.Instance.CellGridState = new CellGridStateMenu(CellGrid.Instance, CellGrid.Instance.CellGridState);
                    _unit.State = MyHero.States.Jump;
                }
                else
                {
                    CellGrid.Instance.CallEndTurn();
                    _unit.State = MyHero.States.Jump;
                }
                return;
            }
        }
        else
        {
            // Any other click reselects the hero. Default gives no highlight, Jump highlights only
            // when the hero is not moving, and RangeAttack always highlights.
            MyHero.States currentState = _unit.State;
            switch (currentState)
            {
                default:
                    _cellGrid.CellGridState = new CellGridStateUnitSelected(_cellGrid, _unit, false);
                    break;
                case MyHero.States.Jump:
                    CellGrid.Instance.CellGridState = new CellGridStateUnitSelected(CellGrid.Instance, _unit, !_unit.isMoving);
                    break;
                case MyHero.States.RangeAttack:
                    CellGrid.Instance.CellGridState = new CellGridStateUnitSelected(CellGrid.Instance, _unit, true);
                    break;
            }
        }
        return;
    }

    public override void OnUnitClicked(Unit unit)
    {
        if (_unit.isMoving || _unit.isAttacking)
        {
            return;
        }
        // This branch does not return, so the checks below still run with the hero as the clicked
        // unit. Because the player numbers match, the state can be replaced a second time.
        if (unit.Equals(_unit))
        {
            _cellGrid.CellGridState = new CellGridStateUnitSelected(_cellGrid, _unit, true);
        }
        if (unit.isMoving)
        {
            return;
        }
        // This range-attack check does not compare player numbers. Any unit standing on an
        // attackable cell is hit, at the cost of one range charge.
        if (_attackablePath.Contains(unit.Cell) && _unit.State.Equals(MyHero.States.RangeAttack))
        {
            _unit.range.Amount--;
            _unit.CallRangeAttack(unit);
            return;
        }
        // Clicking a unit of the hero's side selects that unit. Clicking any other unit opens the
        // enemy-inspection state.
        if (unit.PlayerNumber.Equals(_unit.PlayerNumber))
        {
            _cellGrid.CellGridState = new CellGridStateUnitSelected(_cellGrid, unit, true);
        }
        else
        {
            _cellGrid.CellGridState = new GridStateEnemyUnitSelected(_cellGrid, unit);
        }
    }

    public override void OnCellDeselected(Cell cell)
    {
        base.OnCellDeselected(cell);
        // Leaving a hovered cell redraws the whole movement or attack marking, which replaces the
        // path mark OnCellSelected put on that cell.
        if (_highlight)
        {
            MyHero.States currentState = _unit.State;
            switch (currentState)
            {
                case MyHero.States.Move:
                case MyHero.States.Jump:
                    _unit.MarkMovementPath();
                    break;
                case MyHero.States.RangeAttack:
                    _unit.MarkAttackRangePath();
                    break;
            }
        }
        if (CellGrid.Instance.Explosives != null && CellGrid.Instance.Explosives.Selected)
        {
            CellGrid.Instance.Explosives.ShowRange(true);
        }
        CellGrid.Instance.Highlighted = null;
    }

    public override void OnCellSelected(Cell cell)
    {
        base.OnCellSelected(cell);
        if (_highlight)
        {
            // The exit cell never receives the path mark, even when it is a move destination.
            if (!cell.Equals(_cellGrid.Cells.Find(c => c.IsExit)) && _CallMovementPath.Contains(cell))
            {
                MyHero.States currentState = _unit.State;
                switch (currentState)
                {
                    case MyHero.States.Move:
                    case MyHero.States.Jump:
                        cell.MarkAsPath();
                        break;
                }
            }


        }
        CellGrid.Instance.Highlighted = cell;
    }

    public override void OnStateEnter()
    {
        base.OnStateEnter();
        // Cleared means every unit on the grid shares one player number; for example, only the
        // hero is left. An empty unit list gives a count of 0 and so false.
        _unit.levelCleared = _cellGrid.Units.Select(u => u.PlayerNumber).Distinct().ToList().Count == 1 ? true : false;
        _unit.OnUnitSelected();
        // Everything below depends on the hero's current cell, so these lists are only valid for
        // this one selection.
        _unitCell = _unit.Cell;
        _CallMovementPath = _unit.GetMoveDestination(CellGrid.Instance.Cells);
        _movablePath = _unit.GetMovableDestination(_cellGrid.Cells);
        _attackPath = _unit.FindAttackPath(_cellGrid.Cells);
        // Units on the hero's side are skipped. Each other unit is kept if IsUnitAttackable
        // accepts it for the attack path.
        foreach (Unit unit in _cellGrid.Units)
        {
            if (unit.PlayerNumber.Equals(_unit.PlayerNumber))
            {
                continue;
            }
            if (_unit.IsUnitAttackable(unit, _attackPath))
            {
                _unitsInRange.Add(unit);
            }
        }
        _unitsInRange.ForEach(u => _unitsInRangeCells.Add(u.Cell));
        _unitsInRangeCells.Add(CellGrid.Instance.Cells.Find(c => c.IsExit));
        _attackablePath = _unit.RemoveObstaclesFrom(_attackPath, _unitsInRangeCells);
        // This line removes cells only in RangeAttack state. There it drops taken cells unless
        // they hold an in-range enemy or the exit, or are explosive.
        _attackablePath.RemoveAll(c => c.IsTaken && !_unitsInRangeCells.Contains(c) && !c.IsExplosive && _unit.State.Equals(MyHero.States.RangeAttack));
        if (_highlight)
        {
            // Cells outside the movable path are cleared before the state's own marking is drawn.
            IEnumerable<Cell> except = _cellGrid.Cells.Except(_movablePath);
            foreach (Cell item in except)
            {
                item.UnMark();
            }
            MyHero.States currentState = _unit.State;
            switch (currentState)
            {
                case MyHero.States.Move:
                case MyHero.States.Jump:
                    _unit.MarkMovementPath();
                    break;
                case MyHero.States.RangeAttack:
                    _unit.MarkAttackRangePath();
                    break;
            }
        }
        else
        {
            // Without highlight, every mark is cleared and none is redrawn.
            foreach (Cell cell in _cellGrid.Cells)
            {
                cell.UnMark();
            }
        }

    }

    public override void OnStateExit()
    {
        _unit.OnUnitDeselected();
        // Units gathered as in range are reset to UnitStateNormal; entries that compare equal to
        // null are skipped.
        foreach (Unit unit in _unitsInRange)
        {
            if (unit == null)
            {
                continue;
            }
            unit.SetState(new UnitStateNormal(unit));
        }
        // Every cell is unmarked so the next state starts from a blank grid.
        foreach (Cell cell in _cellGrid.Cells)
        {
            cell.UnMark();
        }
    }

}
