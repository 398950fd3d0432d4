/*
 * Loads cursor textures from Resources/Cursors on first use, caches them in parallel lists sorted
 * by name and applies one with a zero hotspot.
 */
using UnityEngine;
using System.Collections.Generic;


public class Cursor : MonoBehaviour 
{	
	/// <summary>
	/// Need to keep track of cursor manually because
	/// Cursor.getCursorTexture does not seem to work on all platforms.
	/// </summary>
	static Texture2D cursorTexture;
	static List<Texture2D> cursorTextureList = new List<Texture2D>();
	static List<string> cursorTextureNameList = new List<string>();
	
	public static CursorMode cursorMode = CursorMode.Auto;
	
	static Vector2 hotSpot = Vector2.zero;
	
	public static bool rotating = false;
	
	void Start()
	{
		SetCursor( "cursor_arrow" );
	}
	
	public static void SetCursor( string cursor )
	{
		// Skips the work when the current texture already has the requested name.
		if( cursorTexture && cursorTexture.name != cursor )
		{
			// A miss returns the complement of the insert point, e.g. names [a, c] and b give -2,
			// and ~(-2) = 1 keeps the list sorted for later searches.
			int index = cursorTextureNameList.BinarySearch( cursor );
			
			if( index >= 0 )
			{
				cursorTexture = cursorTextureList[index];
			}
			else
			{
				AddCursorTexture( index, cursor );
			}
			
			UnityEngine.Cursor.SetCursor( cursorTexture, hotSpot, cursorMode );
		}
		else if( !cursorTexture )
		{
			AddCursorTexture( -1, cursor );
			
			UnityEngine.Cursor.SetCursor( cursorTexture, hotSpot, cursorMode );
		}
	}

	private static void AddCursorTexture( int index, string cursor )
	{
		cursorTextureList.Insert( ~index, Resources.Load( "Cursors/" + cursor ) as Texture2D );
		cursorTextureNameList.Insert( ~index, cursor );
		cursorTexture = cursorTextureList[~index];
	}
}
