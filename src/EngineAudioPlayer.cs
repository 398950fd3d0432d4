/*
 * Plays a looping engine sound for a vehicle and raises or lowers its pitch with the vehicle's
 * speed. Start finds the movement agent on the parent object, spawns the sound prefab as a child
 * with a looping AudioSource whose mute and volume come from PlayerData, and subscribes to the
 * static Settings events. OnDestroy removes those subscriptions again. Each Update passes the
 * agent's Speed into the pitch calculation.
 */
using UnityEngine;

public class EngineAudioPlayer : MonoBehaviour 
{
    public GameObject engineSoundPrefab;
    private GameObject _engineGo;
    private AudioSource _engineSource;

    private IMovementAgent _movementAgent;
    public float _maxPitch = 1.5f;
    public float _minPitch = 0.8f;
    
    void Start () 
    {
        SetComponents();
        InitAudioSource();
        RegisterEventHandlers();
    }

    private void SetComponents()
    {
        // The agent is looked up on the parent, so this component must sit on a direct child of
        // the object that carries the IMovementAgent.
        _movementAgent = (transform.parent.gameObject.GetComponent(typeof(IMovementAgent)) as IMovementAgent);

        CheckComponents();
    }

    private void CheckComponents()
    {
        if (_movementAgent == null || engineSoundPrefab == null)
            Debug.LogError("Script is missing components or script location is invalid, check the vehicle prefab");
    }


    void OnDestroy()
    {
        UnregisterEventHandlers();
    }

    private void RegisterEventHandlers()
    {
        // These Settings events are static, so the handlers must be removed in OnDestroy or the
        // events would keep calling into this destroyed component.
        Settings.SFXStateChanged += HandleSettingsSFXStateChanged;
        Settings.SFXVolumeChanged += HandleSFXVolumeChanged;
    }

    private void UnregisterEventHandlers()
    {
        Settings.SFXStateChanged -= HandleSettingsSFXStateChanged;
        Settings.SFXVolumeChanged -= HandleSFXVolumeChanged;
    }

    private void HandleSettingsSFXStateChanged(Settings obj)
    {
        _engineSource.audio.mute = !obj.IsSFXOn();
    }

    private void HandleSFXVolumeChanged()
    {
        _engineSource.audio.volume = PlayerData.SFXVolume;
    }

    private void InitAudioSource()
    {
        _engineGo = CreateAudioChild(engineSoundPrefab);
        // The prefab's root object must carry an AudioSource, because the source is read straight
        // from the spawned instance.
        _engineSource = _engineGo.audio;
        _engineSource.loop = true;
        _engineSource.audio.mute = ! PlayerData.SFXEnabled;
        _engineSource.volume = PlayerData.SFXVolume;
        _engineSource.Play();
    }

    private GameObject CreateAudioChild(GameObject prefab)
    {
        GameObject sound = Instantiate(prefab) as GameObject;
        sound.transform.parent = transform;
        sound.transform.localScale = Vector3.one;
        sound.transform.localPosition = Vector3.zero;
        sound.transform.localRotation = Quaternion.identity;
        return sound;
    }

    void CalculatePitchBySpeed(float speed , Vector3 velocity)
    {
        float vehicleSpeed = _movementAgent.Velocity.magnitude;
        // The target pitch is the ratio of current velocity to the agent's Speed, clamped to
        // _minPitch.._maxPitch. For example, with Speed 10, a velocity magnitude of 5 gives 0.5,
        // which is raised to 0.8, while a magnitude of 12 gives 1.2.
        float targetPitch = Mathf.Min(Mathf.Max(_minPitch, vehicleSpeed / speed), _maxPitch); 
        // The pitch moves only part of the gap each frame, by Time.deltaTime * speed. At 0.02 s
        // per frame and Speed 10 it closes 20% of the distance to the target, which smooths sudden
        // speed changes.
        float newPitch = Mathf.Lerp(_engineSource.pitch, targetPitch, Time.deltaTime * speed);
        _engineSource.pitch = newPitch;
    }

    void Update()
    {
        CalculatePitchBySpeed(_movementAgent.Speed , _movementAgent.Velocity);
    }
}
