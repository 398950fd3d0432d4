using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The player's funds and the month's transactions by type, kept in one saved entity of type
/// "funds". A transaction is stored under its type, month and year, e.g. "Salaries_3_1".
/// </summary>
public class PlayerEconomy
{
    public enum TransactionType
    {
        MonthlyAllowance,
        MissionIncome,
        ItemSales,
        Salaries,
        VehiclePurchases,
        PropPurchases
    }

    private const string FundsKey = "funds";

    private EntityData _data;

    public event Action<PlayerEconomy> fundsChanged;

    // Creates empty funds
    public PlayerEconomy()
    {
        Dictionary<string, string> stats = new Dictionary<string, string>();
        stats.Add("type", "funds");
        stats.Add(FundsKey, "0");
        _data = new EntityData(stats);
    }

    // Creates the funds from stored data
    public PlayerEconomy(EntityData data)
    {
        _data = data;
    }

    public float CheckBalance()
    {
        return _data.GetAsFloat(FundsKey, 0f);
    }

    /// <summary>
    /// True when the funds cover the amount.
    /// </summary>
    public bool CheckBalance(float amount)
    {
        return CheckBalance() >= amount;
    }

    public void AddFunds(float amount)
    {
        SetFunds(CheckBalance() + amount);
    }

    public void SubstractFunds(float amount)
    {
        SetFunds(CheckBalance() - amount);
    }

    private void SetFunds(float funds)
    {
        _data.Add(FundsKey, funds.ToString());
        if (fundsChanged != null) fundsChanged(this);
    }

    /// <summary>
    /// isEmpty tells that nothing was recorded for that month, in which case 0 is returned.
    /// </summary>
    public float GetTransactionData(int month, int year, TransactionType type, out bool isEmpty)
    {
        string key = TransactionKey(month, year, type);
        isEmpty = !_data.Has(key);
        return _data.GetAsFloat(key, 0f);
    }

    public void SetTransactionData(int month, int year, TransactionType type, float amount)
    {
        _data.Add(TransactionKey(month, year, type), amount.ToString());
    }

    // Increase and Decrease change the current month's figure.
    public void IncreaseTransactionData(TransactionType type, float amount)
    {
        MMTime time = AssetController.Instance.Time;
        bool isEmpty;
        SetTransactionData(time.Month, time.Year, type, GetTransactionData(time.Month, time.Year, type, out isEmpty) + amount);
    }

    public void DecreaseTransactionData(TransactionType type, float amount)
    {
        IncreaseTransactionData(type, -amount);
    }

    private static string TransactionKey(int month, int year, TransactionType type)
    {
        return type.ToString() + "_" + month + "_" + year;
    }
}
