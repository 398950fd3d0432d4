using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays the added items out in cells of itemSize, left to right and then downwards, columns to a
/// row (0: one row).
/// </summary>
public class GUITable : MonoBehaviour
{
    public Vector2 itemSize;
    public int columns = 0;

    private List<GameObject> _items = new List<GameObject>();

    public void AddItem(GameObject item)
    {
        item.transform.parent = transform;
        _items.Add(item);
    }

    public void Reposition()
    {
        _items.RemoveAll(item => item == null);
        for (int i = 0; i < _items.Count; i++)
        {
            int column = columns > 0 ? i % columns : i;
            int row = columns > 0 ? i / columns : 0;
            Vector3 position = _items[i].transform.localPosition;
            position.x = column * itemSize.x;
            position.y = -row * itemSize.y;
            _items[i].transform.localPosition = position;
        }
    }
}
