/*
 * Plays the music track named in the inspector through the SoundManager singleton when the object
 * starts.
 */
using UnityEngine;

public class EndScreenMusic : MonoBehaviour 
{
	public string name;
	
	private void Start ()
	{
		SoundManager.Instance.PlayMusic(name);
	}
}
