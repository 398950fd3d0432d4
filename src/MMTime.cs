/*
 * Keeps an in-game calendar of 30-day months and 12-month years, stored as string stats in an
 * EntityData under the keys day, month and year. HandleDayChanged advances the date by one day,
 * rolling the day and the month over and raising MonthChanged before DayChanged. SetDayTo30 jumps
 * to the last day of the month. The other members read the stats and derive month abbreviations,
 * the quarter, the previous month and a display string, using twelve localized abbreviations
 * loaded once in the constructor.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// Represents the game's time
public class MMTime
{
	// Public members -----------------------------------

	// Enums

    public enum TimeUnits
    {
        Day,
        Month,
        Year
    }

    public event Action<MMTime> DayChanged;

    public event Action<MMTime> MonthChanged;

    /// <summary>
    /// These reads return -1 when the key is absent, unlike HandleDayChanged, which treats a
    /// missing value as 0.
    /// </summary>
    public int Day { get { return _data.GetAsInt(MMTime.TimeUnits.Day.ToString().ToLower(), -1); } }

    public int Month { get { return _data.GetAsInt(MMTime.TimeUnits.Month.ToString().ToLower(), -1); } }

    public int Year { get { return _data.GetAsInt(MMTime.TimeUnits.Year.ToString().ToLower(), -1); } }




    // Constructors -------------------------------------

    // Creates a time from stored data
    public MMTime(EntityData data) 
	{
        // HandleDayChanged and SetDayTo30 later write straight into this EntityData's
        // StatDictionary.
        _data = data;

        _monthAbbreviations = new string[12];

        for (int i = 0; i < _monthAbbreviations.Length; i++)
        {
            // Keys run from MONTH_SHORT_1 to MONTH_SHORT_12, so index 0 holds month 1; both
            // constructors fill the array the same way.
            _monthAbbreviations[i] = Language.Get("MONTH_SHORT_" + (i + 1));
        }
	}

    // Creates the start time (day 1, month 1, year 1)
    public MMTime()
    {
        // Keys are the lowercased enum names, plus a type entry set to time.
        Dictionary<string, string> stats = new Dictionary<string, string>();
        stats.Add(MMTime.TimeUnits.Day.ToString().ToLower(), "1");
        stats.Add(MMTime.TimeUnits.Month.ToString().ToLower(), "1");
        stats.Add(MMTime.TimeUnits.Year.ToString().ToLower(), "1");
        stats.Add("type", "time");
        _data = new EntityData(stats);

        _monthAbbreviations = new string[12];

        for (int i = 0; i < _monthAbbreviations.Length; i++)
        {
            _monthAbbreviations[i] = Language.Get("MONTH_SHORT_" + (i + 1));
        }
    }

	// Public methods -----------------------------------

	// Increases day by one ==> if day is greater than 30 the day is set to 1 and the month is increased by one
	// and if month is greater than 12 the month is set to 1
	// Be careful! If you change the values of time they will be out of sync!
	public void HandleDayChanged()
	{
        // A missing day reads as 0 here, so the next call stores day 1.
        int day = _data.GetAsInt(MMTime.TimeUnits.Day.ToString().ToLower(), 0);

        // Example: day 30, month 12, year 3 becomes day 1, month 1, year 4, raising MonthChanged
        // and then DayChanged; day 14 only becomes 15 and raises just DayChanged. A day above 30
        // also wraps to 1.
        if (day >= 30)
        {
            // Has chooses between overwriting and adding the key; both paths store the same
            // string.
            if (_data.Has(MMTime.TimeUnits.Day.ToString().ToLower()))
            {
                _data.StatDictionary[MMTime.TimeUnits.Day.ToString().ToLower()] = 1.ToString();
            }
            else
            {
                _data.StatDictionary.Add(MMTime.TimeUnits.Day.ToString().ToLower(), 1.ToString());
            }

            int month = _data.GetAsInt(MMTime.TimeUnits.Month.ToString().ToLower(), 0);

            if (month >= 12)
            {
                // The year is read before the month is reset; a missing year reads as 0 and
                // becomes 1.
                int year = _data.GetAsInt(MMTime.TimeUnits.Year.ToString().ToLower(), 0);

                if (_data.Has(MMTime.TimeUnits.Month.ToString().ToLower()))
                {
                    _data.StatDictionary[MMTime.TimeUnits.Month.ToString().ToLower()] = 1.ToString();
                }
                else
                {
                    _data.StatDictionary.Add(MMTime.TimeUnits.Month.ToString().ToLower(), 1.ToString());
                }

                if (_data.Has(MMTime.TimeUnits.Year.ToString().ToLower()))
                {
                    _data.StatDictionary[MMTime.TimeUnits.Year.ToString().ToLower()] = (year + 1).ToString();
                }
                else
                {
                    _data.StatDictionary.Add(MMTime.TimeUnits.Year.ToString().ToLower(), (year + 1).ToString());
                }

            }
            else
            {
                if (_data.Has(MMTime.TimeUnits.Month.ToString().ToLower()))
                {
                    _data.StatDictionary[MMTime.TimeUnits.Month.ToString().ToLower()] = (month + 1).ToString();
                }
                else
                {
                    _data.StatDictionary.Add(MMTime.TimeUnits.Month.ToString().ToLower(), (month + 1).ToString());
                }
            }

            // MonthChanged fires on every wrap of the day, including a year change, and before
            // DayChanged, so its handlers already see day 1.
            if (MonthChanged != null)
            {
                MonthChanged(this);
            }
        }
        else
        {
            if (_data.Has(MMTime.TimeUnits.Day.ToString().ToLower()))
            {
                _data.StatDictionary[MMTime.TimeUnits.Day.ToString().ToLower()] = (day + 1).ToString();
            }
            else
            {
                _data.StatDictionary.Add(MMTime.TimeUnits.Day.ToString().ToLower(), (day + 1).ToString());
            }
        }

        if (DayChanged != null)
        {
            DayChanged(this);
        }
	}

    // Returns the abbeviation for a month
    public string GetMonthAbbreviation(int month)
    {
        // Months outside 1 to 12, such as the -1 that a missing month yields, log an error and
        // return an empty string.
        if (month < 1 || month > 12)
        {
            Debug.LogError("Parameter \"month\" has an illigal value. Value has to be between 1 and 12.");
            return string.Empty;
        }
        return _monthAbbreviations[month - 1];
    }

    // Returns the number of a month by its abbreviation
    public int GetMonthNumberByAbbreviation(string abbreviation)
    {
        // Convert abbreviation into lower letters
        string abb = abbreviation.ToLower();

        // Returns the first month whose abbreviation contains the text, ignoring case, or 0 when
        // none does, because FindIndex gives -1; an empty string matches month 1.
        return System.Array.FindIndex(_monthAbbreviations, i => i.IndexOf(abb, StringComparison.CurrentCultureIgnoreCase) >= 0) + 1;
    }

    // Returns quarter
    public int GetQuarter()
    {
        // Integer division groups months in threes: month 5 gives 4 / 3 + 1 = 2, and month 12
        // gives 4.
        return Mathf.FloorToInt((Month - 1) / 3) + 1;
    }

	public override string ToString()
	{
        // Prints the month abbreviation first, then the day, with no year.
        return String.Format("{1} {0}", Day, this.GetMonthAbbreviation(Month));
	}

	// This sets the day to 30! Only for treasury incomes and outgoings
	public void SetDayTo30()
	{
        // Unlike HandleDayChanged, this raises only DayChanged and never MonthChanged; the next
        // HandleDayChanged then moves to day 1 of the following month.
        if (_data.Has(MMTime.TimeUnits.Day.ToString().ToLower()))
        {
            _data.StatDictionary[MMTime.TimeUnits.Day.ToString().ToLower()] = 30.ToString();
        }
        else
        {
            _data.StatDictionary.Add(MMTime.TimeUnits.Day.ToString().ToLower(), 30.ToString());
        }

        if (DayChanged != null)
        {
            DayChanged(this);
        }
	}

    public void GetPreviousMonth(out int month, out int year)
    {
        // January wraps to December of the year before, so month 1 of year 1 gives month 12 of
        // year 0.
        if (this.Month == 1)
        {
            month = 12;
            year = this.Year - 1;
        }
        else
        {
            month = this.Month - 1;
            year = this.Year;
        }
    }

    public bool IsFirstDayOfMonth
    {
        get { return Day == 1; }
    }

	// Private members ----------------------------------
    private EntityData _data; 

    // Stores the abbreviations of the month
    private string[] _monthAbbreviations;
}
