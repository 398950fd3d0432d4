/*
 * Builds the prop shop menu: tables of buyable props, a cart kept as counts per prop Id with a
 * running total, and a details panel for the selected prop. Table items call AddProp and
 * RemoveProp to change the cart, SelectedProp refreshes the details and highlights, and BuyProps
 * expands the cart into a list for PropPlacement. Enabling rebuilds the tables and recomputes the
 * total, while disabling destroys the items, empties the cart and remembers the open tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropShop : ManagementModeMenu {
    public UILabel headline;
    public UILabel totalCost;
    public UILabel purchaseButton;
    public UILabel priceLabel;
    public UILabel currencyLabel;
    public PropTable[] _propTables;

    public UILabel detailsNameLabel;
    public UILabel detailsPriceNameLabel;
    public UILabel detailsPriceValueLabel;
    public UILabel detailsDescriptionNameLabel;
    public UILabel detailsDescriptionValueLabel;
    public GameObject detailsImage;
    public GameObject gridObject;

    public GameObject propDetails;
    PanelToggleTweener propTween;

    private RoomIconGrid _iconGrid;

    /// <summary>
    /// Maps a prop Id to the number of that prop in the cart.
    /// </summary>
    Dictionary<string, int> _purchasedProp;
    public Dictionary<string, int> PropsBought { get { return _purchasedProp; } }
    float _totalPrice;

	private Prop _selectedProp;
	public Prop SelectedProp {
		get { return _selectedProp; }
		// The old value is stored first because UpdateSelectedProp compares the old and new props
		// to change only those two highlights.
		set { _previousProp = _selectedProp; _selectedProp = value; SetDetailsPanel(); UpdateSelectedProp(); }
    }

    void Awake(){
        if(!CheckLabels()){
            Debug.LogError("Some of the labels are not set. Drag correct labels to this script.");
        }
        _iconGrid = gridObject.GetComponent<RoomIconGrid>();
        GetLabelTranslations();
        _purchasedProp = new Dictionary<string, int>();
        
        if(propDetails == null) {
            Debug.LogError("Missing gameobject from script!");
        }
        
        propTween = propDetails.GetComponent<PanelToggleTweener>();

        // The click listener is attached to the parent of the button label.
        UIEventListener.Get(purchaseButton.transform.parent.gameObject).onClick += BuyProps;
    }
    
    void OnEnable() {
        if(_propTables.Length > 0){
            foreach(PropTable t in _propTables){
			t.Init(this);
            }
        }
        
        _totalPrice = 0.0f;
        // The total is rebuilt from the cart as price times count; for example, two props at 150
        // and one at 300 give 600, and Ids that are no longer found are skipped.
        foreach(KeyValuePair<string, int> p in _purchasedProp){
            Prop prp = AssetController.Instance.GetPropById(p.Key);
            if(prp != null) {
                _totalPrice += prp.Price * p.Value;
            }
        }
        UpdatePriceLabel();
		// Clearing the selection also hides the details panel.
		SelectedProp = null;
    }
    void OnDisable () {
        if(_propTables != null || _propTables.Length > 0){
            foreach(PropTable t in _propTables){
                t.DestroyPropItems();
            }
        }
        CloseMenu();
    }

    void BuyProps(GameObject go){
        List<Prop> props = new List<Prop>();
        foreach(KeyValuePair<string, int> p in _purchasedProp){
            // Each Id is repeated by its count, so {a: 2, b: 1} becomes [a, a, b] for the
            // placement queue.
            for(int i = 0; i < p.Value; i++){
                props.Add(AssetController.Instance.GetPropById(p.Key));
            }
        }
        //Sanity check for prop count. if props > 0 continue else don't do anything
        if(props.Count > 0){
            // Hiding the shop runs OnDisable, which empties the cart, but the list passed to
            // PlaceProps is already built.
            NGUITools.SetActive(gameObject, false);
            PropPlacement.Instance.PlaceProps(props);
        }
    }

    private bool CheckLabels(){
        if(headline == null || totalCost == null || purchaseButton == null ||
        detailsDescriptionNameLabel == null || detailsDescriptionValueLabel == null || detailsImage == null ||
        detailsNameLabel == null || detailsPriceNameLabel == null || detailsPriceValueLabel == null) {
            return false;
        }
        return true;
    }

    private void GetLabelTranslations(){
        headline.text = Language.Get("MM_PROPSHOP_HEADLINE");   
        totalCost.text = Language.Get("MM_PROPSHOP_TOTALPRICE_LABEL");
        currencyLabel.text = Language.Get("CURRENCY_SYMBOL");
        purchaseButton.text = Language.Get("MM_PROPSHOP_BUTTON_LABEL");
    }
    
    /// <summary>
    /// Replaces the counts with those from props and adds each price to the running total.
    /// </summary>
    public void SetProps(List<Prop> props){
        if(_purchasedProp == null){
            _purchasedProp = new Dictionary<string, int>();
        }
        _purchasedProp.Clear();
        foreach(Prop p in props){
            if(_purchasedProp.ContainsKey(p.Id)){
                _purchasedProp[p.Id]++;
            }else{
                _purchasedProp.Add(p.Id, 1);
            }
            _totalPrice += p.Price;
        }
        UpdatePriceLabel();
    }

    private void UpdatePriceLabel(){
        priceLabel.text = CultureFormat.GetNumberFormat(_totalPrice);
    }

    public void AddProp(Prop prop){
        // The cart grows only when the balance check accepts the total including the new prop;
        // otherwise the call does nothing.
        if(!AssetController.Instance.Economy.CheckBalance(_totalPrice + prop.Price))
            return;
        if(_purchasedProp.ContainsKey(prop.Id)){
            _purchasedProp[prop.Id]++;
        }else{
            _purchasedProp.Add(prop.Id, 1);
        }
        _totalPrice += prop.Price;
        UpdatePriceLabel();
    }

    public bool RemoveProp(Prop prop){
        // Counts stay at zero or above; false means there was nothing of that prop to remove.
        if(_purchasedProp.ContainsKey(prop.Id) && _purchasedProp[prop.Id] > 0){
            _purchasedProp[prop.Id]--;
            _totalPrice -= prop.Price;
            UpdatePriceLabel();
            return true;
        }else{
            return false;
        }
    }
    
    public int GetAmountOfPurchasedProps(Prop prop){
        if(_purchasedProp.ContainsKey(prop.Id)){
            return _purchasedProp[prop.Id];
        }else{
            return 0;
        }
    }
    
    public void CloseMenu(){
        _purchasedProp.Clear();
        _totalPrice = 0.0f;
        //Remember which tab we left the menu
        GUIMenu manager = gameObject.GetComponent<GUIMenu>();
        if(manager != null){
            UICheckbox[] tabs = manager.GetTabs();
            // The first checked tab is stored so the menu can reopen on it.
            UICheckbox checkbox = System.Array.Find<UICheckbox>(tabs,(UICheckbox obj) => obj.isChecked);
            manager.SetTabToOpenWhenActivated(checkbox);
        }            
        NGUITools.SetActive(gameObject, false);
    }

    private void SetDetailsPanel(){
        // With no selection, every detail text is blanked and the panel tween is hidden.
        if(_selectedProp == null) {
            detailsDescriptionNameLabel.text = string.Empty;
            detailsDescriptionValueLabel.text = string.Empty;
            NGUITools.SetActive(detailsImage, false);
            detailsNameLabel.text = string.Empty;
            detailsPriceNameLabel.text = string.Empty;
            detailsPriceValueLabel.text = string.Empty;
            
            propTween.HidePanel();
        } else {
            detailsDescriptionNameLabel.text = Language.Get("MM_PROPSHOP_DETAILS_DESCRIPTION");
            detailsDescriptionValueLabel.text = _selectedProp.Description;
            // Old portrait children are destroyed before a new 144 by 144 portrait is created in
            // detailsImage.
            DestroyPreviousPropPictures();
            GUIHelper.Instance.CreatePropPortrait(_selectedProp.IconName, new Vector3(144, 144, 1), ref detailsImage );
            NGUITools.SetActive(detailsImage, true);
            detailsNameLabel.text = _selectedProp.Name;
            detailsPriceNameLabel.text = Language.Get("MM_PROPSHOP_DETAILS_LABELPRICE");
            detailsPriceValueLabel.text = CultureFormat.GetNumberFormat(_selectedProp.Price) + " "+ Language.Get("CURRENCY_SYMBOL");
            GUIHelper.Instance.SetSecondLabelPositionAfterFirst(detailsPriceNameLabel, detailsPriceValueLabel, 2);
            
            _iconGrid.ActiveIconsByProp(_selectedProp);
            propTween.ShowPanel();
        }
    }

    private void DestroyPreviousPropPictures(){
		if (detailsImage.transform.childCount > 0) {
			foreach (Transform child in detailsImage.transform){
                Destroy(child.gameObject);
            }
        }
    }

    public float GetCurrentTotalPrice () {
		return _totalPrice;
	}

	Prop _previousProp;
	public void UpdateSelectedProp(bool deSelectAll = false) {
		if(_propTables != null || _propTables.Length > 0){
			// This returns early when the selection did not change, even when deSelectAll is true.
			if(_previousProp == _selectedProp) {
				return;
			}
			foreach(PropTable t in _propTables){
				for (int i = 0; i < t.ItemList.Count; ++i) {
					PropTableItem pti = t.ItemList[i].GetComponent<PropTableItem>();
					if(pti == null) {
						continue;
					} else {
						// deSelectAll clears every item's pressed background; otherwise only the
						// previous prop's item is cleared and the new one's is set.
						if(deSelectAll) {
							pti.SetPressedBackground(false);
						} else {
							if(pti.CurrentProp == _previousProp){
								pti.SetPressedBackground(false);
							}
							if(pti.CurrentProp == _selectedProp){
								pti.SetPressedBackground(true);
							}
						}
					}
				}
			}
		}
	}
}
