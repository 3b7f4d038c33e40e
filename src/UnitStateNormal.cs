/// <summary>
/// The resting state of a unit: its model shows its plain look again, "Move" for the hero and, for
/// an enemy, the look its shield and stun call for.
/// </summary>
public class UnitStateNormal : UnitState
{
	public UnitStateNormal(Unit unit) : base(unit)
	{
	}

	public override void Apply()
	{
		var enemy = _unit as Enemy;
		if (enemy == null)
			_unit.SetModelState("Move");
		else
			_unit.SetModelState(enemy.HitPoints.Equals(2) ? "Black" : enemy.Stunned ? "Stunned" : "Normal");
	}

	public override void MakeTransition(UnitState state)
	{
		state.Apply();
	}
}
