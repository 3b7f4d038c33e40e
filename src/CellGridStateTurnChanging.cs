/*
 * State used while the turn changes: hovering no longer highlights cells, and entering the state
 * unmarks every cell in the grid's Cells list.
 */
using UnityEngine;

internal class CellGridStateTurnChanging : CellGridState
{
    public CellGridStateTurnChanging(CellGrid cellGrid)
        : base(cellGrid)
    {
    }

    public override void OnCellSelected(Cell cell){}

    public override void OnStateEnter()
    {
        base.OnStateEnter();
        foreach (Cell _cell in _cellGrid.Cells)
            _cell.UnMark();
    }
}
