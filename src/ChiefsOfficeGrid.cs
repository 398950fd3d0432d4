/*
 * Builds a vertical list of UI rows under this object, whose contents depend on gridType: the
 * player's characters, the player's vehicles, or this month's income or expenditure figures.
 * OnEnable creates the rows from AssetController data. For personnel and vehicles it then sorts
 * them into an ordered list of pairs, and RepositionGrid lays that list out; economy rows are laid
 * out in the order they were added. OnDisable destroys every row and clears the collections, so
 * each enable rebuilds the grid from current data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class ChiefsOfficeGrid : MonoBehaviour
{
	/// <summary>
	/// Set in the inspector; it picks which branch runs in OnEnable, OnDisable, Sort and
	/// RepositionGrid.
	/// </summary>
	public enum GridType
	{
		Personnel = 0,
		Vehicle,
		EconomyIncome,
		EconomyExpenditures,
	}

	/// <summary>
	/// The first twelve values apply only to personnel grids and the last six only to vehicle
	/// grids; passing a value from the other group logs an error and leaves the ordered list
	/// untouched.
	/// </summary>
	public enum SortBy
	{
		NameAscending = 0,
		NameDescending,
		ProfessionAscending,
		ProfessionDescending,
		RankAscending,
		RankDescending,
		AssignmentAscending,
		AssignmentDescending,
		SalaryAscending,
		SalaryDescending,
		AgeAscending,
		AgeDescending,

		IDAscending,
		IDDescending,
		TypeAscending,
		TypeDescending,
		TankCapacityAscending,
		TankCapacityDescending
	}

	/// <summary>
	/// Written by Sort and read back through GetCurrentSortByType.
	/// </summary>
	public SortBy _currentSortByType;
	public GameObject gridItemPrefab;
	public GridType gridType;
	/// <summary>
	/// Maps each unit to its row object; Dictionary.Add throws if the same unit is added twice.
	/// </summary>
	private readonly Dictionary<Character, GameObject> _gridPersonnelItems = new Dictionary<Character, GameObject>();
	private readonly Dictionary<Vehicle, GameObject> _gridVehicleItems = new Dictionary<Vehicle, GameObject>();
	/// <summary>
	/// Ordered snapshot rebuilt by each personnel sort and walked by RepositionGrid; it is null
	/// until the first Sort call.
	/// </summary>
	private List<KeyValuePair<Character, GameObject>> _gridPersonnelItemList;
	private List<KeyValuePair<Vehicle, GameObject>> _gridVehicleItemList;
	/// <summary>
	/// Recreated on every enable of an economy grid and filled in creation order.
	/// </summary>
	private List<GameObject> _economyItems;

	/// <summary>
	/// Removes any children already under the grid so that only rows created by this component are
	/// shown; Destroy takes effect at the end of the frame.
	/// </summary>
	private void Awake()
	{
		if (transform.childCount > 0)
		{
			foreach (Transform child in transform)
				Destroy(child.gameObject);
		}
	}

	private void OnEnable()
	{
		if (gridType == GridType.Personnel)
		{
			InitializePersonnelGrid();
			// The sort must run before layout because it builds the list that RepositionGrid
			// walks; by default rows are ordered by last name, then first name.
			Sort(SortBy.NameAscending);
		}
		else if (gridType == GridType.Vehicle)
		{
			InitializeVehicleGrid();
			// The default order is the "type-number" ID text shown in the first column.
			Sort(SortBy.IDAscending);
		}
		else if (gridType == GridType.EconomyIncome)
		{
			_economyItems = new List<GameObject>();
			InitializeEconomyIncomeGrid();
			// Economy rows are never sorted, so layout follows the order the Initialize method
			// added them.
			RepositionGrid();
		}
		else if (gridType == GridType.EconomyExpenditures)
		{
			_economyItems = new List<GameObject>();
			InitializeEconomyExpendituresGrid();
			RepositionGrid();
		}
	}

	private void OnDisable()
	{
		if (gridType == GridType.Personnel)
		{
			// Every row object is destroyed and both collections are emptied, so the next OnEnable
			// does not add rows on top of stale ones or hit duplicate dictionary keys.
			_gridPersonnelItemList.Clear();
			foreach (var item in _gridPersonnelItems.Values)
				Destroy(item);
			_gridPersonnelItems.Clear();
		}
		else if (gridType == GridType.Vehicle)
		{
			_gridVehicleItemList.Clear();
			foreach (var item in _gridVehicleItems.Values)
				Destroy(item);
			_gridVehicleItems.Clear();
		}
		else if (gridType == GridType.EconomyExpenditures || gridType == GridType.EconomyIncome)
		{
			foreach (var item in _economyItems)
				Destroy(item);
			_economyItems.Clear();
		}
	}

	private void InitializePersonnelGrid()
	{
		foreach (var character in AssetController.Instance.PlayersCharacters)
		{
			InitializePersonnelGridItem(character);
		}
	}

	private void InitializeVehicleGrid()
	{
		foreach (var vehicle in AssetController.Instance.PlayersVehicles)
		{
			InitializeVehicleGridItem(vehicle);
		}
	}

	private GameObject InstantiateGridItem()
	{
		// Setting transform.parent keeps the world scale, so localScale is reset to one to undo
		// any scaling inherited from the parent UI.
		var gridItem = Instantiate(gridItemPrefab) as GameObject;
		gridItem.transform.parent = gameObject.transform;
		gridItem.transform.localScale = Vector3.one;
		return gridItem;
	}

	private bool SetLabel(GameObject go, string labelName, string text)
	{
		// Looks the label up by child name; if it is missing, an error is logged and false is
		// returned, and the row keeps the prefab's text because the callers ignore the result.
		UILabel label = go.transform.FindComponent<UILabel>(labelName, false);
		if (label == null)
		{
			Debug.LogError("Couldn't find label called " + labelName);
			return false;
		}

		label.text = text;
		return true;
	}

	private void InitializeEconomyIncomeGrid()
	{
		// monthly allowance
		bool profit;
		// All figures are for the current month and year from AssetController's clock; the profit
		// flag returned through out is not used.
		float salaries = AssetController.Instance.Economy.GetTransactionData(AssetController.Instance.Time.Month,
			AssetController.Instance.Time.Year,
			PlayerEconomy.TransactionType.MonthlyAllowance,
			out profit);

		InitializeEconomyGridItem(Language.Get("MM_CHEIFSOFFICE_ECONOMY_INCOME_MONTHLYALLOWANCE"),
			CultureFormat.GetNumberFormat(salaries) + " " + Language.Get("CURRENCY_SYMBOL"));

		// mission income
		var missionIncome = AssetController.Instance.Economy.GetTransactionData(AssetController.Instance.Time.Month,
			AssetController.Instance.Time.Year,
			PlayerEconomy.TransactionType.MissionIncome,
			out profit);

		InitializeEconomyGridItem(Language.Get("MM_CHEIFSOFFICE_ECONOMY_INCOME_MISSIONINCOME"),
			CultureFormat.GetNumberFormat(missionIncome) + " " + Language.Get("CURRENCY_SYMBOL"));

		// item sales
		var itemSales = AssetController.Instance.Economy.GetTransactionData(AssetController.Instance.Time.Month,
			AssetController.Instance.Time.Year,
			PlayerEconomy.TransactionType.ItemSales,
			out profit);

		InitializeEconomyGridItem(Language.Get("MM_CHEIFSOFFICE_ECONOMY_INCOME_ITEMSALES"),
			CultureFormat.GetNumberFormat(itemSales) + " " + Language.Get("CURRENCY_SYMBOL"));

		// This row always shows zero.
		var other = 0f;

		InitializeEconomyGridItem(Language.Get("MM_CHEIFSOFFICE_ECONOMY_INCOME_OTHER"),
			CultureFormat.GetNumberFormat(other) + " " + Language.Get("CURRENCY_SYMBOL"));
	}

	private void InitializeEconomyExpendituresGrid()
	{
		// salaries
		bool profit;
		// Reads the same month and year as the income grid, for the expenditure transaction types.
		float salaries = AssetController.Instance.Economy.GetTransactionData(AssetController.Instance.Time.Month,
			AssetController.Instance.Time.Year,
			PlayerEconomy.TransactionType.Salaries,
			out profit);

		InitializeEconomyGridItem(Language.Get("MM_CHEIFSOFFICE_ECONOMY_INCOME_SALARIES"),
			CultureFormat.GetNumberFormat(salaries) + " " + Language.Get("CURRENCY_SYMBOL"));

		// vehicle purchases
		var vehiclePurchases = AssetController.Instance.Economy.GetTransactionData(AssetController.Instance.Time.Month,
			AssetController.Instance.Time.Year,
			PlayerEconomy.TransactionType.VehiclePurchases,
			out profit);

		InitializeEconomyGridItem(Language.Get("MM_CHEIFSOFFICE_ECONOMY_INCOME_VEHICLEPURCHASES"),
			CultureFormat.GetNumberFormat(vehiclePurchases) + " " + Language.Get("CURRENCY_SYMBOL"));

		// item purchases
		var itemPurchases = AssetController.Instance.Economy.GetTransactionData(AssetController.Instance.Time.Month,
			AssetController.Instance.Time.Year,
			PlayerEconomy.TransactionType.PropPurchases,
			out profit);

		InitializeEconomyGridItem(Language.Get("MM_CHEIFSOFFICE_ECONOMY_INCOME_PROPPURCHASES"),
			CultureFormat.GetNumberFormat(itemPurchases) + " " + Language.Get("CURRENCY_SYMBOL"));
	}

	/// <summary>
	/// Fills the "0HeadLine" and "1Sum" labels, then appends the row so RepositionGrid stacks it
	/// after the rows added before it.
	/// </summary>
	private void InitializeEconomyGridItem(string headline, string value)
	{
		var go = InstantiateGridItem();
		SetLabel(go, "0HeadLine", headline);
		SetLabel(go, "1Sum", value);

		_economyItems.Add(go);
	}

	/// <summary>
	/// The choice is recorded even when it does not fit the grid type, and the grid is repositioned
	/// either way.
	/// </summary>
	private void Sort(SortBy sortBy)
	{
		_currentSortByType = sortBy;

		if (gridType == GridType.Personnel)
		{
			SortPersonnel(sortBy);
		}
		else if (gridType == GridType.Vehicle)
		{
			SortVehicles(sortBy);
		}

		RepositionGrid();
	}

	private void SortVehicles(SortBy sortBy)
	{
		switch (sortBy)
		{
			case SortBy.IDAscending:
				// The key is the same text as the ID column: UnitType, a dash and VehicleId padded
				// to two digits (7 becomes "07"), so numbers up to 99 in the same type compare in
				// numeric order.
				_gridVehicleItemList = _gridVehicleItems.OrderBy(arg => arg.Key.UnitType + "-" + arg.Key.VehicleId.ToString("D2")).ToList();
				break;
			case SortBy.IDDescending:
				_gridVehicleItemList = _gridVehicleItems.OrderByDescending(arg => arg.Key.UnitType + "-" + arg.Key.VehicleId.ToString("D2")).ToList();
				break;
			case SortBy.TankCapacityAscending:
				_gridVehicleItemList = _gridVehicleItems.OrderBy(arg => arg.Key.Watertank.ToString()).ToList();
				break;
			case SortBy.TankCapacityDescending:
				_gridVehicleItemList = _gridVehicleItems.OrderByDescending(arg => arg.Key.Watertank.ToString()).ToList();
				break;
			case SortBy.TypeAscending:
				// Type ordering uses the vehicle Name, which is the text shown in the "1LabelType"
				// column.
				_gridVehicleItemList = _gridVehicleItems.OrderBy(arg => arg.Key.Name).ToList();
				break;
			case SortBy.TypeDescending:
				_gridVehicleItemList = _gridVehicleItems.OrderByDescending(arg => arg.Key.Name).ToList();
				break;
			default:
				Debug.LogError("Can't sort by " + sortBy);
				break;
		}
	}

	private void SortPersonnel(SortBy sortBy)
	{
		switch (sortBy)
		{
			case SortBy.AgeAscending:
				// Age is compared as the value GetAge returns, the same number that appears in the
				// age column.
				_gridPersonnelItemList = _gridPersonnelItems.OrderBy(arg => arg.Key.GetAge()).ToList();
				break;
			case SortBy.AgeDescending:
				_gridPersonnelItemList = _gridPersonnelItems.OrderByDescending(arg => arg.Key.GetAge()).ToList();
				break;
			case SortBy.AssignmentAscending:
				_gridPersonnelItemList = _gridPersonnelItems.OrderBy(arg => arg.Key.CurrentAssignment.ToString()).ToList();
				break;
			case SortBy.AssignmentDescending:
				_gridPersonnelItemList = _gridPersonnelItems.OrderByDescending(arg => arg.Key.CurrentAssignment.ToString()).ToList();
				break;
			case SortBy.NameAscending:
				// Last and first name are joined with no separator, so last name decides the order
				// first.
				_gridPersonnelItemList = _gridPersonnelItems.OrderBy(arg => arg.Key.LastName + arg.Key.FirstName).ToList();
				break;
			case SortBy.NameDescending:
				_gridPersonnelItemList = _gridPersonnelItems.OrderByDescending(arg => arg.Key.LastName + arg.Key.FirstName).ToList();
				break;
			case SortBy.ProfessionAscending:
				_gridPersonnelItemList = _gridPersonnelItems.OrderBy(arg => arg.Key.CurrentProfession.ToString()).ToList();
				break;
			case SortBy.ProfessionDescending:
				_gridPersonnelItemList = _gridPersonnelItems.OrderByDescending(arg => arg.Key.CurrentProfession.ToString()).ToList();
				break;
			case SortBy.RankAscending:
				// Orders by the same GetRank value that the rank label displays.
				_gridPersonnelItemList = _gridPersonnelItems.OrderBy(arg => arg.Key.GetRank()).ToList();
				break;
			case SortBy.RankDescending:
				_gridPersonnelItemList = _gridPersonnelItems.OrderByDescending(arg => arg.Key.GetRank()).ToList();
				break;
			case SortBy.SalaryAscending:
				_gridPersonnelItemList = _gridPersonnelItems.OrderBy(arg => arg.Key.Salary.ToString()).ToList();
				break;
			case SortBy.SalaryDescending:
				_gridPersonnelItemList = _gridPersonnelItems.OrderByDescending(arg => arg.Key.Salary.ToString()).ToList();
				break;
			default:
				Debug.LogError("Can't sort by " + sortBy);
				break;
		}
	}

	private void InitializePersonnelGridItem(Character character)
	{
		var go = InstantiateGridItem();
		// Each label under the row is matched by its exact name; the numeric prefixes follow the
		// prefab's column order, and any other name is logged as an error.
		var labels = go.GetComponentsInChildren<UILabel>();
		foreach (var uiLabel in labels)
		{
			if (uiLabel.name.Equals("0LabelName"))
			{
				uiLabel.text = character.LastName + ", " + character.FirstName;
			}
			else if (uiLabel.name.Equals("1LabelProfession"))
			{
				uiLabel.text = character.ProfessionName;
			}
			else if (uiLabel.name.Equals("2LabelRank"))
			{
				uiLabel.text = character.GetRank();
			}
			else if (uiLabel.name.Equals("3LabelAssignment"))
			{
				uiLabel.text = AssetController.Instance.GetAssignmentName(character.CurrentAssignment);
			}
			else if (uiLabel.name.Equals("4LabelSalary"))
			{
				uiLabel.text = CultureFormat.GetNumberFormat(character.Salary) + " " + Language.Get("CURRENCY_SYMBOL");
			}
			else if (uiLabel.name.Equals("5LabelAge"))
			{
				uiLabel.text = character.GetAge().ToString();
			}
			else
			{
				Debug.LogError("There shouldn't be any label called " + uiLabel.name + "! Make sure you are using a correct prefab.");
			}

			// This lookup runs once for every label and finds the same component each time, so the
			// row's click handler ends up bound to this character.
			var ocl = go.GetComponentInChildren<OnClickShowUnitInfo>();
			if (ocl != null)
			{
				ocl.SetUnit(character);
			}
		}

		// Adding a character that is already in the dictionary throws, so the character list must
		// not contain duplicates.
		_gridPersonnelItems.Add(character, go);
	}

	private void InitializeVehicleGridItem(Vehicle vehicle)
	{
		var go = InstantiateGridItem();
		var labels = go.GetComponentsInChildren<UILabel>();
		foreach (var uiLabel in labels)
		{
			if (uiLabel.name.Equals("0LabelID"))
			{
				// The format matches the IDAscending and IDDescending sort key, so the column text
				// and the sort order agree.
				uiLabel.text = vehicle.UnitType + "-" + vehicle.VehicleId.ToString("D2");
			}
			else if (uiLabel.name.Equals("1LabelType"))
			{
				uiLabel.text = vehicle.Name;
			}
			else if (uiLabel.name.Equals("2LabelCapacity"))
			{
				uiLabel.text = CultureFormat.GetNumberFormat(vehicle.Watertank) + " " + Language.Get("LITRE_SHORT");
			}
			else
			{
				Debug.LogError("There shouldn't be any label called " + uiLabel.name + "! Make sure you are using a correct prefab.");
			}

			// As in the personnel rows, this repeats for each label and binds the click handler to
			// this vehicle.
			var ocl = go.GetComponentInChildren<OnClickShowUnitInfo>();
			if (ocl != null)
			{
				ocl.SetUnit(vehicle);
			}
		}

		_gridVehicleItems.Add(vehicle, go);
	}

	/// <summary>
	/// The index starts at zero on each call, so the first row sits at the grid origin whatever
	/// order came before.
	/// </summary>
	private void RepositionGrid()
	{
		int index = 0;
		if (gridType == GridType.Personnel)
		{
			foreach (var item in _gridPersonnelItemList)
				PositionItemToCorrectPosition(item.Value, ref index);
		}
		else if (gridType == GridType.Vehicle)
		{
			foreach (var item in _gridVehicleItemList)
				PositionItemToCorrectPosition(item.Value, ref index);
		}
		else if (gridType == GridType.EconomyIncome || gridType == GridType.EconomyExpenditures)
		{
			foreach (var item in _economyItems)
				PositionItemToCorrectPosition(item, ref index);
		}
	}

	private void PositionItemToCorrectPosition(GameObject go, ref int index)
	{
		Vector3 pos = Vector3.zero;
		// Row n goes to y = -20n; for example, the third row (index 2) lands at y = -40.
		pos.y -= index * 20;
		go.transform.localPosition = pos;

		// The tiled background is enabled only on even indices (0, 2, 4…), which gives alternating
		// stripes; a row without a "background" child still advances the index, so the stripes
		// stay in step.
		var background = go.transform.FindByName("background", true, false);
		if (background != null)
			background.GetComponent<UITiledSprite>().enabled = index % 2 == 0;

		index++;
	}

	/// <summary>
	/// Lets other UI read which sort is active, for example to toggle between ascending and
	/// descending.
	/// </summary>
	public SortBy GetCurrentSortByType()
	{
		return _currentSortByType;
	}
}
