/*
 * Keeps the status bar labels in step with game state: personnel count, vehicle count, experience
 * level, funds, date and maintenance level. Start builds the quarter names and logs errors for
 * unassigned labels or tooltip objects. It then subscribes each label updater to its game event
 * and calls each updater once so the labels show current values at once. Last, it attaches the
 * localized tooltips. OnDestroy removes the same seven handlers, so additions and removals must
 * stay in pairs.
 */
using UnityEngine;

public class MMStatusBar : MonoBehaviour {
	public UILabel personnelLabel;
	public UILabel vehicleLabel;
	public UILabel experienceLabel;
	public UILabel moneyLabel;
	public UILabel dateLabel;
	public UILabel maintenanceLabel;

	public GameObject personnelTooltip;
	public GameObject vehiclesTooltip;
	public GameObject rankTooltip;
	public GameObject moneyTooltip;
	public GameObject dateTooltip;
	public GameObject maintenanceTooltip;
	public int tooltipWidth;
	public Vector2 tooltipOffset;
	
	
	public string[] quarterAbbreviationKeys;
	private string[] _quarterAbbreviations;
	
	void Start () {
		// Must run before UpdateDayLabel below, which indexes _quarterAbbreviations.
		SetupQuarterAbbreviationsTable();
		
		// These checks only log and Start carries on, so a missing label throws when its updater
		// first runs.
		if (!CheckUILLabels()) {
			Debug.LogError("Some of UILabels are null. Drag correct UILabels from MMStatusBar > Panel > StatusBar > Labels to this script.");
		}
		if (!CheckTooltipObjects()) {
			Debug.LogError("Some of tooltip GameObjects are null. " +
			               "Drag correct Tooltip GameObjects from MMStatusBar > Panel > StatusBar > Tooltips to this script.");
		}

		// Add listeners
		AssetController.Instance.Time.DayChanged += UpdateDayLabel;
		// All handlers are removed in OnDestroy.
		AssetController.Instance.Economy.fundsChanged += UpdateFundsLabel;
		AssetController.Instance.CharacterHired += UpdatePersonnelLabel;
		AssetController.Instance.VehicleBoughtOrSold += UpdateVehicleLabel;
		// VehicleAwarded is static, so this handler stays attached beyond this object unless
		// OnDestroy removes it.
		ExperienceLevel.VehicleAwarded += UpdateVehicleLabel;
		AssetController.Instance.CurrentPlayerData.playerRankChanged += UpdatePlayerRankLabel;
		Ticker.Instance.tick += UpdateMaintenanceLabel;
		
		// These first calls fill every label now instead of waiting for each event to fire.
		UpdateDayLabel(AssetController.Instance.Time);
		UpdateFundsLabel(AssetController.Instance.Economy);
		UpdatePersonnelLabel();
		UpdateVehicleLabel();
		UpdatePlayerRankLabel(AssetController.Instance.CurrentPlayerData);
		UpdateMaintenanceLabel(Ticker.Instance);

		CreateTooltips();
	}
	
	void UpdatePlayerRankLabel(PlayerData playerData) {
		int experienceLevel = playerData.ExperienceLevel;
		experienceLabel.text = experienceLevel.ToString();
	}
	
	void UpdateVehicleLabel() {
		int numberOfOwnedVehicles = AssetController.Instance.PlayersVehicles.Count;
		// For example, 3 owned vehicles with a maximum of 10 shows "3/10".
		vehicleLabel.text = numberOfOwnedVehicles.ToString() + "/" + Config.MaxNumberOfVehicles.ToString();
	}
	
	void UpdatePersonnelLabel() {
		int numberOfHiredCharacters = AssetController.Instance.PlayersCharacters.Count;
		personnelLabel.text = numberOfHiredCharacters.ToString();
	}

	
	void UpdateFundsLabel(PlayerEconomy economy) {
		float balance = economy.CheckBalance();
		moneyLabel.text = CultureFormat.GetNumberFormat(balance) + " " + Language.Get("CURRENCY_SYMBOL");
	}

	void UpdateMaintenanceLabel(Ticker tick) {
		// The "00" format pads to at least two digits, e.g. 7 becomes "07", while 123 stays "123".
		maintenanceLabel.text = AssetController.Instance.Station.GetMaintenanceLevel().ToString("00");
	}
	
	void UpdateDayLabel(MMTime time) {
		int day = time.Day;
		int month = time.Month;
		string monthAbbreviation = time.GetMonthAbbreviation(month);
		int quarter = time.GetQuarter();
		// GetQuarter's 1 to 4 maps to indexes 0 to 3; with default names, day 5 of a first-quarter
		// month shows "<month> 5 / Q1". Any other quarter value throws IndexOutOfRangeException.
		dateLabel.text = monthAbbreviation + " " + day.ToString() + " / " + _quarterAbbreviations[quarter - 1];
	}
	
	void CreateTooltips() {
		// Every tooltip shares the same offset and width and gets its text from a localization
		// key.
		GUIHelper.Instance.CreateTooltip(personnelTooltip, Language.Get("MM_STATUSBAR_TOOLTIP_PERSONNEL"), tooltipOffset, null, tooltipWidth, false);
		GUIHelper.Instance.CreateTooltip(vehiclesTooltip, Language.Get("MM_STATUSBAR_TOOLTIP_VEHICLES"), tooltipOffset, null, tooltipWidth, false);
		GUIHelper.Instance.CreateTooltip(rankTooltip, Language.Get("MM_STATUSBAR_TOOLTIP_RANK"), tooltipOffset, null, tooltipWidth, false);
		GUIHelper.Instance.CreateTooltip(moneyTooltip, Language.Get("MM_STATUSBAR_TOOLTIP_MONEY"), tooltipOffset, null, tooltipWidth, false);
		GUIHelper.Instance.CreateTooltip(dateTooltip, Language.Get("MM_STATUSBAR_TOOLTIP_DATE"), tooltipOffset, null, tooltipWidth, false);
		GUIHelper.Instance.CreateTooltip(maintenanceTooltip, Language.Get("MM_STATUSBAR_TOOLTIP_MAINTENANCE"), tooltipOffset, null, tooltipWidth, false);
	}
	
	void OnDestroy() {
		// Remove listeners
		AssetController.Instance.Time.DayChanged -= UpdateDayLabel;
		AssetController.Instance.Economy.fundsChanged -= UpdateFundsLabel;
		AssetController.Instance.CharacterHired -= UpdatePersonnelLabel;
		AssetController.Instance.VehicleBoughtOrSold -= UpdateVehicleLabel;
		ExperienceLevel.VehicleAwarded -= UpdateVehicleLabel;
		AssetController.Instance.CurrentPlayerData.playerRankChanged -= UpdatePlayerRankLabel;
		Ticker.Instance.tick -= UpdateMaintenanceLabel;
	}

	/// <summary>
	/// Returns true, if all UILabels are set. Returns false, if any is unset or null.
	/// </summary>
	bool CheckUILLabels () {
		return personnelLabel != null && vehicleLabel != null && experienceLabel != null && moneyLabel != null && dateLabel != null && maintenanceLabel != null;
	}
	
	/// <summary>
	/// Returns true, if all tooltip GameObjects are set. Return false, if any is null;
	/// </summary>
	/// <returns>
	/// The tooltip objects.
	/// </returns>
	bool CheckTooltipObjects () {
		return personnelTooltip != null && vehiclesTooltip != null && rankTooltip != null && moneyTooltip != null && dateTooltip != null && maintenanceTooltip != null; 
	}
	
	void SetupQuarterAbbreviationsTable () {
		_quarterAbbreviations = new string[4];
		// Only an array of exactly four keys is used; any other length falls back to Q1 through Q4
		// for every slot.
		if (quarterAbbreviationKeys.Length == 4) {
			for (int i = 0; i < quarterAbbreviationKeys.Length; i++) {
				if (!string.IsNullOrEmpty(quarterAbbreviationKeys[i])) {
					// Each null or empty key falls back on its own, e.g. index 2 becomes "Q3".
					_quarterAbbreviations[i] = Language.Get(quarterAbbreviationKeys[i]);
				} else {
					// Key is empty, use default value
					_quarterAbbreviations[i] = "Q" + (i+1).ToString();
				}
			}
		} else {
			for (int i = 0; i < 4; i++) {
				_quarterAbbreviations[i] = "Q" + (i+1).ToString();
			}
		}
	}
}
