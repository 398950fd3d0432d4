using UnityEngine;
using System.Collections.Generic;

public class ShoppingListHelper : MonoBehaviour 
{
	public GameObject closeMenu;
	public GameObject backToShopButton;
	
	public GameObject propShop;
	
	void Start()
	{
		// The listeners and the event subscription are set up only when both the back button and
		// the shop are assigned.
		if(backToShopButton != null && propShop != null){
			UILabel label = backToShopButton.GetComponentInChildren<UILabel>();
			
			if(label != null){
				label.text = Language.Get("MM_SHOPPINGLIST_BACKBUTTON");
			} 
			
			UIEventListener.Get(closeMenu).onClick += CloseList;
			UIEventListener.Get(backToShopButton).onClick += OnClickBackToShop;
			
			/// Close Shopping List, if the last item is placed
			TablePropItems.LastPropPlaced += CloseShoppingList;

		}
	}

	void OnEnable()
	{
		// Show help for prop placement if user has never seen it before.
		PauseMenu.CreateHelp("IsPropPlacementPromptShown", "MODE_ENTRY_PROPPLACEMENT", 
		                     new HelpTopic[]{ HelpTopic.ItemPlacement});
	}

	void OnDestroy(){
		TablePropItems.LastPropPlaced -= CloseShoppingList;
	}

	private void CloseList(GameObject go){
		NGUITools.SetActive(gameObject, false);
		// Closing discards the props still waiting to be placed, while going back to the shop
		// keeps them.
		PropPlacement.Instance.RemovePropsToBePlaced();
	}
	
	private void CloseShoppingList(TablePropItems items){
		NGUITools.SetActive(gameObject, false);
	}
	
	private void OnClickBackToShop(GameObject go){
		/// Get TablePropItems -script from children 
		TablePropItems props = GetComponentInChildren<TablePropItems>();
		if(props == null)
		{
			Debug.LogError("TablePropItems-script not found. This script contains the information about the props user purchased. Sctipt should be attached to one of this GameObject's children.");
			return;
		}
		/// Get the list of props user purchased
		List<Prop> items = props.PurchasedProps;
		/// Remove currently placed prop, this is eg. utemporary prop user is trying to place after leaving the ShopPlacementMenu
		PropPlacement.Instance.RemoveCurrentlyPlacedObject();

		/// Close placement Shopping list
		GameObject placement = gameObject;
		NGUITools.SetActive(placement, false);
		/// Initialize Shopping list with its placement-costs and props
		PropShop shopComponent = propShop.GetComponent<PropShop>();
		if(shopComponent != null){
			shopComponent.SetProps(items);
			NGUITools.SetActive(propShop, true);
		}
	}
	
	
	
}
