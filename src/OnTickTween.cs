/*
 * Plays the attached iTweenEvent each time the ticker toggle reports a change, subscribing in
 * Start.
 */
using UnityEngine;

[RequireComponent(typeof(iTweenEvent))]
public class OnTickTween : MonoBehaviour 
{
	private iTweenEvent _tweenEvent;
	
	private void Start()
	{
		SetComponent();
		OnTickerToggleChangeActive.TickerToggleChanged += PlayTween;
	}
	
	private void SetComponent()
	{
		_tweenEvent = GetComponent<iTweenEvent>();
		if(_tweenEvent == null)
		{
			Debug.LogError("Script is missing a component iTweenEvent.");
		}
	}
	
	private void OnDestroy()
	{
		// The event is static, so without this the destroyed object would still be called.
		OnTickerToggleChangeActive.TickerToggleChanged -= PlayTween;
	}
	
	private void PlayTween()
	{
		_tweenEvent.Play();
	}
}
