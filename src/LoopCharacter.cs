/*
 * Loop whose pass count is the number of characters AssetController reports in the configured
 * room. The characters themselves are not handed to the sub-instructions.
 */
using UnityEngine;

using System.Collections.Generic;

public class LoopCharacter: Loop
{
    public string room;

    public override InstructionType type
    {
        get { return InstructionType.Loop; }
    }

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        room = parameters["room"];
    }

    protected override int GetCount()
    {
        int num = AssetController.Instance.GetCharactersInRoom(room).Length;
        Debug.Log(num);
        return num;
    }
}
