using UnityEngine;
using System.Collections;

/// <summary>
/// Represents an object that can be modified by the user in FireWorkshop
/// </summary>
public class ObjectToEdit : MonoBehaviour {

	private MeshRenderer _renderer;
	private AudioSource _audioSource;

	void Start () 
	{
		// Only the first child renderer and audio source are used; either can be null.
		_renderer = GetComponentInChildren<MeshRenderer>();
		_audioSource = GetComponentInChildren<AudioSource>();
	}

    /// <summary>
    /// Sets the texture for the childs renderer.
    /// The texture must be in png format.
    /// </summary>
    /// <returns><c>true</c>, if texture is changed, <c>false</c> otherwise.</returns>
    /// <param name="pathToTexture">The absolute path to the texture</param>
    public bool SetTexture(string pathToTexture)
    {
		//check if the png exists first
        if (!System.IO.File.Exists(pathToTexture))
        {
        	return false;	
        }
        
        if (_renderer == null)
        {
            return false;
        }

        StartCoroutine(LoadTexture(pathToTexture));
        return true;
    }

	/// <summary>
	/// Sets the audio.
	/// </summary>
	/// <returns><c>true</c>, if audio was set, <c>false</c> otherwise.</returns>
	/// <param name="filePath">File path.</param>
    public bool SetAudio(string filePath)
    {
		//check if the file exists first
        if (!System.IO.File.Exists(filePath))
        {
        	return false;	
        }
        
        // The audio source is checked here because it is used for playback.
        if (_audioSource == null)
        {
            return false;
        }

        StartCoroutine(LoadAudio(filePath));
        return true;
    }

	/// <summary>
	/// Loads the texture.
	/// </summary>
	/// <returns>The texture.</returns>
	/// <param name="pathToTexture">path to the texture.</param>
	private IEnumerator LoadTexture(string pathToTexture) 
	{
		WWW www = new WWW("file://" + pathToTexture);
		yield return www;
		
		Texture2D texture = www.texture;
		
		FireTruck.SetTextureRecursively(_renderer.gameObject, texture);
	}

	/// <summary>
	/// Loads an audio clip and plays it.
	/// </summary>
	/// <returns>The audio.</returns>
	/// <param name="pathToAudio">path to the audio clip</param>
	private IEnumerator LoadAudio(string pathToAudio) 
	{
		WWW www = new WWW("file://" + pathToAudio);
		yield return www;
		
		// SetAudio starts this only when a child AudioSource was found.
		_audioSource.clip = www.audioClip;
		_audioSource.Play();
	}

	/// <summary>
	/// Let the object check for mouse events
	/// </summary>
	private void OnMouseOver()
	{
		if (Input.GetMouseButtonUp(0))
		{
			
		}
	}

}
