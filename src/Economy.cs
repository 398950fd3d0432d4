/*
 * Handles the monthly budget: on each month change it credits an allowance based on the player's
 * experience level, then pays the summed salaries of the player's characters. Both are recorded as
 * transactions for the current month and year.
 */
using UnityEngine;

public class Economy : MonoBehaviour
{
  public Economy()
  {
  }

  private void Start()
  {
    AssetController.Instance.Time.MonthChanged += MonthChanged;
  }

  private void OnDisable()
  {
    // Unsubscribing here pairs with the subscription in Start, so a disabled component stops
    // receiving month changes.
    AssetController.Instance.Time.MonthChanged -= this.MonthChanged;
  }

  private void MonthChanged(MMTime obj)
  {
    this.ReceiveMonthlyPayment();
    this.PaySalaries();
  }

  private void ReceiveMonthlyPayment()
  {
    int experienceLevel = AssetController.Instance.CurrentPlayerData.ExperienceLevel;
    float amount = Config.CountMonthlyPayment(experienceLevel);
    AssetController.Instance.Economy.AddFunds(amount);
    AssetController.Instance.Economy.SetTransactionData(AssetController.Instance.Time.Month, AssetController.Instance.Time.Year, PlayerEconomy.TransactionType.MonthlyAllowance, amount);
    Config.Print("Received monthly payment: " + amount.ToString());
  }

  private void PaySalaries()
  {
    float amount = 0.0f;
    // Each character's salary comes from its rank level, so promotions raise this total.
    foreach (var character in AssetController.Instance.PlayersCharacters)
    {
      amount += character.Salary;
    }
    AssetController.Instance.Economy.SetTransactionData(AssetController.Instance.Time.Month, AssetController.Instance.Time.Year, PlayerEconomy.TransactionType.Salaries, amount);
    AssetController.Instance.Economy.SubstractFunds(amount);
  }
}
