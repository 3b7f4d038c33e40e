/*
 * Shows an enemy's reach while the player inspects it. OnStateEnter marks every cell the enemy can
 * attack and then the subset it can actually hit, OnCellDeselected restores those marks after a
 * hover, and OnStateExit clears them. A click on any other cell returns to hero selection, and a
 * unit click moves the selection. The hero is taken to be the unit with player number 0.
 */
using System;
using System.Collections.Generic;

public class GridStateEnemyUnitSelected : CellGridState
{
    private Enemy _enemyUnit;
    private MyHero _hero;
    private List<Cell> _attackablePath;
    private List<Cell> _attackPath;

    public GridStateEnemyUnitSelected(CellGrid cellGrid, Unit enemyUnit) :
        base(cellGrid)
    {
        _enemyUnit = (Enemy)enemyUnit;
        // The cast throws if the unit with player number 0 is not a MyHero. If no unit has that
        // number, _hero is null.
        _hero = (MyHero)cellGrid.Units.Find(u => u.PlayerNumber.Equals(0));
    }

    public override void OnCellClicked(Cell cell)
    {
        // Clicking the inspected enemy's own cell keeps the inspection open.
        if (cell.Equals(_enemyUnit.Cell))
        {
            return;
        }
        MyHero.States currentState = _hero.State;
        switch (currentState)
        {
            // Tutorial mode uses its own selection state. Otherwise the hero is reselected without
            // highlight, but with highlight in Jump or RangeAttack state.
            default:
                if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
                {
                    CellGrid.Instance.CellGridState = new CellGridStateTutorialUnitSelected(CellGrid.Instance, _hero);
                }
                else
                {
                    CellGrid.Instance.CellGridState = new CellGridStateUnitSelected(_cellGrid, _hero, false);
                }
                break;
            case MyHero.States.Jump:
            case MyHero.States.RangeAttack:
                CellGrid.Instance.CellGridState = new CellGridStateUnitSelected(_cellGrid, _hero, true);
                break;
        }
    }

    public override void OnCellDeselected(Cell cell)
    {
        base.OnCellDeselected(cell);
        // The marks are restored in the same order OnStateEnter draws them, so the hovered cell
        // ends up with the same mark it had before.
        if (_attackPath.Contains(cell))
        {
            cell.MarkAsAttackPath();
        }
        if (_enemyUnit.Type.Equals(Enemy.Types.Red) && _enemyUnit.Cell.CheckAdjacency(cell, _cellGrid.Cells))
        {
            cell.UnMark();
        }
        if (_attackablePath.Contains(cell))
        {
            cell.MarkAsAttackablePath();
        }
        CellGrid.Instance.Highlighted = null;
    }

    public override void OnCellSelected(Cell cell)
    {
        base.OnCellSelected(cell);
        CellGrid.Instance.Highlighted = cell;
    }

    public override void OnUnitClicked(Unit unit)
    {
        // A unit of the current player is selected, using the tutorial state in tutorial mode. Any
        // other unit is inspected in a new instance of this state.
        if (unit.PlayerNumber == _cellGrid.CurrentPlayerNumber)
        {
            if (CellGrid.Instance.GameMode.Equals(CellGrid.GameModes.Tutorial))
            {
                CellGrid.Instance.CellGridState = new CellGridStateTutorialUnitSelected(CellGrid.Instance, unit);
            }
            else
            {
                _cellGrid.CellGridState = new CellGridStateUnitSelected(_cellGrid, unit, true);
            }
        }
        else
        {
            _cellGrid.CellGridState = new GridStateEnemyUnitSelected(_cellGrid, unit);
        }
    }

    public override void OnStateEnter()
    {
        base.OnStateEnter();
        _enemyUnit.OnUnitSelected();
        _attackPath = _enemyUnit.FindAttackPath(_cellGrid.Cells);
        // Only the hero's cell is passed to RemoveObstaclesFrom. Other taken cells are then
        // dropped, so the attackable set holds free cells and the hero's cell.
        _attackablePath = _enemyUnit.RemoveObstaclesFrom(_attackPath, new List<Cell> { _hero.Cell });
        _attackablePath.RemoveAll(c => c.IsTaken && !c.Equals(_hero.Cell));
        foreach (Cell cell in _attackPath)
        {
            cell.MarkAsAttackPath();
        }
        // For Red enemies, cells next to the enemy lose the attack-path mark. Attackable cells are
        // marked afterwards, so adjacent attackable cells stay marked.
        if (_enemyUnit.Type.Equals(Enemy.Types.Red))
        {
            foreach (Cell cell in _attackPath.FindAll(c => _enemyUnit.Cell.CheckAdjacency(c, _cellGrid.Cells)))
            {
                cell.UnMark();
            }
        }
        foreach (Cell cell in _attackablePath)
        {
            cell.MarkAsAttackablePath();
        }
    }

    public override void OnStateExit()
    {
        base.OnStateExit();
        _enemyUnit.OnUnitDeselected();
        foreach (Cell cell in _attackablePath)
        {
            cell.UnMark();
        }
        foreach (Cell cell in _attackPath)
        {
            cell.UnMark();
        }
    }
}
