/*
 * Action that subtracts the fixed amount from the economy's funds, then runs the inherited
 * EventAction run.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class SubstractMoney : EventAction
{
    public int amount;

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        amount = int.Parse(parameters["amount"]);
    }

    public override IEnumerator Run()
    {
        AssetController.Instance.Economy.SubstractFunds(amount);

        yield return Ticker.Instance.StartCoroutine(base.Run());
    }
}
