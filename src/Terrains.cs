/*
 * Scene singleton over the child terrains. Awake registers it and turns their shadow casting off,
 * and SampleHeight returns the highest height any of them reports at a position.
 */
using UnityEngine;
using System;

/*
 * Singleton class for accessing terrains in the scene 
 */
public class Terrains : MonoBehaviour {
	
	private static Terrains _instance;
	public static Terrains Instance
	{
		get
		{
			return _instance;
		}
	}
	
	private Terrain[] _terrains;

	private void Awake ()
	{
		_instance = this;
		_terrains = GetComponentsInChildren<Terrain>();
		EnableShadowCasters(_terrains, false);
	}
	
	private void OnDestroy ()
	{
		_instance = null;
	}
	
	public float SampleHeight (Vector3 position)
	{
		// With no terrains, negative infinity is returned. Example: heights 2 and 5 give 5.
		float result = float.NegativeInfinity;
		foreach (Terrain terrain in _terrains)
			result = Mathf.Max(result, terrain.SampleHeight(position));
		return result;
	}

	private void EnableShadowCasters(Terrain[] terrains, bool enabled)
	{
		System.Array.ForEach(terrains, terrain => terrain.castShadows =  enabled);
	}

}
