/*
 * A carryable first aid kit that offers the base class's carried commands plus Treat.
 */
using UnityEngine;
using System.Collections.Generic;

public class FirstAidKit : CarryableObject {

	public override Unit.Command[] GetAvailableCommandsWhenCarried() {

		List<Unit.Command> commands = new List<Unit.Command>();

		commands.AddRange(base.GetAvailableCommandsWhenCarried());
		commands.Add(new Unit.Command(Unit.CommandType.Treat, null));
		return commands.ToArray();
	}
}
