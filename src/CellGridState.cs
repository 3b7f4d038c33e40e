/// <summary>
/// Base class for the grid's input states. It keeps the grid passed at construction. By default,
/// hovering over a cell highlights it and moving off unmarks it, while clicks, entering the state
/// and leaving it do nothing.
/// </summary>
public abstract class CellGridState
{
    public bool _highlight{ get; set; }

    protected CellGrid _cellGrid;

    protected CellGridState(CellGrid cellGrid)
    {
        _cellGrid = cellGrid;
    }

    public virtual void OnUnitClicked(Unit unit){}
    public virtual void OnCellDeselected(Cell cell)
    {
        cell.UnMark();
    }
    public virtual void OnCellSelected(Cell cell)
    {
        cell.MarkAsHighlighted();
    }
    public virtual void OnCellClicked(Cell cell){}
    public virtual void OnStateEnter(){}
    public virtual void OnStateExit(){}
}
