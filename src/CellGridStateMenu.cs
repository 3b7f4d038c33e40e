/*
 * Menu state that stores the state it interrupted in CellGrid.LastState and stops hovering from
 * marking or unmarking cells.
 */
using UnityEngine;

internal class CellGridStateMenu : CellGridState
{
    public CellGridStateMenu(CellGrid cellGrid, CellGridState laststate)
        : base(cellGrid)
    {
        cellGrid.LastState = laststate;
    }

    public override void OnCellDeselected(Cell cell){}

    public override void OnCellSelected(Cell cell){}

    public override void OnStateEnter()
    {
        // On entry, every cell's mark is cleared; this is skipped when the grid has no cell list
        // yet.
        if (CellGrid.Instance.Cells != null)
            foreach (Cell _cell in CellGrid.Instance.Cells)
                _cell.UnMark();
    }
}
