using UnityEngine;
 
/// <summary>
/// Plays the shared "buttonclick" UI sound on the chosen trigger; audioClip, volume and pitch are
/// not used for playback.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Button Sound")]
public class UIButtonSound : MonoBehaviour
{
	/// <summary>
	/// Audio clip to be played.
	/// </summary>
	[HideInInspector]public AudioClip audioClip;

	/// <summary>
	/// Trigger condition -- when should the sound be played?
	/// </summary>
	public Trigger trigger;
	
	/// <summary>
	/// Volume at which the sound will be played.
	/// </summary>
	[HideInInspector]public float volume = 1f;

	/// <summary>
	/// Pitch at which the sound will be played.
	/// </summary>
	
	[HideInInspector]public float pitch = 1f;

	void OnHover (bool isOver) {
		// The enabled check keeps a disabled component silent even though NGUI still sends it
		// events.
		if (enabled) {
			if (isOver && trigger == Trigger.OnMouseOver)
                SoundManager.Instance.PlayUISound("buttonclick");

			// Hover-out and release fire on the false state of the same events as hover-in and
			// press.
			if (!isOver && trigger == Trigger.OnMouseOut)
                SoundManager.Instance.PlayUISound("buttonclick");
		}
	}

	void OnPress (bool isPressed) {
		if (enabled) {
			if (isPressed && trigger == Trigger.OnPress)
                SoundManager.Instance.PlayUISound("buttonclick");

			if (!isPressed && trigger == Trigger.OnRelease)
                SoundManager.Instance.PlayUISound("buttonclick");
		}
	}

	void OnClick () {
		if (enabled && trigger == Trigger.OnClick)
            SoundManager.Instance.PlayUISound("buttonclick");
	}
	/// <summary>
	/// Type of trigger to detect.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}
}
