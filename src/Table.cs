/*
 * Lays out every child transform on a grid, filling rows left to right and then moving down, with
 * children ordered by name rather than by hierarchy order. Each cell is as large as the widest and
 * tallest child widget, so items of uneven size still line up. The layout runs on enable when
 * repositionOnEnable is set, or when RepositionTable is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Table : MonoBehaviour {
	public bool repositionOnEnable = true;
	public int itemsOnRow = 3;
	public int xPadding = 10;
	public int yPadding = 15;
	
	private void OnEnable() {
		if(repositionOnEnable) {
			RepositionTable();
		}
	}
	
	public void RepositionTable() {
		List<Transform> items = new List<Transform>();
		foreach(Transform child in transform) {
			items.Add(child);
			// Children are switched on before their bounds are measured, so hidden children also
			// get a cell.
			child.gameObject.SetActive(true);
		}
		
		Bounds itemBounds = CalculateItemSize(items);
		
		int pointer = 0;
		items.Sort(delegate(Transform x, Transform y){
			return string.Compare(x.name, y.name);
		});
		foreach(Transform item in items) {
			// Column is pointer % itemsOnRow and row is pointer / itemsOnRow; with 3 per row, the
			// fifth item (pointer 4) goes to column 1, row 1, so x = size.x + xPadding and y =
			// size.y + yPadding.
			float x = (pointer % itemsOnRow) * itemBounds.size.x + (pointer % itemsOnRow) * xPadding;
			float y = (pointer / itemsOnRow) * itemBounds.size.y + (pointer / itemsOnRow) * yPadding;
			float z = -1;
			
			Vector3 newPos = new Vector3(x, -y, z);
			item.localPosition = newPos;
			
			pointer++;
		}
	}
	
	private Bounds CalculateItemSize(List<Transform> items) {
		// Starts at zero size, so with no children the returned size is zero; only the size is
		// kept, never the centre.
		Bounds maxBounds = new Bounds(Vector3.zero, Vector3.zero);
		
		foreach(Transform child in items) {
			Bounds relativeBounds = NGUIMath.CalculateRelativeWidgetBounds(child);
			
			Vector3 maxBoundsSize = Vector3.zero;
			maxBoundsSize.x = relativeBounds.size.x > maxBounds.size.x ? relativeBounds.size.x : maxBounds.size.x;
			maxBoundsSize.y = relativeBounds.size.y > maxBounds.size.y ? relativeBounds.size.y : maxBounds.size.y;
			
			maxBounds.size = maxBoundsSize;
		}
		
		return maxBounds;
	}
}
