/*
 * Base class for players. Play calls OnTurnStart on the units of the grid's CurrentPlayerNumber,
 * not of this player's own PlayerNumber.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public abstract class Player : MonoBehaviour
{
	public int PlayerNumber;

	public virtual void Play(CellGrid cellGrid)
	{
		var units = new List<Unit>(CellGrid.Instance.Units.FindAll(u => u.PlayerNumber.Equals(CellGrid.Instance.CurrentPlayerNumber)));
		units.ForEach(u => u.OnTurnStart());
	}
}
