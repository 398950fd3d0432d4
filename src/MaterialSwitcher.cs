/*
 * Sets the background texture's material on Start. The two management-mode levels get mmMaterial;
 * any other level gets a random entry of otherMaterial, whose upper bound is exclusive.
 */
using UnityEngine;
using System;

public class MaterialSwitcher : MonoBehaviour
{
	public Material mmMaterial;
	public Material[] otherMaterial = new Material[0];
	public UITexture background;

	System.Random random = new System.Random();

	void Start()
	{
		if (DispatchData.Instance.LevelToLoad == "3_ManagementMode" || DispatchData.Instance.LevelToLoad == "DEMO_ManagementMode")
		{
			background.material = mmMaterial;
		}
		else
		{
			background.material = otherMaterial[random.Next(0, otherMaterial.Length)];
		}
	}
}
