/*
 * Drives one row of a prop shop list. Init binds the row to a prop and its PropShop, fills the
 * name and headline labels, shows the new-item marker for unseen props and loads the bought count
 * from the shop, so it must run before the buttons are used. The plus and minus buttons, wired in
 * Awake, change the local count, tell the shop to add or remove the prop and make it the shop's
 * selected prop. Clicking the row itself selects the prop and marks it seen.
 */
using UnityEngine;

public class PropTableItem : MonoBehaviour {

    public UILabel amountLabel;
    public UILabel nameLabel;
    public UILabel descriptionLabel;
    public GameObject plusButton;
    public GameObject minusButton;
    public GameObject newItem;
    public UISprite background;
    public UISprite backgroundPressed;

    private Prop _prop;
    private PropShop _propShop;
    /// <summary>
    /// Local count shown in amountLabel, kept in step with the shop by AddProp, RemoveProp and
    /// SetAmountOfBoughtProps.
    /// </summary>
    private int _amountOfPropsBought;

    public Prop CurrentProp
    {
        get
        {
            return _prop;
        }
    }

    private void Awake()
    {               
        if (!CheckPublicFields())
        {
            Debug.LogError("Some of the public fields are null!");
        }

        UIEventListener.Get(plusButton).onClick += AddProp;
        UIEventListener.Get(minusButton).onClick += RemoveProp;
        UIEventListener.Get(gameObject).onClick += OnClickSelectProp;
    }

    public void Init(Prop prop, PropShop shop)
    {
        _prop = prop;
        nameLabel.text = _prop.Name;
        descriptionLabel.text = prop.Headline;
        _propShop = shop;

        CheckNewItem();

        _amountOfPropsBought = _propShop.GetAmountOfPurchasedProps(_prop);
        UpdateAmountLabel();
    }

    private bool CheckPublicFields()
    {
        return  amountLabel != null &&
                nameLabel != null &&
                descriptionLabel != null &&
                plusButton != null &&
                minusButton != null &&
                newItem;
    }

    private void CheckNewItem()
    {
        bool isPropSeen = AssetController.Instance.CurrentPlayerData.IsSeenItem(_prop.Id);
        NGUITools.SetActive(newItem, !isPropSeen);
    }

    private void AddProp(GameObject go)
    {
        // The balance check covers the whole basket, not just this prop: with 300 already in the
        // shop total and a price of 50, the balance must cover 350.
        float totalPrice = _propShop.GetCurrentTotalPrice() + _prop.Price;
        if (AssetController.Instance.Economy.CheckBalance(totalPrice))
        {
            // The count stops at 99, and clicks past that are ignored without any message.
            if (_amountOfPropsBought < 99)
            {
                _amountOfPropsBought++;
                UpdateAmountLabel();
                _propShop.AddProp(_prop);
                _propShop.SelectedProp = _prop;
            }
        }
        else
        {
            MessageWindow mw = GUIHelper.Instance.CreateMessageWindow(Language.Get("ERROR_MM_PROPS_NOT_ENOUGH_MONEY", "ErrorMessages"), Language.Get("ERROR_MM_NOT_ENOUGH_MONEY_HEADLINE", "ErrorMessages"), Language.Get("DM_ERROR_BUTTON"), false);
            mw.ShowMessage(true);
        }
    }

    private void RemoveProp(GameObject go)
    {
        // Minus at zero does nothing, so the count never goes negative.
        if (_amountOfPropsBought > 0)
        {
            _amountOfPropsBought--;
            UpdateAmountLabel();
            _propShop.RemoveProp(_prop);
            _propShop.SelectedProp = _prop;
        }
    }

    private void OnClickSelectProp(GameObject go)
    {
        _propShop.SelectedProp = _prop;
        SetPropSeen();
    }

    private void SetPropSeen()
    {
        AssetController.Instance.CurrentPlayerData.SetSeenItem(_prop.Id);
        NGUITools.SetActive(newItem, false);
    }

    /// <summary>
    /// Overwrites the count and label without calling back into the shop.
    /// </summary>
    public void SetAmountOfBoughtProps(int amount)
    {
        _amountOfPropsBought = amount;
        UpdateAmountLabel();
    }

    private void UpdateAmountLabel()
    {
        amountLabel.text = _amountOfPropsBought.ToString();        
    }

    public void SetPressedBackground(bool state)
    {
        // Exactly one of the two backgrounds is active: the pressed one when state is true.
        NGUITools.SetActive(background.gameObject, !state);
        NGUITools.SetActive(backgroundPressed.gameObject, state);
    }
}
