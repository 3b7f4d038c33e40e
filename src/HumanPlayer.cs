/*
 * A Player whose Play override does nothing with the CellGrid it receives.
 */
using UnityEngine;

class HumanPlayer : Player {
	
	public HumanPlayer () {
		
	}

	public override void Play (CellGrid cellGrid) {}
}
