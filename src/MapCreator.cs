using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Map creator. Used to layout a map and export it as an Mod config file (maps).
/// </summary>
public class MapCreator : MonoBehaviour {

	#region ### EventHandlers ###
	/// <summary>
	/// Static event; listeners have to unsubscribe or they outlive their objects.
	/// </summary>
	public static event Action<GameObject> ObjectSelected;
	#endregion
	
	private GameObject[]  _mapFloorPlanes;
	private GameObject    _mapParent;
	private GameObject    _selectedObject;

	private string[]                       _texturePaths;
	private int                            _mapSize;
	
	private string                         _modName      = string.Empty;
	private string                         _modDescription = string.Empty;
	
	/// <summary>
	/// Keyed by the plane object; HandleCreateMap moves the entries of the old planes to the new
	/// planes in the same places.
	/// </summary>
	private Dictionary<GameObject, Texture2D> _textures  = new Dictionary<GameObject, Texture2D>();
	
	private string                         _configPath   = string.Empty;

	private string                         _texturePath  = string.Empty;

	#region [ ### initialization ### ]
	/// <summary>
	/// Initialize the map creator. Set all event listeners and create the map.
	/// </summary>
	private void Start ()
	{
		SetEventListeners();
		InstantiateScene();
	}

	/// <summary>
	/// Clean up event handlers etc.
	/// </summary>
	private void OnDestroy()
	{
		UnsetEventListeners();
	}

	/// <summary>
	/// Create the basic scene.
	/// </summary>
	private void InstantiateScene()
	{
		_mapParent = new GameObject("Map");
		_mapParent.transform.localScale = Vector3.one;
		_mapParent.transform.localPosition = Vector3.zero;
	}

	#endregion

	#region [ ### Event handling ### ]

	/// <summary>
	/// Registers all event handlers for this class.
	/// </summary>
	private void SetEventListeners()
	{
		MapEditorGUI.CreateMap   += HandleCreateMap;
		MapEditorGUI.SetTextures += HandleSetTextures;
		
		MapEditorGUI.WriteMapToFile += HandleWriteMapToFile;
		MapEditorGUI.SetModName += HandleSetModName;
		MapEditorGUI.SetModDescription += HandleSetModDescription;
		
		MapEditorGUI.SetSelectedObjectTexture += HandleSetSelectedObjectTexture;
	}

	private void HandleSetModDescription(string description)
	{
		_modDescription = description;
	}

	/// <summary>
	/// Creates the directories for Config.xml and the textures.
	/// Note: The mod needs to exits before the map
	/// </summary>
	/// <param name="modName">The name of the new mod</param>
	private void HandleSetModName (string modName)
	{
		_modName = modName;
		_configPath = ModdingSupportManager.GetModPath(modName) + "Maps";
		_texturePath = _configPath + "/Textures/";

		if (!Directory.Exists(_configPath))
		{
			Directory.CreateDirectory(_configPath);
		}
		
		if (!Directory.Exists(_texturePath))
		{
			Directory.CreateDirectory(_texturePath);
		}
	}

	/// <summary>
	/// Unregisters all event handlers for this class.
	/// </summary>
	private void UnsetEventListeners()
	{
		MapEditorGUI.CreateMap   -= HandleCreateMap;
		MapEditorGUI.SetTextures -= HandleSetTextures;
		
		MapEditorGUI.WriteMapToFile -= HandleWriteMapToFile;
		MapEditorGUI.SetModName -= HandleSetModName;
		MapEditorGUI.SetModDescription -= HandleSetModDescription;
		MapEditorGUI.SetSelectedObjectTexture -= HandleSetSelectedObjectTexture;
	}

	/// <summary>
	/// Handles the map creation event.
	/// </summary>
	/// <param name="size">The width and heigh of the map in the game</param>
	private void HandleCreateMap(int size)
	{
		// Textures of old planes are kept by plane position so they can move to the new planes.
		var texturesByPosition = new Dictionary<Vector3, Texture2D>();
		if (_mapFloorPlanes != null)
		{
			foreach (var plane in _mapFloorPlanes)
			{
				Texture2D texture;
				if (_textures.TryGetValue(plane, out texture))
				{
					texturesByPosition[plane.transform.position] = texture;
					_textures.Remove(plane);
				}
			}
		}

		// Old planes are destroyed first so the new size can reuse names and positions.
		DestroyPrevious();

		_mapSize            = size;
		// 16 is the tile scale passed for each plane.
		_mapFloorPlanes     = ModdingSupportManager.Instance.CreateFloorPlanes(size, _mapParent, 16);
		
		foreach (var plane in _mapFloorPlanes)
		{
			Texture2D texture;
			if (texturesByPosition.TryGetValue(plane.transform.position, out texture))
			{
				_textures[plane] = texture;
			}
		}

		// Textures of the old planes are applied again here to the new planes in the same places.
		SetTextures();
	}

	/// <summary>
	/// Destroy the previous created map.
	/// This allows us to change the mapSize after typing in a new one in the UI.
	/// </summary>
	private void DestroyPrevious()
	{
		if (_mapFloorPlanes == null)
		{
			return;
		}
		
		foreach (var plane in _mapFloorPlanes)
		{
			Destroy(plane);
		}
		
		_mapFloorPlanes = null;
	}

	/// <summary>
	/// Gets called when the used sets textures. Currently does nothing.
	/// </summary>
	/// <param name="path">path to textures (directory)</param>
	private void HandleSetTextures(string path)
	{
	}

	/// <summary>
	/// Selects the object to edit. If the user clicks on an object in the scene this object will be returned by this function.
	/// </summary>
	/// <param name="go">The selected game object</param>
	private void SetObjectToEdit(GameObject go)
	{
		_selectedObject = go;

		// Trigger event for UI
		if (ObjectSelected != null)
		{
			ObjectSelected(go);
		}
	}

	#endregion
	
	/// <summary>
	/// Example of what needs to be passed to the XmlWriter
	/// The only thing the user can change in the interface, will be the texture path and the name we use to reference to the texture.
	/// <Root Version="0.1" MapSize="25" ID="Example" Description="Ich bin ein Testmap">
	/// 	<Ground>
	///    		<plane id="1" position="X.0,0.0,0.0" texture="Textures/Desert" rotation="(0.0,0.0,0.0,1.0)" mirror="True"/>
	///    		<plane id="2" position="0.0,0.0,430.0" texture="Textures/Grass" rotation="(0.0,0.0,0.0,1.0)" />
	///    		<plane id="3" position="430.0,0.0,430.0" texture="Textures/Desert" rotation="(0.0,0.0,0.0,1.0)" />
	/// 	</Ground>
	/// </Root>
	/// </summary>
	private void HandleWriteMapToFile()
	{
		Debug.Log("Write to file.");
		if (!Directory.Exists(_configPath))
		{
			Directory.CreateDirectory(_configPath);
		}
		
		XmlDocument xmlDoc   = new XmlDocument();
		XmlElement  xmlRoot  = xmlDoc.CreateElement("Map");
		xmlRoot.SetAttribute("size", _mapSize.ToString());
		xmlRoot.SetAttribute("id", _modName);
		xmlRoot.SetAttribute("description", _modDescription);
		xmlDoc.AppendChild(xmlRoot);
		
		XmlElement  xmlGround  = xmlDoc.CreateElement("Ground");
		xmlRoot.AppendChild(xmlGround);
		
		// Only textured planes are written; untextured ones do not appear in the file.
		foreach (var entry in _textures)
		{
			// Store plane information in xml element
			var plane        = entry.Key;
			var texture      = entry.Value;
			bool isMirrored  = plane.transform.localScale.x < 0;
			
			// Example: "map07" gives id "07".
			var id           = plane.name.Replace("map", string.Empty);
			
			XmlElement  xmlPlane  = xmlDoc.CreateElement("plane");
			
			xmlPlane.SetAttribute("id", id);
			// Vector3.ToString rounds to one decimal and adds parentheses, for example "(160.0,
			// 0.0, 0.0)".
			xmlPlane.SetAttribute("position", plane.transform.position.ToString());
			xmlPlane.SetAttribute("texture", texture.name);
			xmlPlane.SetAttribute("rotation", plane.transform.rotation.ToString());
			xmlPlane.SetAttribute("mirror", isMirrored.ToString());
			
			xmlGround.AppendChild(xmlPlane);
		}
		
		try
		{
			// Write config to file
			xmlDoc.Save(_configPath + "/Config.xml");
		}
		catch(Exception e)
		{
			Debug.LogError(e.ToString());
		}
	}

	/// <summary>
	/// Creates a new texture for the selected object.
	/// </summary>
	/// <param name="textureName">The name of the texture.</param>
	private void HandleSetSelectedObjectTexture(string textureName)
	{
		string texturePath = "file://"+_texturePath+textureName+".png";

		Texture2D newTexture = ModdingSupportManager.Instance.CreateTexture(texturePath, textureName);
		// With no selection _selectedObject is null, and a null dictionary key throws.
		_textures.AddOrSet(_selectedObject, newTexture);
		ModdingSupportManager.Instance.SetTexture(_selectedObject, newTexture);
	}

	#region ### User Input ###

	/// <summary>
	/// Handles the user input in the scene.
	/// KeyEvents
	/// MouseEvents
	/// 	-currently the mouse is only to define the selected game object
	/// </summary>
	private void HandleUserInput()
	{
		// MouseEvents
		if (Input.GetMouseButtonDown(0) )
		{
			RaycastHit hit;
			Ray screenRay = Camera.main.ScreenPointToRay(Input.mousePosition);

			// Whatever the ray hits first is selected, including floor planes.
			if (Physics.Raycast(screenRay, out hit))
			{
				SetObjectToEdit(hit.collider.gameObject);
			}
		}
	}

	#endregion
	
	/// <summary>
	/// Applies the textures in Textures dictionary to the map planes.
	/// </summary>
	private void SetTextures()
	{
		if (_textures == null)
		{
			return;
		}
		
		foreach (var entry in _textures)
		{
			ModdingSupportManager.Instance.SetTexture(entry.Key, entry.Value);
		}
	}

	#region ### end of FireWorkshopMapEditor ###
	/// <summary>
	/// Update every frame.
	/// </summary>
	private void Update()
	{
		HandleUserInput();
	}
	#endregion
}
