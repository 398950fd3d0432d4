/*
 * Holds mod path helpers, a cache of vehicle portraits, creation of map floor planes and texture
 * loading. The path helpers build on one another, so a mod named "Foo" lives at persistentDataPath
 * + "/Mods/Foo/" and is described by "Mod.xml" there.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class provides functions to access and use mod assets at runtime. 
/// </summary>
public class ModdingSupportManager : MonoBehaviour {

	public const string GenericVehiclePortrait = "Textures/portrait_generic_vehicle";
	public const string ModDirPath = "/Mods";
	public const string ModXmlFile = "Mod.xml";

	/// <summary>
	/// One portrait per vehicle; adding a portrait for a vehicle again replaces the old one.
	/// </summary>
	private Dictionary<ModdedVehicle, Texture2D> _vehiclePortraits = new Dictionary<ModdedVehicle,Texture2D>();

	private static ModdingSupportManager _instance = null;

	/// <summary>
	/// The first access creates a new GameObject with this component. _instance is set only here,
	/// so a copy placed in a scene by other means is not returned.
	/// </summary>
	public static ModdingSupportManager Instance {
		get 
		{
			if (_instance == null)
			{
				var modSupportGameObject = new GameObject("ModdingSupportManager");
				_instance = modSupportGameObject.AddComponent<ModdingSupportManager>();
			}

			return _instance;
		}
	}

	#region ### Properties ###

	/// <summary>
	/// The path to the directory in which mods are stored.
	/// </summary>
	/// <returns>The modding directory.</returns>
	public static string GetModsDirectory()
	{
		return Application.persistentDataPath + ModDirPath;
	}

	/// <summary>
	/// The same as <c>GetModDirectory</c> but with an additional <c>/</c> appended at the end of the string.
	/// </summary>
	/// <returns>The mods directory path.</returns>
	public static string GetModsDirectoryPath()
	{
		return GetModsDirectory() + "/";
	}

	public static string GetModPath(string modName)
	{
		return GetModsDirectoryPath() + modName + "/";
	}

	public static string GetModXml(string modName)
	{
		return GetModPath(modName) + ModXmlFile;
	}		

	#endregion
	#region ### Vehicles ###
	
	public void AddOrUpdateVehiclePortrait(ModdedVehicle vehicle, string pathToPortrait)
	{
		var texture = CreateTexture(pathToPortrait, vehicle.Name);
		
		// If loading from the path gives no texture, the built-in generic portrait is used
		// instead. That can also be null, and it is then stored as is.
		if (texture == null)
		{
			texture = CreateGenericTexture(ModdingSupportManager.GenericVehiclePortrait, vehicle.Name);
		}
		
		_vehiclePortraits.AddOrSet(vehicle, texture);
	}
	
	public Texture2D GetVehiclePortrait(ModdedVehicle vehicle)
	{		
		// A vehicle that was never added gives null.
		if (_vehiclePortraits.ContainsKey(vehicle))
		{
			return _vehiclePortraits[vehicle];
		}
		
		return null;
	}

	#endregion
	#region ### Maps ###
	
	public GameObject[] CreateFloorPlanes(int size, GameObject mapParent, int mapPieceSize)
	{
		// Builds a size by size grid, so a size of 0 gives an empty array.
		var mapFloorPlanes = new GameObject[size*size];
		
		for (int i = 0; i < size; i++)
		{
			for (int j = 0; j < size; j++)
			{
				// The index is row by row. With size 3, i = 1 and j = 2 give index 5 and the name
				// "map05". D2 pads only to two digits, so index 100 gives "map100".
				int mapFloorPlaneIndex = i*size + j;
				mapFloorPlanes[mapFloorPlaneIndex] = GameObject.CreatePrimitive(PrimitiveType.Plane);
				mapFloorPlanes[mapFloorPlaneIndex].transform.parent = mapParent.transform;
				mapFloorPlanes[mapFloorPlaneIndex].name = "map" + mapFloorPlaneIndex.ToString("D2");
				mapFloorPlanes[mapFloorPlaneIndex].transform.localScale = new Vector3(mapPieceSize, 1, mapPieceSize);
				// Unity's plane primitive is 10 units across. Scaled by mapPieceSize it covers
				// mapPieceSize*10 units, so the planes lie edge to edge. With 16, they are 160
				// units apart.
				mapFloorPlanes[mapFloorPlaneIndex].transform.position = new Vector3(i*mapPieceSize*10, 0, j*mapPieceSize*10);
				mapFloorPlanes[mapFloorPlaneIndex].transform.Rotate(new Vector3(0, 180, 0));
			}
		}
		
		return mapFloorPlanes;
	}

	#endregion
	#region ### Textures and Materials ###
	
	public Texture2D CreateTexture(string path, string name)
	{
		Texture2D texture = Toolkit.LoadTextureFromPath(path, true);
		
		if (texture != null)
		{
			texture.name = name;
		}
		
		return texture;
	}
	
	public static Texture2D CreateGenericTexture(string path, string name)
	{
		// This is null when no resource exists at the path or when the resource is not a
		// Texture2D.
		Texture2D texture = Resources.Load(path) as Texture2D;
		
		if (texture != null)
		{
			texture.name = name;
		}
		
		return texture;
	}
	
	public void SetTexture(GameObject go, Texture2D texture)
	{
		// Reading renderer.material gives this object its own copy of the material, so other
		// planes keep their textures.
		go.renderer.material.mainTexture = texture;
	}

	#endregion

}
