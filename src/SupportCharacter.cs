/*
 * A support character is built from a string dictionary and given a sequential unique id. Its
 * portrait texture is loaded from Resources into a static cache keyed by that id. PortraitTexture
 * reads back from the cache, so cached textures stay referenced after the character object is
 * gone.
 */
using System.Collections.Generic;
using UnityEngine;

public class SupportCharacter
{
	private static Dictionary<string, Texture2D> supportCharacterPortraitTextures = new Dictionary<string, Texture2D>();
	
	private const string SupportCharacterTexturePath = "SupportCharacterTextures";   // Everything will be loaded from Resources
	
	private string _uniqueId;
	private static int _uniqueIds = 0;
	private string _name;
	private string _portrait;
	private string _id;
	private Character.Profession _profession;
	
	public SupportCharacter(Dictionary<string, string> characterInformation, string id)
	{
		// Post-increment gives the first instance "0" and the next "1"; the counter is static and
		// shared by all instances.
		_uniqueId = (_uniqueIds++).ToString();
		// The indexer throws KeyNotFoundException if "name", "portrait" or "profession" is
		// missing. Enum.Parse throws if the profession text is not a Profession name.
		_name = characterInformation["name"];
		_id = id;
		_portrait = characterInformation["portrait"];
		_profession = (Character.Profession)System.Enum.Parse(typeof(Character.Profession), characterInformation["profession"]);
		
		
		PathToTexture = SupportCharacterTexturePath + "/" + 
			characterInformation["portrait"];
		
		AddOrUpdatePortrait(_uniqueId, PathToTexture);		
	}
	
	public string PathToTexture {get;protected set;}
	
	public Texture2D PortraitTexture {
		get {
			return GetPortrait(_uniqueId);
		}
	}

	public string Name {
		get {
			return _name;
		}
	}

	public string Portrait {
		get {
			return _portrait;
		}
	}

	public Character.Profession Profession {
		get {
			return _profession;
		}
	}

	public string Id {
		get {
			return _id;
		}
	}

	public string UniqueId {
		get {
			return _uniqueId;
		}
	}
	
	private static void AddOrUpdatePortrait(string character, string pathToPortrait)
	{
		// Resources.Load returns null when no asset exists at the path, and the as-cast yields
		// null for a non-texture asset, so the cache can hold null.
		Texture2D textureToSend = Resources.Load(pathToPortrait) as Texture2D;
		
		supportCharacterPortraitTextures.AddOrSet(character, textureToSend);
	}
	
	/// <summary>
	/// Returns null both for an unknown id and for an id whose cached texture is null.
	/// </summary>
	private static Texture2D GetPortrait(string character)
	{
		if (supportCharacterPortraitTextures.ContainsKey(character))
		{
			return supportCharacterPortraitTextures[character];
		}
		else
		{
			return null;
		}
	}
}
