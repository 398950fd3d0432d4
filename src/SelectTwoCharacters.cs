/*
 * Condition that picks two distinct player characters and associates them with the event. It fails
 * only when fewer than two exist, and it ignores the characters passed in.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

public class SelectTwoCharacters : CharacterCondition
{
    protected override bool Check(Character[] all)
    {
        
        int amount = AssetController.Instance.PlayersCharacters.Count;
        int i = 0;
        int z = 0;
        if ( amount < 2) return false;
        else if ( amount == 2 ) {
            i = 0;
            z = 1;
        } else {
            // With three or more characters, both indices are drawn again until they differ. With
            // exactly two, the order is fixed as 0 then 1.
            do{
            i = Random.Range(0,AssetController.Instance.PlayersCharacters.Count);
            z = Random.Range(0,AssetController.Instance.PlayersCharacters.Count);
            }while(i==z);
        }
        myEvent.SetAssociatedCharacters(AssetController.Instance.PlayersCharacters[i],AssetController.Instance.PlayersCharacters[z]);
        return true;
    }

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        base.Create(parameters, contents);
    }
}
