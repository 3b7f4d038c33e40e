/*
 * Moves the hero one cell at a time with WASD or the arrow keys by passing the neighbouring cell
 * to the grid state's OnCellClicked, as a mouse click on that cell would. Each frame it first
 * checks whether keyboard movement is allowed at all, then tests the four directions in a fixed
 * order, so at most one move is issued per frame.
 */
using System;
using UnityEngine;

public class KeyboardManager : MonoBehaviour
{
	private void Update()
	{
		// Every condition must hold: a hero exists, no transition is running, the platform is
		// mouse and keyboard, it is player 0's turn, the hero is in Move state and not already
		// moving, and the stored arrow setting parses to true (bool.Parse throws on any other
		// text).
		if (CellGrid.Instance.Hero != null && CellGrid.Instance.NotTransitioning() && PlatformCheck.Instance.CurrentPlatform.Equals(PlatformCheck.Platform.MouseKeyboard) && CellGrid.Instance.CurrentPlayerNumber.Equals(0) && CellGrid.Instance.Hero.State.Equals(MyHero.States.Move) && bool.Parse(DataManager.GetString(DataManager.Settings.arrow)) && !CellGrid.Instance.Hero.isMoving)
		{
			// The target is the cell whose OffsetCoord equals the hero's plus Vector2.up, e.g.
			// hero at (3,4) gives (3,5); a missing cell at the grid edge or an upgrade cell makes
			// the key do nothing.
			if ((Input.GetKeyDown("w") || Input.GetKeyDown(KeyCode.UpArrow)) && CellGrid.Instance.Cells.Find((Cell c) => c.OffsetCoord.Equals(CellGrid.Instance.Hero.Cell.OffsetCoord + Vector2.up)) != null && !CellGrid.Instance.Cells.Find((Cell c) => c.OffsetCoord.Equals(CellGrid.Instance.Hero.Cell.OffsetCoord + Vector2.up)).IsUpgrade)
			{
				CellGrid.Instance.CellGridState.OnCellClicked(CellGrid.Instance.Cells.Find((Cell c) => c.OffsetCoord.Equals(CellGrid.Instance.Hero.Cell.OffsetCoord + Vector2.up)));
			}
			else if ((Input.GetKeyDown("s") || Input.GetKeyDown(KeyCode.DownArrow)) && CellGrid.Instance.Cells.Find((Cell c) => c.OffsetCoord.Equals(CellGrid.Instance.Hero.Cell.OffsetCoord + Vector2.down)) != null && !CellGrid.Instance.Cells.Find((Cell c) => c.OffsetCoord.Equals(CellGrid.Instance.Hero.Cell.OffsetCoord + Vector2.down)).IsUpgrade)
			{
				CellGrid.Instance.CellGridState.OnCellClicked(CellGrid.Instance.Cells.Find((Cell c) => c.OffsetCoord.Equals(CellGrid.Instance.Hero.Cell.OffsetCoord + Vector2.down)));
			}
			else if ((Input.GetKeyDown("a") || Input.GetKeyDown(KeyCode.LeftArrow)) && CellGrid.Instance.Cells.Find((Cell c) => c.OffsetCoord.Equals(CellGrid.Instance.Hero.Cell.OffsetCoord + Vector2.left)) != null && !CellGrid.Instance.Cells.Find((Cell c) => c.OffsetCoord.Equals(CellGrid.Instance.Hero.Cell.OffsetCoord + Vector2.left)).IsUpgrade)
			{
				CellGrid.Instance.CellGridState.OnCellClicked(CellGrid.Instance.Cells.Find((Cell c) => c.OffsetCoord.Equals(CellGrid.Instance.Hero.Cell.OffsetCoord + Vector2.left)));
			}
			else if ((Input.GetKeyDown("d") || Input.GetKeyDown(KeyCode.RightArrow)) && CellGrid.Instance.Cells.Find((Cell c) => c.OffsetCoord.Equals(CellGrid.Instance.Hero.Cell.OffsetCoord + Vector2.right)) != null && !CellGrid.Instance.Cells.Find((Cell c) => c.OffsetCoord.Equals(CellGrid.Instance.Hero.Cell.OffsetCoord + Vector2.right)).IsUpgrade)
			{
				CellGrid.Instance.CellGridState.OnCellClicked(CellGrid.Instance.Cells.Find((Cell c) => c.OffsetCoord.Equals(CellGrid.Instance.Hero.Cell.OffsetCoord + Vector2.right)));
			}
		}
	}
}
