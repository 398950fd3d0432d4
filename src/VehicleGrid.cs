/*
 * Builds a UIGrid of VehicleGridItem cards, one per vehicle, and opens the vehicle details panel
 * when a card is clicked. SetGridItems rebuilds every card from
 * AssetController.Instance.PlayersVehicles, while SetCardActiveByVehicle removes or appends a
 * single card. Both methods need Start to have run first, because Start creates _items and finds
 * the grid. Every change ends with the RepositionGrid coroutine, which re-lays the grid and pulls
 * the cards forward in z.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VehicleGrid : MonoBehaviour {
    private UIGrid _grid;
    /// <summary>
    /// Tracks only cards whose prefab carries VehicleGridItem; other instances are parented to the
    /// grid but not recorded.
    /// </summary>
    private List<VehicleGridItem> _items;
    public GameObject gridItemPrefab;

	void Start () {
        _items = new List<VehicleGridItem>();
        if (gridItemPrefab == null) {
            Debug.LogError("GridItemPrefab is null! You need to drag correct prefab to this script (it is called VehicleGridItem)");
        }
        _grid = GetComponent<UIGrid>();
        if (_grid == null) {
            Debug.LogError("Couldn't find an UIGrid-component from this GameObject. Attach UIGrid-script to this GameObject.");
        }
	}

    private void DestroyGridItems() {
        foreach (VehicleGridItem item in _items) {
            Destroy(item.gameObject);
        }
        _items.Clear();
    }

    /// <summary>
    /// The old cards are destroyed first, but Destroy takes effect only later in the frame, which
    /// is why repositioning is deferred.
    /// </summary>
    public void SetGridItems() {
        DestroyGridItems();
        foreach (Vehicle v in AssetController.Instance.PlayersVehicles) {
            GameObject newGameObject = Instantiate(gridItemPrefab) as GameObject;
            newGameObject.transform.parent = transform;
            newGameObject.transform.localScale = Vector3.one;
            VehicleGridItem item = newGameObject.GetComponent<VehicleGridItem>();
            if (item != null) {
                item.CurrentVehicle = v;
                _items.Add(item);
                UIEventListener.Get(newGameObject).onClick += OnClickOpenDetailsWindow;
            }
        }

        StartCoroutine(RepositionGrid());
    }

    public IEnumerator RepositionGrid() {
        // Has to be done at the end of current frame, since the items haven't been destroyed properly
        yield return new WaitForEndOfFrame();
        // Pulls each card 10 units toward the camera in z.
        _grid.repositionNow = true;
        // Move a little to prevent being behind parent's backboard
        foreach (VehicleGridItem item in _items) {
            Vector3 position = item.transform.localPosition;
            position.z -= 10;
            item.transform.localPosition = position;
        }
    }

    private void OnClickOpenDetailsWindow(GameObject go) {
        VehicleGridItem item = go.GetComponent<VehicleGridItem>();
        if (item != null) {
            DispatchModeManager.Instance.InstantiateVehicleDetailsPanel(item);
        }
    }

    public void SetCardActiveByVehicle(Vehicle vehicle, bool active, bool fadeIn = false) {
        // Removes only the first card showing this vehicle. The break is required, because
        // removing from _items during the foreach would break the enumeration on its next step.
        if (!active) {
            foreach (VehicleGridItem item in _items) {
                if (item.CurrentVehicle == vehicle) {
                    Destroy(item.gameObject);
                    _items.Remove(item);
                    break;
                }
            }
        }
        else {
            // A new card is appended to the end of _items and can optionally fade in over 0.2
            // seconds.
            GameObject newGameObject = Instantiate(gridItemPrefab) as GameObject;
            newGameObject.transform.parent = transform;
            newGameObject.transform.localScale = Vector3.one;
            VehicleGridItem item = newGameObject.GetComponent<VehicleGridItem>();
            if (item != null) {
                item.CurrentVehicle = vehicle;
                _items.Add(item);
                UIEventListener.Get(newGameObject).onClick += OnClickOpenDetailsWindow;
            }

            if (fadeIn) {
                FadeIn fadingIn = newGameObject.AddComponent<FadeIn>();
                fadingIn.duration = 0.2f;
            }
        }

        StartCoroutine(RepositionGrid());
    }
}
