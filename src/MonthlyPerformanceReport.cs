using UnityEngine;
using System;

/// <summary>
/// Shows the figures of the month that just ended when the month changes, and pauses the game
/// until the window is closed. The events pass whether the game was already paused.
/// </summary>
public class MonthlyPerformanceReport : MonoBehaviour
{
    public static event Action<bool> ShowMonthlyReport;
    public static event Action<bool> HideMonthlyReport;

    public GameObject window;
    public GameObject closeButton;
    public UILabel incomeLabel;
    public UILabel expensesLabel;
    public UILabel balanceLabel;

    private bool _wasPaused;

    void Start()
    {
        AssetController.Instance.Time.MonthChanged += MonthChanged;
        UIEventListener.Get(closeButton).onClick += Close;
        NGUITools.SetActive(window, false);
    }

    void OnDestroy()
    {
        if (AssetController.Instance.Time != null)
            AssetController.Instance.Time.MonthChanged -= MonthChanged;
    }

    private void MonthChanged(MMTime time)
    {
        // Month 1 reports December of the year before.
        int month = time.Month == 1 ? 12 : time.Month - 1;
        int year = time.Month == 1 ? time.Year - 1 : time.Year;
        string currency = " " + Language.Get("CURRENCY_SYMBOL");
        incomeLabel.text = ChiefsOfficeEconomy.CountMonthsIncome(month, year).GetNumberFormat() + currency;
        expensesLabel.text = ChiefsOfficeEconomy.CountMonthsExpenditures(month, year).GetNumberFormat() + currency;
        balanceLabel.text = ChiefsOfficeEconomy.CountMonthsBalance(month, year).GetNumberFormat() + currency;

        _wasPaused = PauseMenu.Instance.GetPauseState();
        PauseMenu.Instance.SetPauseWithoutMenu(true);
        NGUITools.SetActive(window, true);
        if (ShowMonthlyReport != null) ShowMonthlyReport(_wasPaused);
    }

    private void Close(GameObject go)
    {
        NGUITools.SetActive(window, false);
        PauseMenu.Instance.SetPauseWithoutMenu(_wasPaused);
        if (HideMonthlyReport != null) HideMonthlyReport(_wasPaused);
    }
}
