/*
 * Single scene-wide audio controller that owns five child AudioSources (UI sound, effect, voice,
 * music, ambient), keeps master, music and SFX volumes in step with PlayerData and the Settings
 * events, and plays named clips taken from prefab GameObjects. Awake claims the static instance,
 * builds the sources, subscribes to Settings and PauseMenu, then applies the stored enabled flags.
 * PlayVoice only queues an event. Update plays the head of the queue, and VoiceWait removes it
 * after the clip's length so the next one can start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// These values are matched against the values returned by Config.GetVoiceEvents() to choose a
    /// voice prefab.
    /// </summary>
    public enum VoiceEvent
    {
        Negative, Positive, Confirm, StandBy, VictimsFound, NoVictimsFound, SetupCoupler,
        Arrival, TransportPatient, RefillWater, WaterTankLow, WaterTankEmpty
    }

    /// <summary>
    /// GetNamedSound finds an entry by case-insensitive name, and the AudioSource on its clipGo
    /// supplies the clip and its base volume.
    /// </summary>
    [System.Serializable]
    public class NamedSound
    {
        public string name;
        public GameObject clipGo;
    }

    static SoundManager _Instance;
    /// <summary>
    /// If no manager exists yet, one is created from the Resources prefab "GUI/_SoundManager",
    /// whose Awake already sets _Instance before the assignment below.
    /// </summary>
    public static SoundManager Instance
    {
        get
        {
            // if there isn't an instance of the current sound manager in the scene, instantiate one now
            if (_Instance == null)
            {
                GameObject instance = Instantiate(Resources.Load("GUI/_SoundManager")) as GameObject;
                _Instance = instance.GetComponent<SoundManager>();
            }
            return _Instance;
        }
    }

   /// <summary>
   /// GetVoiceAudioSource adds the Config voice-event keys to this prefix to get Resources paths.
   /// </summary>
   private const string _voicePrefabPath = "Sounds/Voices/";
   private AudioSource _musicSource; 
   private AudioSource _ambientSource;
   private AudioSource _uiSoundSource;
   private AudioSource _uiEffectSource;
   private AudioSource _voiceSource;
   private float _masterVolume;
   private float _musicVolume;
   private float _sfxVolume;
   /// <summary>
   /// Base volume of the current music track's prefab. The music source plays at this times
   /// _musicVolume, e.g. 0.8 * 0.5 = 0.4.
   /// </summary>
   private float _musicPrefabVolume;
   private bool _masterEnabled;
   private bool _musicEnabled;
   private bool _sfxEnabled;
   /// <summary>
   /// The music and ambient positions are saved on pause because Stop rewinds a source.
   /// </summary>
   private float _musicTime = 0.0f;
   private float _ambientTime = 0.0f;
   public NamedSound[] uiSounds;
   public NamedSound[] musicTracks;
   public NamedSound[] ambientTracks;
   /// <summary>
   /// The entry at index 0 is the voice currently playing. PlayVoice keeps entries unique.
   /// </summary>
   private List<VoiceEvent> _voiceQueue = new List<VoiceEvent>();
   /// <summary>
   /// Stays false while VoiceWait is timing the current voice clip.
   /// </summary>
   private bool _voiceReadyToPlay = true;

    // this has to be on the instance of the sound manager in the scene
    void Awake()
    {
        // if this is the first instance of the sound manager, set it to this instance
        if (_Instance == null)
        {
            _Instance = this;
        }
        // otherwise, if there's already a sound manager and it isn't this one, kill this instance and exit out of the method
        else if (_Instance != null && _Instance != this)
        {
            // A duplicate returns before subscribing. Its OnDestroy unsubscribes only delegates
            // bound to itself, so the surviving instance keeps its handlers.
            GameObject.Destroy(this.gameObject);
            return;
        }

        AudioListener.pause = false;
        ReadVoiceLanguage();
        // The sources must exist before MusicEnabled below, because UpdateMusicVolume writes to
        // _musicSource.
        InitializeAudioSources();
        RegisterEventHandlers();
        // Sets a base of 1 so music volume has a value before PlayMusic reads a track's prefab
        // volume.
        _musicPrefabVolume = 1.0f;
        SetSpeakerMode(PlayerData.SpeakerValue);
        MasterEnabled(PlayerData.MasterEnabled);
        MusicEnabled(PlayerData.MusicEnabled);
        SFXEnabled(PlayerData.SFXEnabled);
    }

    void OnDestroy()
    {
        UnregisterEventHandlers();
    }
    void Update()
    {
        if (_voiceQueue.Count > 0 && _voiceReadyToPlay)
        {
            // If no clip is found, length stays 0, so VoiceWait drops the entry after a
            // zero-second wait.
            float length = 0f;
            _voiceReadyToPlay = false;
            PlayVoiceNow(_voiceQueue[0], ref length);
            StartCoroutine(VoiceWait(length));
        }
    }

    private void RegisterEventHandlers() 
    {
        Settings.RevertSettings += HandleRevertSettings;
        PauseMenu.PauseMenuToggled += ToggleSound;
        Settings.MasterVolumeChanged += UpdateMasterVolume;
        Settings.MusicVolumeChanged += UpdateMusicVolume;
        Settings.SFXVolumeChanged += UpdateSFXVolume;
        Settings.MasterStateChanged += HandleMasterStateChanged;
        Settings.MusicStateChanged += HandleSettingsMusicStateChanged;
        Settings.SFXStateChanged += HandleSFXStateChanged;
        Settings.PreviewMasterVolume += HandlePreviewMasterVolume;
        Settings.PreviewMusicVolume += HandlePreviewMusicVolume;
        Settings.PreviewSFXVolume += HandlePreviewSFXVolume;
        Settings.SpeakerModeChanged += RestartSounds;
        Settings.VoiceLanguageChanged += HandleVoiceLanguageChanged;
    }

    private void UnregisterEventHandlers() 
    {
        Settings.RevertSettings -= HandleRevertSettings;
        PauseMenu.PauseMenuToggled -= ToggleSound;
        Settings.MasterVolumeChanged -= UpdateMasterVolume;
        Settings.MusicVolumeChanged -= UpdateMusicVolume;
        Settings.SFXVolumeChanged -= UpdateSFXVolume;
        Settings.MasterStateChanged -= HandleMasterStateChanged;
        Settings.MusicStateChanged -= HandleSettingsMusicStateChanged;
        Settings.SFXStateChanged -= HandleSFXStateChanged;
        Settings.PreviewMasterVolume -= HandlePreviewMasterVolume;
        Settings.PreviewMusicVolume -= HandlePreviewMusicVolume;
        Settings.PreviewSFXVolume -= HandlePreviewSFXVolume;
        Settings.SpeakerModeChanged -= RestartSounds;
        Settings.VoiceLanguageChanged -= HandleVoiceLanguageChanged;
    }

    private void InitializeAudioSources()
    {
        // Only the UI sound source ignores the listener pause, so UI sounds still play while the
        // pause menu has paused the AudioListener.
        _uiSoundSource = CreateSourceAndParent("UISoundSource", true);
        _uiEffectSource = CreateSourceAndParent("EffectSource");
        _voiceSource = CreateSourceAndParent("VoiceSource");
        _musicSource = CreateSourceAndParent("MusicSource");
        _ambientSource = CreateSourceAndParent("AmbientSource");
    }

    /// <summary>
    /// Each source sits on its own child GameObject at the manager's local origin.
    /// </summary>
    AudioSource CreateSourceAndParent(string name, bool ignoreListenerPause = false, bool ignoreListererVolume = false)
    {
        GameObject audioSourceParent = new GameObject(name);
        audioSourceParent.transform.parent = this.transform;
        audioSourceParent.transform.localPosition = Vector3.zero;
        audioSourceParent.transform.localScale = Vector3.one;
        AudioSource source = audioSourceParent.AddComponent<AudioSource>();
        source.ignoreListenerPause = ignoreListenerPause;
        source.ignoreListenerVolume = ignoreListererVolume;
        return source;
    }

    public void PlayMusic(string musicClipName)
    {
        // The name must exist in musicTracks and its GameObject must carry an AudioSource, or the
        // lookup yields null.
        AudioSource musicSource = GetNamedSound(musicClipName, musicTracks).audio;
        _musicPrefabVolume = musicSource.volume;
        _musicSource.loop = true;
        _musicSource.clip = musicSource.clip;
        _musicSource.volume = _musicPrefabVolume * _musicVolume;
        _musicSource.Play();
    }
    public void StopMusic()
    {
        _musicSource.Stop();
    }

    public void PlayAmbient(string ambientClipName)
    {
        AudioSource ambientSource = GetNamedSound(ambientClipName, ambientTracks).audio;
        _ambientSource.loop = true;
        _ambientSource.clip = ambientSource.clip;
        // Ambient keeps the prefab's own volume, so only the master listener volume scales it.
        _ambientSource.volume = ambientSource.volume;
        _ambientSource.Play();
    }
    public void StopAmbient()
    {
        _ambientSource.Stop();
    }

    void HandleRevertSettings()
    {
        UpdateMasterVolume();
        UpdateMusicVolume();
        UpdateSFXVolume();
    }
    
    /// <summary>
    /// Preview handlers change the live output only, not PlayerData or the cached fields, so
    /// HandleRevertSettings can restore the stored values.
    /// </summary>
    void HandlePreviewMasterVolume(Settings obj)
    {
        float previewMasterVolume = obj.MasterVolumeValue;
        if (!obj.IsMasterOn())
            previewMasterVolume = 0.0f;
        
        AudioListener.volume = previewMasterVolume;
    }

    void HandlePreviewMusicVolume(Settings obj)
    {
        float previewMusicVolume = obj.MusicVolumeValue;
        if (_musicSource)
        {
            _musicSource.volume = _musicPrefabVolume * previewMusicVolume;
            _musicSource.mute = !obj.IsMusicOn();
        }
    }

    void HandlePreviewSFXVolume(Settings obj)
    {
        // SFX volume is previewed by playing the "buttonclick" UI sound at the candidate volume.
        if (obj.IsSFXOn())
            PlayEffect("buttonclick", obj.SFXVolumeValue);
    }

    /// <summary>
    /// Runs on a speaker mode change: reapplies all three volumes, then starts the ambient and
    /// music sources again.
    /// </summary>
    void RestartSounds()
    {
        UpdateMasterVolume();
        UpdateMusicVolume();
        UpdateSFXVolume();
        _ambientSource.Play();
        _musicSource.Play();
    }

    void ToggleMusic(bool pause)
    {
        // we want to save the music time before we stop, so the song resumes instead of restart
        if (pause)
        {
            // The time is read before Stop, and restored before Play in the other branch.
            _musicTime = _musicSource.time;
            _musicSource.Stop();
        }
        else
        {
            _musicSource.time = _musicTime;
            _musicSource.Play();
        }
    }

    void ToggleAmbient(bool pause)
    {
        if (pause) 
        {
            _ambientTime = _ambientSource.time;
            _ambientSource.Stop();
        }
        else
        {
            _ambientSource.time = _ambientTime;
            _ambientSource.Play();
        }
    }
    void ReadVoiceLanguage()
    {
        Config.GetSupportedVoiceLanguage(PlayerData.CurrentVoiceLanguage);
    }

    void HandleMasterStateChanged(Settings obj)
    {
        MasterEnabled(obj.IsMasterOn());
    }

    void HandleSettingsMusicStateChanged(Settings obj)
    {
        MusicEnabled(obj.IsMusicOn());
    }
    void HandleSFXStateChanged(Settings obj)
    {
        SFXEnabled(obj.IsSFXOn());
    }

    void HandleVoiceLanguageChanged()
    {
        Config.voiceDictionary = null;
        ReadVoiceLanguage();
    }

    void SetSpeakerMode(string speakerValue)
    {
        Settings.SpeakerMode mode = PlayerData.GetParsedEnum<Settings.SpeakerMode>(PlayerData.SpeakerValue);
        AudioSettings.speakerMode = Settings.speakerModeEnumDictionary[mode];
    }

    void UpdateMasterVolume()
    {
        // Disabling master sets the volume to 0 but leaves PlayerData.MasterVolume untouched for
        // when it is enabled again.
        _masterVolume = _masterEnabled ? PlayerData.MasterVolume : 0.0f;
        AudioListener.volume = _masterVolume;
    }

    void UpdateMusicVolume()
    {
        _musicVolume = _musicEnabled ? PlayerData.MusicVolume : 0.0f;
        _musicSource.volume = _musicPrefabVolume * _musicVolume;
        // Clears any mute left by HandlePreviewMusicVolume.
        _musicSource.mute = false;
    }

    void UpdateSFXVolume()
    {
        // _sfxVolume is read only when a clip starts, so sounds already playing keep their volume.
        _sfxVolume = _sfxEnabled ? PlayerData.SFXVolume : 0.0f;
    }

    void MasterEnabled(bool masterEnabled)
    {
        _masterEnabled = masterEnabled;
        UpdateMasterVolume();
    }

    void MusicEnabled(bool musicEnabled)
    {

        _musicEnabled = musicEnabled;
        UpdateMusicVolume();
    }

    void SFXEnabled(bool sfxEnabled)
    {
        _sfxEnabled = sfxEnabled;
        UpdateSFXVolume();
    }

    IEnumerator VoiceWait(float time)
    {
        yield return new WaitForSeconds(time);
        // Because PlayVoice rejects duplicates, this removes exactly the head entry that was just
        // played.
        _voiceQueue.Remove(_voiceQueue[0]);
        _voiceReadyToPlay = true;
    }

    void ToggleSound(PauseMenu pauseMenu) 
    {
        // if the pause menu is open,
        // pause the audio listener
        // which will toggle all sounds that are not explicitly muted
        AudioListener.pause = pauseMenu.IsPauseMenuOpen();
        // Music and ambient are also stopped and resumed explicitly, so they keep their positions
        // and continue from the saved time.
        ToggleMusic(pauseMenu.IsPauseMenuOpen());
        ToggleAmbient(pauseMenu.IsPauseMenuOpen());
    }

    public void PlayUISound(string clipName)
    {
        AudioSource uiSource = GetNamedSound(clipName, uiSounds).audio;
        // Volume is the prefab's volume times _sfxVolume, e.g. 0.5 * 0.6 = 0.3. PlayOneShot lets
        // clicks overlap.
        float volume = uiSource.volume * _sfxVolume;
        _uiSoundSource.PlayOneShot(uiSource.clip, volume);
     }

    public void PlayEffect(string clipName, float sfxVolume)
    {
        AudioSource uiSource = GetNamedSound(clipName, uiSounds).audio;
        float volume = uiSource.volume * sfxVolume;
        // This assigns the clip to the one shared effect source, so a new effect replaces whatever
        // effect is still playing.
        _uiEffectSource.clip = uiSource.clip;
        _uiEffectSource.volume = volume;
        _uiEffectSource.Play();
    }

    public void PlayEffect(string clipName)
    {
        PlayEffect(clipName, _sfxVolume);
    }
    
    public void PlayVoice(VoiceEvent voice)
    {
        // A voice already queued or playing is ignored rather than repeated.
        if (!_voiceQueue.Contains(voice))
            _voiceQueue.Add(voice);
        
    }

    private void PlayVoiceNow(VoiceEvent voice, ref float length)
    {
        AudioSource voiceSource = GetVoiceAudioSource(voice);
        if (voiceSource == null || voiceSource.clip == null)
            return;
        float volume = voiceSource.volume * _sfxVolume;
        length = voiceSource.clip.length;
        _voiceSource.PlayOneShot(voiceSource.clip, volume);
    }

    public GameObject GetNamedSound(string name, NamedSound[] soundArray)
    {
        foreach (NamedSound sound in soundArray)
        {
            // Both sides are lowercased. The first match wins, and null is returned when nothing
            // matches.
            if (sound.name.ToLower().Equals(name.ToLower()))
            {
                return sound.clipGo;
            }
        }
        return null;
    }

    private AudioSource GetVoiceAudioSource(VoiceEvent type)
    {
        // Keeps the keys whose value equals the requested event. Each key is a prefab name under
        // _voicePrefabPath.
        List<string> voiceValues = Config.GetVoiceEvents().
            Where(obj => obj.Value == type).Select(obj => obj.Key).ToList();

        if (voiceValues == null || voiceValues.Count == 0)
            return null;

        // The upper bound of the integer Random.Range is exclusive, so with 3 matches the index is
        // 0, 1 or 2. This picks one variant at random.
        int index = Random.Range(0, voiceValues.Count);
        string prefabPath = _voicePrefabPath + voiceValues[index];
        AudioSource returnValue = LoadAudioSourceFromResources(prefabPath);
        return returnValue;
    }

    private AudioSource LoadAudioSourceFromResources(string path)
    {
        // A missing prefab logs a warning. A prefab without an AudioSource logs an error and still
        // returns null.
        GameObject prefab = Resources.Load(path) as GameObject;

        if (prefab == null)
        {
            Debug.LogWarning("Missing voice prefab!");
            return null;
        }

        AudioSource audio = prefab.audio;

        if (audio == null)
        {
            Debug.LogError(prefab.name +  " prefab is missing Audio Source!");
        }
        return audio;
    }
}
