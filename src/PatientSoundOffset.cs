/*
 * Plays the sound at start, then replays it after a random whole-second wait from min to max minus
 * one, rolling a new wait each time.
 */
using UnityEngine;

public class PatientSoundOffset : MonoBehaviour 
{
	public float timeToMoan;
	public int waitingTime; 
	private SoundPlayer player;
	public int min = 20; 
	public int max = 40; 
	
	void Start () 
	{
		player = GetComponent<SoundPlayer>();
		player.StartPlayingSound();
		randNumber();
	}
	
	void randNumber ()
	{
		waitingTime = Random.Range ( min, max );
	}
	
	void Update () 
	{
		timeToMoan += Time.deltaTime;
		if(timeToMoan > waitingTime)
		{
			player.StartPlayingSound();
			timeToMoan = 0; 
			randNumber();
		}
	}
}
