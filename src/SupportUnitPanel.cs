/*
 * Shows a row of countdown cards for called support units. It listens for
 * ControlButtons.SupportUnitCalled and adds a card from a Resources prefab at the right end of the
 * row. When a card's timer runs out, it drops that card, shifts the rest left and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SupportUnitPanel : MonoBehaviour
{
    public string locationOfGuiItem;
    public Vector2 guiItemSize;

    private int _unitsArriving;
    private Transform _itemParent;
    private List<GameObject> _guiItems = new List<GameObject>();

    void Start()
    {
        _itemParent = transform.FindByName("Panel");
        if (_itemParent == null)
        {
            Debug.LogError("No GameObject called Panel in this prefab's hierarchy.");
        }

        ControlButtons.SupportUnitCalled += UnitCalled;
    }

    void OnDestroy()
    {
        ControlButtons.SupportUnitCalled -= UnitCalled;
    }


    /// <summary>
    /// _unitsArriving matches the number of cards in _guiItems, so once it reaches the configured
    /// maximum, further calls add no card.
    /// </summary>
    void UnitCalled(string supportUnitId, int time)
    {
        //return if no room for more icons
        if (_unitsArriving >= Config.MaxNumberOfSupportUnitCardsWisibleAtASameTime) return;

        GameObject newUnitIcon = Instantiate(Resources.Load(locationOfGuiItem)) as GameObject;
        newUnitIcon.transform.parent = _itemParent;

        Vector3 unitIconPosition = Vector3.zero;
        // Cards sit side by side from the panel's origin: with two cards already shown and a width
        // of 80, the new one goes to x = 160.
        unitIconPosition.x += _unitsArriving*guiItemSize.x;

        newUnitIcon.transform.localPosition = unitIconPosition;
        newUnitIcon.transform.localScale = Vector3.one;

        var iconScript = newUnitIcon.GetComponent<SupportUnitPanelItem>();
        if (iconScript == null)
        {
            Debug.LogError("Couldn't find script called \'SupportUnitPanelItem\' from prefab.");
            Destroy(newUnitIcon);
            return;
        }

        iconScript.InstantiateItem(supportUnitId, time);
        iconScript.TimeElapsed += HandleItemTimeElapsed;

        _guiItems.Add(newUnitIcon);
        _unitsArriving++;
    }

    void HandleItemTimeElapsed(SupportUnitPanelItem obj)
    {
        // Unsubscribing first stops this card from being handled again, since the item raises
        // TimeElapsed on every timer tick after it runs out.
        obj.TimeElapsed -= HandleItemTimeElapsed;

        _guiItems.Remove(obj.gameObject);

        //order gui items again
        RepositionGuiItems();

        Destroy(obj.gameObject);
        _unitsArriving--;
    }

    void RepositionGuiItems()
    {
        for (int i = 0; i < _guiItems.Count; i++)
        {
            Vector3 position = Vector3.zero;
            position.x = i*guiItemSize.x;
            _guiItems[i].transform.localPosition = position;

        }
    }
}
