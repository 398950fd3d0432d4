/*
 * Keeps a count of one prop to buy, shows it on the LabelAmount child, and reports each change to
 * its parent through AddProp and RemoveProp messages.
 */
using UnityEngine;

public class PropItem : MonoBehaviour {
	
	private int _numberOfItems;
	public int NubmerOfItems {
		get { return _numberOfItems; }
		set { _numberOfItems = value; }
	}
	
	private Prop _prop;
	public Prop CurrentProp {
		get { return _prop; }
	}
	
	public void IncreaseNumberOfItems()
	{
		float totalPrice = transform.parent.GetComponentInChildren<TablePropItems>().TotalPrice;
		float Funds = AssetController.Instance.Economy.CheckBalance();
		// An increase is allowed only while the table's running total plus one more unit stays
		// within the balance; for example, a total of 900 and a price of 100 pass with a balance
		// of 1000 but not with 999.
		if(totalPrice + _prop.Price <= Funds)
		{
			_numberOfItems++;
			UpdateAmountLabel();
			transform.parent.gameObject.SendMessage("AddProp", _prop, SendMessageOptions.DontRequireReceiver);
		}else{
			Debug.Log ("Ei varaa ostaa");
			
		}
	}
	
	public bool DecreaseNumerOfItems()
	{
		// The count never drops below zero; false tells the caller that nothing was removed.
		if(_numberOfItems > 0){
			_numberOfItems--;
			UpdateAmountLabel();
			transform.parent.gameObject.SendMessage("RemoveProp", _prop, SendMessageOptions.DontRequireReceiver);
			return true;
		}else{
			return false;
		}
	}
	
	private void UpdateAmountLabel()
	{
		transform.Find("LabelAmount").GetComponent<UILabel>().text = _numberOfItems.ToString();
	}
	
	public void SetProp(Prop prop)
	{
		_prop = prop;
		transform.Find("LabelName").GetComponent<UILabel>().text = _prop.Name;
	}
	
	private void OnClick()
	{
		transform.parent.SendMessage("SetAnotherPropNow", _prop);
	}
	
	/// <summary>
	/// These route button events by message name to the counter methods on this same object.
	/// </summary>
	private void IncreaseNumberOfPropsToBuy(GameObject go)
	{
		gameObject.SendMessage("IncreaseNumberOfItems", SendMessageOptions.DontRequireReceiver);
	}
	
	private void DecreaseNumberOfPropsToBuy(GameObject go)
	{
		gameObject.SendMessage("DecreaseNumerOfItems", SendMessageOptions.DontRequireReceiver);
	}
	
}
