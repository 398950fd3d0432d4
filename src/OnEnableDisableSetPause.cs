/*
 * While this object is enabled, the game is paused without showing a menu. Disabling it restores
 * the pause state recorded on enable, unless the pause menu reports a forced pause. Both changes
 * raise static events that carry the recorded state.
 */
using UnityEngine;

public class OnEnableDisableSetPause : MonoBehaviour {
	
	public bool pauseSounds = false;
	
	private bool _wasPauseOn = false;
	
	public static event System.Action<bool> PauseEnabled;
	public static event System.Action<bool> PauseDisabled;
	
	void OnEnable( ){
		
		_wasPauseOn = PauseMenu.Instance.GetPauseState( );
		
		if( PauseEnabled != null ){
			PauseEnabled( _wasPauseOn );
		}
		
		if( !PauseMenu.Instance.ForcedPause )
			PauseMenu.Instance.SetPauseWithoutMenu( true );
	}
	
	void OnDisable( ){
		
		if( PauseDisabled != null ){
			PauseDisabled( _wasPauseOn );
		}
		
		if( !PauseMenu.Instance.ForcedPause )
			PauseMenu.Instance.SetPauseWithoutMenu( _wasPauseOn );
		
	}
}
