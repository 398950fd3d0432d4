/*
 * Action that takes amount times the current number of player characters from funds, then runs the
 * inherited EventAction run. For example, 4 characters and amount 50 remove 200.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class GiveBonusToAllEmplyees : EventAction
{
    public int amount;

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        amount = int.Parse(parameters["amount"]);
    }

    public override IEnumerator Run()
    {
        AssetController.Instance.Economy.SubstractFunds(AssetController.Instance.PlayersCharacters.Count * amount);

        yield return Ticker.Instance.StartCoroutine(base.Run());
    }
}
