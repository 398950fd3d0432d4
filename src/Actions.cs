/*
 * Event actions parsed from key/value parameters: one adds funds, one shifts a named stat on a set
 * of characters, and one stores a global value. Create reads the parameters first; Run then
 * applies the change and, for the two EventAction subclasses, runs any sub-instructions through
 * base.Run afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class AddMoney : EventAction
{
   public int amount;

   public AddMoney()
    {
    }

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        // A missing "amount" throws KeyNotFoundException and a non-integer value throws
        // FormatException, so a malformed action fails at creation.
        this.amount = int.Parse(parameters["amount"]);
    }

    public override IEnumerator Run()
    {
        UnityEngine.Debug.Log("Yo dawg, I head you like money, so I added some " + this.amount + " worth of cash.");
        AssetController.Instance.Economy.AddFunds(this.amount);
        // Sub-instructions start only after the funds are added.
        yield return Ticker.Instance.StartCoroutine(base.Run());
    }
}

public class ChangeCharacterValue : CharacterAction
{
   public float amount;
   public string variable;

   public ChangeCharacterValue()
    {
    }

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        base.Create(parameters, contents);
        this.amount = float.Parse(parameters["amount"]);
        this.variable = parameters["variable"].Trim();
    }

    protected override IEnumerator Run(Character[] all)
    {
        UnityEngine.Debug.Log(all.Length);
        // Every character in the array is changed.
        foreach (Character character in all)
        {
            // The cast truncates toward zero, so an amount of 2.7 changes the stat by 2 and -0.5
            // by 0; false means the stat is missing or not an integer.
            if (!character.ChangeValue(this.variable, (int)this.amount))
            {
                UnityEngine.Debug.LogError("Character " + character.LastName + " has no variable called " + this.variable);
            }
        }
        yield return null;
    }
}

public class ChangeGlobalValue : EventAction
{
    public float amount;
    public string variable;

    public ChangeGlobalValue()
    {
    }

    public override void Create(Dictionary<string, string> parameters, string contents)
    {
        this.amount = float.Parse(parameters["amount"]);
        this.variable = parameters["variable"].Trim();
    }

    public override IEnumerator Run()
    {
        AssetController.Instance.SetGlobalValue(this.variable, this.amount.ToString());
        yield return Ticker.Instance.StartCoroutine(base.Run());
    }
}
