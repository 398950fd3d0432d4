/*
 * Plays a siren sound for the parent fire truck, switched on and off with Tab while that truck is
 * selected. Start finds the truck on the parent, subscribes to the SFX settings events and spawns
 * one randomly chosen siren prefab as a stopped child. Each switch-on destroys the current siren
 * child and spawns a new random one, setting mute and volume from PlayerData before playing. The
 * settings handlers then adjust whichever source is current, and OnDestroy unsubscribes them.
 */
using UnityEngine;

public class SirenAudioPlayer : MonoBehaviour
{
    public GameObject[] sirenSoundPrefabs;

    private GameObject _sirenGo = null;
    private AudioSource _sirenSource = null;
    private FireTruck _firetruck = null;
    // Use this for initialization
    void Start()
    {
        SetComponents();
        RegisterEventHandlers();
        InitAudioSource();
    }

    void OnDestroy()
    {
        UnregisterEventHandlers();
    }

    private void RegisterEventHandlers()
    {
        Settings.SFXStateChanged += HandleSettingsSFXStateChanged;
        Settings.SFXVolumeChanged += HandleSFXVolumeChanged;
    }

    private void UnregisterEventHandlers()
    {
        Settings.SFXStateChanged -= HandleSettingsSFXStateChanged;
        Settings.SFXVolumeChanged -= HandleSFXVolumeChanged;
    }

    private void InitAudioSource()
    {
        // Spawning the source here gives the settings handlers and Update a source to work on from
        // the first frame.
        _sirenSource = GetRandomSource();
        _sirenSource.Stop();
    }

    private void SetComponents()
    {
        // Expects this component on a child object of the vehicle that carries the FireTruck.
        _firetruck = transform.parent.gameObject.GetComponent<FireTruck>();
        CheckComponents();
    }

    private void CheckComponents()
    {
        if (_firetruck == null || sirenSoundPrefabs == null)
        {
            Debug.LogError("Script is missing components or script location is invalid, check the vehicle prefab");
        }
    }

    private void HandleSettingsSFXStateChanged(Settings obj)
    {
        _sirenSource.audio.mute = !obj.IsSFXOn();
    }
    private void HandleSFXVolumeChanged()
    {
        _sirenSource.audio.volume = PlayerData.SFXVolume;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
            if (_firetruck.Selected)
                ToggleSirenSound();
    }

	private AudioSource GetRandomSource()
	{
        
        if (sirenSoundPrefabs == null || sirenSoundPrefabs.Length == 0)
        {
            return null;
            
        }
		
		// Random.Range with ints excludes the upper bound, so three prefabs give an index of 0, 1
		// or 2.
		int selector = Random.Range(0, sirenSoundPrefabs.Length);
		
		if(_sirenGo != null)
		{
			// Keeps at most one siren child alive, so each toggle does not leave old sound objects
			// behind.
			Destroy(_sirenGo);	
		}
		
		_sirenGo = CreateAudioChild( sirenSoundPrefabs[selector] );
		return _sirenGo.audio;
	}

    private GameObject CreateAudioChild(GameObject prefab)
    {
        GameObject go = Instantiate(prefab) as GameObject;
        
        // The child is parented and its local transform reset so the sound plays from this
        // object's position.
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    void ToggleSirenSound()
    {
        if (_sirenSource.isPlaying)
        {
            _sirenSource.Stop();
        }
        else
        {
            // A new random siren is picked on every switch-on, and the new source gets the current
            // mute and volume here because the settings events only reach it on later changes.
            _sirenSource = GetRandomSource();
            _sirenSource.mute = !PlayerData.SFXEnabled;
            _sirenSource.volume = PlayerData.SFXVolume;
            _sirenSource.Play();
        }
    }

}
