/*
 * Wraps the object's audio source so other code can switch clips and play, pause or stop them,
 * while volume and mute follow the player's SFX settings. Start stores the source's own volume as
 * a base, applies the settings, then subscribes to settings, pause and monthly-report events;
 * OnDestroy removes those subscriptions. Pause and resume share a flag, so resume only restarts
 * sound that pause interrupted. Without an audio source every call does nothing.
 */
using UnityEngine;

public class AnimationSoundSwitcher : MonoBehaviour
{
	public AudioClip[] clips;
	
	private bool audioSourceIsPresent = false;
	/// <summary>
	/// Base volume read once in Start; each SFX change multiplies it afresh, e.g. 0.5 × 0.8 = 0.4,
	/// so changes never compound.
	/// </summary>
	private float sourceVolume;
	/// <summary>
	/// Set by PauseSound when sound was playing, cleared by ResumeSound after restarting it.
	/// </summary>
	private bool wasPlayingBeforePause = false;
	

	private void Start ()
	{
		// Find out whether or not there's an audio source present
		if ( gameObject.GetComponent<AudioSource>() != null )
		{
			audioSourceIsPresent = true;
			// Get current volume level of audio source, because player's SFX volume slider multiplies it when SFX volume is changed
			sourceVolume = audio.volume;
			// Initial values
			audio.mute = !PlayerData.SFXEnabled;// Should be muted in case if settings says it so
			audio.volume = sourceVolume * PlayerData.SFXVolume;// Set volume depending on player data
		}
		else
		{
			Debug.LogWarning( "This object has the AnimationSoundSwitcher script but no audio source!" );
		}

		RegisterEventHandlers();
	}

	private void OnDestroy()
	{
		// The events are static, so without this they would keep calling handlers of a destroyed
		// object.
		UnregisterEventHandlers();
	}

	private void RegisterEventHandlers()
	{
		Settings.SFXVolumeChanged += HandleSFXVolumeChanged;
		Settings.SFXStateChanged += HandleSettingsSFXStateChanged;
		OnEnableDisableSetPause.PauseEnabled += PauseSound;
		OnEnableDisableSetPause.PauseDisabled += ResumeSound;
		MonthlyPerformanceReport.ShowMonthlyReport += PauseSound;
		MonthlyPerformanceReport.HideMonthlyReport += ResumeSound;
	}
	
	
	private void UnregisterEventHandlers()
	{
		Settings.SFXVolumeChanged -= HandleSFXVolumeChanged;
		Settings.SFXStateChanged -= HandleSettingsSFXStateChanged;
		OnEnableDisableSetPause.PauseEnabled -= PauseSound;
		OnEnableDisableSetPause.PauseDisabled -= ResumeSound;
		MonthlyPerformanceReport.ShowMonthlyReport -= PauseSound;
		MonthlyPerformanceReport.HideMonthlyReport -= ResumeSound;
	}
	
	
	public void SwitchToClip(int clipIndex)
	{
		if (audioSourceIsPresent)
		{
			// Indexes past the end are ignored, e.g. with 3 clips index 3 fails 3 >= 4.
			if (clips.Length >= clipIndex + 1)
			{
				audio.clip = clips[clipIndex];
			}
		}
	}
	
	
	public void SwitchToExternalClip(AudioClip clip)
	{
		if (audioSourceIsPresent)
		{
			audio.clip = clip;
		}
	}
	
	
	public void SwitchToClipAndPlay(int clipIndex)
	{
		SwitchToClip(clipIndex);
		PlaySound();
	}


	public void PlaySound()
	{
		if (audioSourceIsPresent)
		{
			audio.Play();
		}
	}


	public void PauseSound( bool wasPaused )
	{
		if ( wasPaused )
		{
			return;
		}
		
		if (audioSourceIsPresent)
		{
			if (audio.isPlaying)
			{
				wasPlayingBeforePause = true;
			}
			audio.Pause();
		}
	}
	
	
	public void StopSound()
	{
		if (audioSourceIsPresent)
		{
			audio.Stop();
		}
	}
	
	
	public void ResumeSound( bool wasPaused )
	{
		if ( wasPaused )
		{
			return;
		}
		
		if (audioSourceIsPresent && wasPlayingBeforePause)
		{
			wasPlayingBeforePause = false;
			audio.Play();
		}
	}

	private void HandleSFXVolumeChanged()
	{
		if (audioSourceIsPresent)
		{
			audio.volume = sourceVolume * PlayerData.SFXVolume;
		}
	}


	void HandleSettingsSFXStateChanged (Settings obj)
	{
		if ( audioSourceIsPresent )
		{
			audio.mute = !obj.IsSFXOn();
		}
		else
		{
			Debug.Log( "No audio object to mute! Is this intentional?" );
		}
	}
}
