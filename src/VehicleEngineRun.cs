/*
 * Plays a looping engine prefab under this vehicle and bends its pitch with movement, reading
 * velocity from an IMovementAgent component on the same GameObject. Pitch rises while the agent
 * has horizontal velocity and falls back toward the prefab's own pitch when it stops.
 */
using UnityEngine;

public class VehicleEngineRun : MonoBehaviour {
    
    IMovementAgent _movementAgent;
    public GameObject _enginePrefab;
    public float _maxPitch = 1.2f;
    public float _pitchChangeSpeed = 0.1f;
    GameObject _engineSound;

    float _originalPitch;

    void Start () {
        // Gets the IMovementAgent on the same GameObject. UpdatePitch reads its Velocity every
        // frame.
        _movementAgent = this.gameObject.GetComponent(typeof(IMovementAgent)) as IMovementAgent;

        _engineSound = Instantiate(_enginePrefab) as GameObject;
        _engineSound.transform.parent = this.transform;
        _engineSound.transform.localPosition = Vector3.zero;
        _engineSound.audio.Play();
      
        if(_engineSound != null) {
            // The prefab's starting pitch is the floor that LowerPitch returns to.
            _originalPitch = _engineSound.audio.pitch;
        } else {
            Debug.Log("Error! No engine sound prefab assigned to " + this.transform.name);
        }

    }

    void Update () {
        if (_engineSound != null)
        {
            UpdatePitch();
            Debug.Log(_engineSound.audio.pitch);
        }
        else
        {
            Debug.Log("Error! No engine sound prefab assigned to " + this.transform.name);
        }
    }

    private void UpdatePitch() {
        // Only the x and z components count, so vertical-only velocity lowers the pitch.
        if ((_movementAgent.Velocity.x != 0 ) || (_movementAgent.Velocity.z != 0 )) {
            HeightenPitch();
        } else {
            LowerPitch();
        }
    }

    private void HeightenPitch() {
        if(_engineSound.audio.pitch < _maxPitch && _engineSound.audio.pitch != _maxPitch) {
            // Pitch grows by _pitchChangeSpeed per frame while below _maxPitch, so the rate
            // depends on frame rate.
            _engineSound.audio.pitch = _engineSound.audio.pitch + _pitchChangeSpeed;
        }
    }
    private void LowerPitch() {
        if (_engineSound.audio.pitch > _originalPitch)
        {
            // Mathf.Max keeps the pitch from going below the original. With original 1.0 and step
            // 0.1, a pitch of 1.05 becomes 1.0 rather than 0.95.
            _engineSound.audio.pitch = Mathf.Max(_engineSound.audio.pitch - _pitchChangeSpeed, _originalPitch);
        }
    }
}
