/*
 * Shows each coupler slot as occupied or free by swapping the sprite at that index; an
 * out-of-range index throws.
 */
using UnityEngine;

public class MainCouplerIndicator : MonoBehaviour 
{
	public UISprite[] slots;
	public string hoseAttachedSprite = "coupler_occupied";
	public string hoseDetachedSprite = "coupler_free";
	
	public void SetHoseAttached (int index, bool attached)
	{
		slots[index].spriteName = attached ? hoseAttachedSprite : hoseDetachedSprite;
	}
}
