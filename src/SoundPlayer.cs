using UnityEngine;
using System.Linq;

/// <summary>
/// Per-object sound: an optional start clip and a main clip are spawned as children and follow the
/// SFX settings and game pause events.
/// </summary>
public class SoundPlayer : MonoBehaviour
{
    // Reference to the audio source in this prefab
    GameObject _audioSource;
    GameObject _startAudioSource;
    public bool _loopSound;
    public GameObject startingAudioPrefab;
    public GameObject audioPrefab;
    public bool waitBeforePlayingSound;
    public bool startWaiting;
    public float audioTimer;
    public float audioStartingTime;
    private float _originalVolume;

    private bool _wasPlayingSound;
    private bool _wasPlayingStartSound;
    
    public bool LoopSound
    {
        get
        {
            return _loopSound;
        }
        set
        {
            _loopSound = value;
            // if there is an audio source available, pass the value to it.
            if (_audioSource != null)
                _audioSource.audio.loop = value;
        }
    }

    void Start()
    {
        if (startingAudioPrefab)
        {
            GameObject audio = Instantiate(startingAudioPrefab) as GameObject;
            audio.transform.parent = this.transform;
            audio.transform.localPosition = Vector3.zero;
            _startAudioSource = audio;
            _startAudioSource.audio.loop = false;
            _startAudioSource.audio.mute = !PlayerData.SFXEnabled;
            // The start sound is scaled only once here; later SFX volume and mute changes update
            // only the main source.
            _startAudioSource.audio.volume = _startAudioSource.audio.volume * PlayerData.SFXVolume;
        }

        if (audioPrefab)
        {
            GameObject audio = Instantiate(audioPrefab) as GameObject;
            audio.transform.parent = this.transform;
            audio.transform.localPosition = Vector3.zero;
            _audioSource = audio;
            // The prefab volume is kept so later changes rescale from it instead of compounding.
            // For example, 0.8 at SFX 0.5 gives 0.4, and then at SFX 1.0 gives 0.8.
            _originalVolume = _audioSource.audio.volume;
            _audioSource.audio.loop = _loopSound;
            _audioSource.audio.mute = !PlayerData.SFXEnabled;
            _audioSource.audio.volume = _originalVolume * PlayerData.SFXVolume;
        }
        else
        {
            Debug.Log("Error! No audioprefab to spawn! Sound will not be played.");
        }

        RegisterEventHandlers();
    }

    void OnDestroy()
    {
        UnregisterEventHandlers();
    }

    void Update()
    {
        if (waitBeforePlayingSound)
        {
            audioTimer += Time.deltaTime;
        }

        // Delayed playback starts only after StartPlayingSound sets startWaiting. Stopping first
        // ends the start sound, so the main clip takes over from it.
        if (waitBeforePlayingSound && startWaiting && audioTimer > audioStartingTime)
        {
           StopPlayingSound();
           _audioSource.audio.Play();
           startWaiting = false;
        }
    }

    private void RegisterEventHandlers() 
    { 
        Settings.SFXVolumeChanged += HandleSFXVolumeChanged;
        Settings.SFXStateChanged += HandleSettingsSFXStateChanged;
        OnEnableDisableSetPause.PauseEnabled += PauseSounds;
        OnEnableDisableSetPause.PauseDisabled += ResumeSounds;
        MonthlyPerformanceReport.ShowMonthlyReport += PauseSounds;
        MonthlyPerformanceReport.HideMonthlyReport += ResumeSounds;
    }

    private void UnregisterEventHandlers() 
    {
        Settings.SFXVolumeChanged -= HandleSFXVolumeChanged;
        Settings.SFXStateChanged -= HandleSettingsSFXStateChanged;
        OnEnableDisableSetPause.PauseEnabled -= PauseSounds;
        OnEnableDisableSetPause.PauseDisabled -= ResumeSounds;
        MonthlyPerformanceReport.ShowMonthlyReport -= PauseSounds;
        MonthlyPerformanceReport.HideMonthlyReport -= ResumeSounds;
    }

    /// <summary>
    /// Flags record which sources were playing so ResumeSounds restarts only those. When wasPaused
    /// is true, both methods leave the sounds alone.
    /// </summary>
    private void PauseSounds(bool wasPaused) 
    {
        // if the game has been paused by a pause menu
        // we do not want to do anything here
        if (wasPaused)
            return;

        // stop all playing sounds
        if (_audioSource != null)
            _wasPlayingSound = _audioSource.audio.isPlaying;

        // if there is a start sound...
        if (_startAudioSource != null)
            _wasPlayingStartSound = _startAudioSource.audio.isPlaying;

        if (_wasPlayingSound)
            _audioSource.audio.Pause();

        if (_wasPlayingStartSound)
            _startAudioSource.audio.Pause();

    }

    private void ResumeSounds(bool wasPaused) 
    {
        if (wasPaused)
            return;

        // resume any sounds that were playing
        if (_wasPlayingSound)
            _audioSource.audio.Play();

        if (_wasPlayingStartSound && _startAudioSource != null)
            _startAudioSource.audio.Play();
    }

    private void HandleSFXVolumeChanged()
    {
        if (_audioSource)
            _audioSource.audio.volume = _originalVolume * PlayerData.SFXVolume;
    }
    private void HandleSettingsSFXStateChanged(Settings obj)
    {
        if (_audioSource)
            _audioSource.audio.mute = !obj.IsSFXOn();
        else
            Debug.Log("No audio object to mute! Is this intentional?");
    }
    
    /// <summary>
    /// Plays the sound player's sound clip if it is
    /// not already playing.
    /// </summary>
    public void StartPlayingSound()
    {
        // Does nothing while the main clip plays. Without a main source IsSoundPlaying is false,
        // and a warning is logged on every call.
        if (!IsSoundPlaying())
        {
            // Stop existing audio first. This is important if the number of audio sources is limited.
            StopPlayingSound();

            if (_audioSource)
            { 
                if (!waitBeforePlayingSound) 
                { 
                    _audioSource.audio.Play(); 
                } 
                else
                {
                    audioTimer = 0;
                    startWaiting = true;
                }
            }
            else
                Debug.LogWarning(transform.parent.name + " has no sound clip defined!");

        }
    }
    
    /// <summary>
    /// Play the start sound immediately. This is for when we need a start and loop sound
    /// but the main sound is played on a delay. 
    /// </summary>
    public void StartPlayingStartingSound() 
    {
        if (!IsSoundPlaying()) 
        {
            // Stop existing audio first
            StopPlayingSound();

            if (_startAudioSource) 
            {
                _startAudioSource.audio.Play();
            }
        }
    }

    /// <summary>
    /// Stops the sound player's sound clip from
    /// playing.
    /// </summary>
    public void StopPlayingSound()
    {
        // Also runs when only the start sound is playing, so either clip can be silenced here.
        if (IsSoundPlaying() || (_startAudioSource != null && _startAudioSource.audio.isPlaying))
        {
            if (_audioSource)
            {
                _audioSource.audio.Stop();
            }
            else
                Debug.LogWarning(transform.parent.name + " has no sound clip defined!");
            
            if (_startAudioSource)
            {
                _startAudioSource.audio.Stop();
            }
        }
    }

    /// <summary>
    /// Returns whether the sound player's sound clip
    /// is playing or not.
    /// </summary>
    public bool IsSoundPlaying()
    {
        if (_audioSource)
        {
            return (_audioSource.audio.isPlaying);
        }
        else
        {
            Debug.LogWarning(transform.parent.name + " has no sound clip defined!");
            return false;
        }
    }
}
