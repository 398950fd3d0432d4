/*
 * Runs queued behind a MoveTo. On each Update, once the unit is within 2 units of the move target
 * and moving slower than 0.05, it clears both task slots and passes PutInContainer with the stored
 * parameters to the second unit.
 */
using UnityEngine;

public class PlaceObjectSpecialUnit : UnitTask {



	private IMovementAgent 		_agent;
	private Unit				_giveOrderTo;
	private Unit.CommandParameter _param;

	public PlaceObjectSpecialUnit (Unit unit, Unit.CommandParameter param, Unit giveOrderTo) : base(unit)
	{
		_param = param;
		_giveOrderTo = giveOrderTo;
		_agent = _unit.GetMovementAgent();
	}


	public override void Begin ()	{}


	public override void Update ()
	{
		MoveTo currentTask = _unit.CurrentTask as MoveTo;

		if (currentTask != null && _unit.NextTask == this)
		{
			float distance = (currentTask.MoveTarget - _unit.transform.position).magnitude;
			if (distance <= 2.0f) 
			{
				if (_agent.Velocity.magnitude < 0.05f) 
				{
					_unit.CurrentTask = null;
					_unit.NextTask = null;
					_giveOrderTo.SendCommand(Unit.CommandType.PutInContainer, _param);
				}
			}
		}
	}

	public override void End () {}
}
