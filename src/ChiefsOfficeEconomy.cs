using UnityEngine;

/**
 * Simple calculation's to show the economic balance of money for the player.
 * also has methods for calculating the income and expenses so that they can be shown
 * on the EconomyPointsWindow items.
 */
public class ChiefsOfficeEconomy : MonoBehaviour {

    /// <summary>
    /// These are NGUI colour markup prefixes for the balance text.
    /// </summary>
    private string negativeColor = "[9f341b]";
    private string positiveColor = "[00FF00]";

    void OnEnable()
    {
        SetTotalLabel();

        SetBalanceLabel();
    }

    /**
     * Set the values to the labels
     * */
    void SetTotalLabel()
    {
        Transform temp = transform.FindByName("Total");
        if (temp != null)
        {
            UILabel label = temp.FindComponent<UILabel>("LabelSum", false);
            if (label != null)
            {
                // The total is the current funds plus this month's balance. For example, funds of
                // 50000 and a balance of -3000 show 47000.
                float value = GetCurrentMonthsTotal() + CountMonthsBalance();                
                label.text = value.GetNumberFormat() + " " + Language.Get("CURRENCY_SYMBOL");
            }
            else
            {
                Debug.LogError("Couldn't find a sun label!");
            }

        }
    }

    /**
     * Sets the value to balance label
     * */
    void SetBalanceLabel()
    {
        Transform temp = transform.FindByName("Balance");
        if (temp != null)
        {
            UILabel label = temp.FindComponent<UILabel>("LabelBalance", false);
            if (label != null)
            {
                float value = CountMonthsBalance();

                string colorFormat = "[FFFFFF]";
                // A balance of exactly zero stays white.
                if(value < 0)
                {
                    colorFormat = negativeColor;
                }
                else if(value > 0)
                {
                    colorFormat = positiveColor;
                }

                // "[CCCCCC]" switches the currency symbol to grey after the coloured value.
                label.text = colorFormat + value.GetNumberFormat() + "[CCCCCC] " + Language.Get("CURRENCY_SYMBOL");
            }
            else
            {
                Debug.LogError("Couldn't find a sun label!");
            }

        }
    }

    /**
     * Count the economic balance (= income - expenses).
     * If it returns negative value, then the player lost money. If the value is positive then the player gained money
     * @returns float - value of difference between expense and income
     * */
    public static float CountMonthsBalance(int month = -1, int year = -1)
    {
        int m;
        int y;

        // m and y are not used below. The raw month and year are passed on, so each callee
        // resolves -1 itself.
        CheckDate(month, year, out m, out y);

        float totalIncome = CountMonthsIncome(month, year);
        float totalExpenditure = CountMonthsExpenditures(month, year);

        // For example, income of 12000 and expenses of 15000 give -3000.
        return totalIncome - totalExpenditure;
    }

    /**
     * Count the monthly payments, is monthly allowance - salaries
     * @returns float - value of difference between monthly allowance and salaries
     * */
    public static float CountMonthlyPayments(int month = -1, int year = -1)
    {
        int m;
        int y;

        CheckDate(month, year, out m, out y);
        float monthlyAllowance = GetMonthlyAllowance(month, year);
        float salaries = GetMonthSalaries(month, year);

        // For example, an allowance of 20000 and salaries of 14000 give 6000.
        return monthlyAllowance - salaries;
    }

    /**
     * Count the incomes for this month, monthly allowances + mission rewards + item sales
     * @returns float - total income of the month
     * */
    public static float CountMonthsIncome(int month = -1, int year = -1)
    {
        int m;
        int y;
        bool isEmpty = false;
        CheckDate(month, year, out m, out y);

        // isEmpty is overwritten by each call and never read.
        float monthlyAllowance = AssetController.Instance.Economy.GetTransactionData(m, y, PlayerEconomy.TransactionType.MonthlyAllowance, out isEmpty);
        float missionIncome = AssetController.Instance.Economy.GetTransactionData(m, y, PlayerEconomy.TransactionType.MissionIncome, out isEmpty);
        float itemSales = AssetController.Instance.Economy.GetTransactionData(m, y, PlayerEconomy.TransactionType.ItemSales, out isEmpty);
        
        // This sums the monthly allowance, mission income and item sales.
        return monthlyAllowance + missionIncome + itemSales;
    }

    /**
     * Count the expenses for this month, salaries + vehicle purchases + prop purchases
     * @returns float - total expenses of the month
     * */
    public static float CountMonthsExpenditures(int month = -1, int year = -1)
    {        
        int m;
        int y;
        bool isEmpty = false;
        CheckDate(month, year, out m, out y);

        float salaries = AssetController.Instance.Economy.GetTransactionData(m, y, PlayerEconomy.TransactionType.Salaries, out isEmpty);
        float vehiclePurchases = AssetController.Instance.Economy.GetTransactionData(m, y, PlayerEconomy.TransactionType.VehiclePurchases, out isEmpty);
        float propPurchases = AssetController.Instance.Economy.GetTransactionData(m, y, PlayerEconomy.TransactionType.PropPurchases, out isEmpty);
        
        // This sums salaries, vehicle purchases and prop purchases.
        return salaries + vehiclePurchases + propPurchases;        
    }

    /**
     * Get staff wages
     * @returns float - salaries of the month
     * */
    public static float GetMonthSalaries(int month = -1, int year = -1)
    {        
        int m;
        int y;
        bool isEmpty = false;
        CheckDate(month, year, out m, out y);

        float salaries = AssetController.Instance.Economy.GetTransactionData(m, y, PlayerEconomy.TransactionType.Salaries, out isEmpty);

        return salaries;
    }

    /**
     * Get organisation monthly allowance
     * @returns float - monthly allowance of the month
     * */
    public static float GetMonthlyAllowance(int month = -1, int year = -1)
    {    
        int m;
        int y;
        bool isEmpty = false;
        CheckDate(month, year, out m, out y);

        float monthlyAllowance = AssetController.Instance.Economy.GetTransactionData(m, y, PlayerEconomy.TransactionType.MonthlyAllowance, out isEmpty);

        return monthlyAllowance;
    }

    /**
     * Get the total balance of current month
     * @returns float - current balance of the player's funds
     * */
    public static float GetCurrentMonthsTotal()
    {   
        // This is the live fund balance, not a figure for any particular month.
        return AssetController.Instance.Economy.CheckBalance();
    }

    /**
     * Function for saving code. Makes sure that the month and year is mind it even if they are set to default i.e. -1.
     * @params month - Month as int
     * @params year - Year as int
     * @out params currentMonth - Processed month as int. Equals current month if param month was -1.
     * @out params currentYear - Processed year as int. Equals current year if param year was -1.
     * */
    private static void CheckDate(int month, int year, out int currentMonth, out int currentYear)
    {
        // Only -1 means the current month or year. Any other value is passed on unchecked.
        if (month == -1)
        {
            currentMonth = AssetController.Instance.Time.Month;
        }
        else
        {
            currentMonth = month;
        }

        if (year == -1)
        {
            currentYear = AssetController.Instance.Time.Year;
        }
        else
        {
            currentYear = year;
        }
    }
}
