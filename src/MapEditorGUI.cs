using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Map editor GUI. Implements General UI for the map editor. Triggers events in MapCreator.cs
/// </summary>
public class MapEditorGUI : MonoBehaviour {

	private string _mapSize = string.Empty;
	private string _texturePath = string.Empty;
	private string _mapName = string.Empty;
	private string _modDescription = string.Empty;
	
	private string _textureName = string.Empty;
	
	private GameObject _selected;

	#region [ ### Event Handlers ### ]
	public static event Action<int> CreateMap;
	public static event Action<string> SetTextures;
	public static event Action WriteMapToFile;
	public static event Action<string> SetModName;
	public static event Action<string> SetModDescription;

	public static event Action<string> SetSelectedObjectTexture;
	#endregion
	
	/// <summary>
	/// Register all needed event handlers and initalize certain stuff that needs initialization.
	/// </summary>
	private void Start() 
	{
		RegisterEventHandlers();
	}

	/// <summary>
	/// Ensures to unregister all event handlers before destroying this object
	/// </summary>
	private void OnDestroy()
	{
		UnregisterEventHandlers();
	}

	#region [ ### Event Registration ### ]

	/// <summary>
	/// Registers certain event handlers. The GUI must be able to run certain actions. 
	/// 	1. "Object selected" for triggeringing Gizmos to move things around in the map. In addition, UI-actions can only be carried out on the selected objects
	/// </summary>
	private void RegisterEventHandlers()
	{
		MapCreator.ObjectSelected += HandleObjectSelected;
	}
	
	/// <summary>
	/// Unregister all event handlers.
	/// </summary>
	private void UnregisterEventHandlers()
	{
		MapCreator.ObjectSelected -= HandleObjectSelected;
	}
	#endregion
	
	#region [ ### Event Handling ### ]
	
	/// <summary>
	/// Handles the object selected message. Some actions require the selection of objects that should be modified
	/// </summary>
	/// <param name="obj">The game object that was selected</param>
	private void HandleObjectSelected(GameObject obj)
	{
		_selected = obj;
	}

	#endregion
	
	#region [ ### GUI Drawing ### ]

	/// <summary>
	/// Draw FireWorkshops UI-GUI. Contains options for mods, map and object properties.
	/// </summary>
	private void OnGUI()
	{
		// Draws a basic UI with five input fields / buttons.
		// Both Textures and Object need to selected first
		
		GUILayout.BeginVertical();
		
		// The draw order here sets the top-to-bottom order of the rows.
		DrawSetModNameGUI();
		DrawSetModDescriptionGUI();
		
		DrawSelectMapFloorTexturesGUI();
		
		DrawSelectedObjectManipulationGUI();
		
		DrawCreateMapFloorGUI();
		DrawWriteMapToFileGUI();
		
		GUILayout.EndVertical();
	}

	private void DrawSetModNameGUI()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Name of mod:");
		_mapName = GUILayout.TextField(_mapName, GUILayout.MinWidth(20));
		// The null check keeps the click from throwing when nothing is subscribed.
		if (GUILayout.Button("Set name") && SetModName != null)
		{
			SetModName(_mapName);
		}
		GUILayout.EndHorizontal();
	}
	
	private void DrawSetModDescriptionGUI()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Decription of mod:");
		_modDescription = GUILayout.TextField(_modDescription, GUILayout.MinWidth(20));
		if (GUILayout.Button("Store") && SetModDescription != null)
		{
			SetModDescription(_modDescription);
		}
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// Draws a basic UI that enables the user to manipulate a selected object.
	/// </summary>
	private void DrawSelectedObjectManipulationGUI()
	{
		// Shows order gui for the selected object
		// The user can rotate or mirror the object
		if (_selected != null)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("Selected object: " + _selected.name);
			if (GUILayout.Button("Rotate clockwise")) 
			{
				RotateSelectedObjectClockwise();
			}
			if (GUILayout.Button("Rotate counterclockwice")) 
			{
				RotateSelectedObjectCounterclockwise();
			}
			if (GUILayout.Button("Mirror")) 
			{
				MirrorSelectedObject();
			}
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			GUILayout.Label("Set texture name");
			_textureName = GUILayout.TextField(_textureName, GUILayout.MinWidth(20));
			if (GUILayout.Button("Set") && SetSelectedObjectTexture != null) 
			{
				SetSelectedObjectTexture(_textureName);
			}
			GUILayout.EndHorizontal();
		}
	}

	/// <summary>
	/// Draws a basic UI that enables the user to set the size of the map.
	/// </summary>
	private void DrawCreateMapFloorGUI()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Map size");
		_mapSize = GUILayout.TextField(_mapSize, GUILayout.MinWidth(20));
		// Strips non-digits, so "1a2" becomes "12"; a number too big for an int fails TryParse and
		// is ignored.
		_mapSize = Regex.Replace(_mapSize, "[^0-9]", String.Empty);
		if (GUILayout.Button("Set")) 
		{	
			int mapSize;
			if (int.TryParse(_mapSize, out mapSize) && CreateMap != null)
			{
				CreateMap(mapSize);
			}
		}
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// Draws a basic UI that enables the user to set the path to the texture folder..
	/// </summary>
	private void DrawSelectMapFloorTexturesGUI()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Set texture folder");
		_texturePath  = GUILayout.TextField(_texturePath, GUILayout.MinWidth(20));
		if (GUILayout.Button("Set")) 
		{	
			if (SetTextures != null)
			{
				SetTextures(_texturePath);
			}
		}
		GUILayout.EndHorizontal();
	}

	private void DrawWriteMapToFileGUI()
	{
		if (GUILayout.Button("Write map to file"))
		{
			if (WriteMapToFile != null)
			{
				WriteMapToFile();
			}
		}
	}

	#endregion
	#region [ ### Object Manipulation ### ]
	
	private void RotateSelectedObject(bool clockwise)
	{
		// Turns by 90 degrees around world up; a negative angle turns the other way.
		float rotation = 90;
		if (!clockwise)
		{
			rotation *= -1;
		}
		
		_selected.transform.Rotate (Vector3.up, rotation);
	}
	
	private void RotateSelectedObjectCounterclockwise()
	{
		RotateSelectedObject(false);
	}
	
	private void RotateSelectedObjectClockwise()
	{
		RotateSelectedObject(true);
	}
	
	private void MirrorSelectedObject()
	{
		var objScale = _selected.transform.localScale;
		// A negative X scale marks the object as mirrored; the map writer checks the sign, and
		// mirroring twice restores it.
		objScale.x *= -1;
		_selected.transform.localScale = objScale;
	}

	#endregion
}
