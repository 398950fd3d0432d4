/*
 * Copies both inspector flags onto the object's audio source at start, if present.
 */
using UnityEngine;
public class IgnoreListener : MonoBehaviour
{
	public bool ignoreListenerVolume; 
	public bool ignoreListenerPause;
	
	void Start()
	{
		if (audio)
		{
			audio.ignoreListenerVolume = ignoreListenerVolume;
			audio.ignoreListenerPause = ignoreListenerPause;
		}
	}
}
