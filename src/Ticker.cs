/*
 * A singleton game clock that, while unpaused, runs a tick about once per second. Each tick first
 * checks whether a mission is due, which pauses the clock and ends the tick. Otherwise it raises
 * the tick event, lowers station maintenance and tidiness, may run random game events, and clears
 * the prop-usage record. Play-time in minutes is published every frame, paused or not. The clock
 * starts paused, and when ComplaintDialog.EventRun fires during a tick, no further events start in
 * that tick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class Ticker : MonoBehaviour
{
	public event Action<Ticker> tick;
    public event Action tickerToggled;
	
	private float _timeElapsedSinceLastTick;
	
	private static Ticker _instance;
	public static Ticker Instance
	{
		get { return _instance; }
	}
	
	private List<GameEvent> _allEvents;

	private int _tickCount;
	
	private bool _paused;
	public bool Paused
	{
		get { return _paused; }
	}
	
	public void Pause()
	{
		_paused = true;
	}

	private float secondsElapsed;
	private int minutesElapsed;
	
	/// <summary>
	/// Key - Name of the prop used.
	/// Value - Lists of characters using it.
	/// </summary>
	private Dictionary<string, List<Character>> _objectUsedInSinceLastTick;
	
	private int _ticksUntilNextMission;

	#region Events of MonoBehaviours
	
	private void Awake()
	{
		// A second Ticker logs an error and leaves the first as Instance, but it still initializes
		// and runs its own Update.
		if (_instance != null)
		{
			Debug.LogError("Multiple Ticker instances running!");
		}
		else
		{
			_instance = this;
		}
		
		_allEvents = new List<GameEvent>();
		
		Debug.Log("Adding " + EventHolder.Instance.events.Count + " events.");
		_allEvents.AddRange(EventHolder.Instance.events);

		_objectUsedInSinceLastTick = new Dictionary<string, List<Character>>();
		
		float secondsInAMinute = 60; 
		// The factor 0.2 to 0.3 times 60 floors to a mission interval of 12 to 18 ticks. It is
		// rolled only here, so every later mission reuses the same interval.
		float missionTimeInHours = UnityEngine.Random.Range(0.2f, 0.3f);
		_ticksUntilNextMission = Mathf.FloorToInt(missionTimeInHours * secondsInAMinute);

		// No ticks run until TogglePause or SetPaused(false) is called.
		SetPaused(true);
        ComplaintDialog.EventRun += HandleEventRun;
    }

    private void OnDestroy()
    {
        ComplaintDialog.EventRun -= HandleEventRun;
    }

    private void HandleEventRun()
    {
        _eventRunDuringTick = true;
    }

    #endregion
	
	/// <summary>
	/// Announces the prop to the ticker. Used to tell which props are
	/// used in the last tick-round.
	/// </summary>
	public void PropUsed(string objectName, Character character)
	{
		// Nothing is deduplicated, so a character reported twice for one prop appears twice in its
		// list.
		if (_objectUsedInSinceLastTick.ContainsKey(objectName))
		{
			List<Character> users = _objectUsedInSinceLastTick[objectName];
			users.Add (character);
		}
		else
		{
			_objectUsedInSinceLastTick.Add(objectName, new List<Character>(new Character[] {character}));
		}
	}

	private void Update()
	{
		secondsElapsed += Time.deltaTime;
		// For example, 125 seconds floors to 2, so the global value is written once each time a
		// whole minute is crossed.
		int minutes = Mathf.FloorToInt(secondsElapsed / 60.0f);
		if (minutes > minutesElapsed)
		{
			minutesElapsed = minutes;
			Debug.Log("Setting play-time to " + minutesElapsed);
			AssetController.Instance.SetGlobalValue("play-time", minutesElapsed.ToString());
		}

		if (!_paused)
		{
			_timeElapsedSinceLastTick += Time.deltaTime;
			
			// The leftover is discarded by resetting to zero, so ticks come slightly more than a
			// second apart, and one long frame yields a single tick.
			if (_timeElapsedSinceLastTick > 1.0f)
			{
				_timeElapsedSinceLastTick = 0.0f;
				RunTick();
			}
		}
	}
	
	#region Cost Calculation BITS

	/// <summary>
	/// Sums the named float stat, defaulting to 0, over player characters whose "room" matches.
	/// </summary>
	private float GetRoomValue(string room, string value)
	{
		float value_amt = 0f;
		foreach (Character character in AssetController.Instance.PlayersCharacters)
		{
			if (character.Is("room",room))
			{
				value_amt += character.GetAsFloat(value, 0f);
			}
		}
		return value_amt;
	}
	#endregion
	
	private bool _eventRunDuringTick;

	private void RunTick()
	{
		_eventRunDuringTick = false;
		// On a mission tick the tick event, losses and events are skipped, the prop-usage record
		// is not cleared, and the count restarts.
		if (RunMission())
		{
			return;
		}
		if (tick != null)
		{
			tick(this);
		}

		CountMaintenanceAndTidinessLosses();
		
		TryToRunEvent();
		
		if (_objectUsedInSinceLastTick.Count > 0)
		{
			_objectUsedInSinceLastTick.Clear();
		}
		
		// With an interval of 15, fifteen normal ticks raise the count to 15, and the sixteenth
		// call launches the mission.
		_tickCount++;
	}

	private bool RunMission()
	{
		if (_tickCount >= _ticksUntilNextMission)
		{
			MissionLauncher.Instance.NextMission();
			_tickCount = 0;
			_paused = true;
			return true;
		}
		return false;
	}
	
	private void TryToRunEvent()
	{
		// Events are never rolled on the first day of the month.
		if (!AssetController.Instance.Time.IsFirstDayOfMonth)
		{
			// One roll gates the whole pass. With RunEventChance 30, Range(0, 100) gives 0 to 99,
			// and 30 of those 100 values pass.
			if (RunEvent())
			{
				foreach (var gameEvent in _allEvents)
				{
					// The cooldown is read before Run, so an event that has already run counts
					// down from its stored value.
					int cooldownLeft = AssetController.Instance.CurrentPlayerData.GetEventCooldown(gameEvent.id);
					bool wasEventRunAlready = gameEvent.HasRun;
					
                    if (!wasEventRunAlready && !_eventRunDuringTick)
						gameEvent.Run();							// Event will run - Not the best thing we can do. Event should be runable all the time
					
					// check if rundate has changed
					bool wasRunDateSet = wasEventRunAlready != gameEvent.HasRun;
					// A change of HasRun means this pass ran the event, so its cooldown is set to
					// Config.EventTickCooldown. An event that ran earlier loses one cooldown step
					// per passing pass; at zero its HasRun is cleared, so it can run again on a
					// later pass.
					if (wasRunDateSet) // means the event was run
					{
						AssetController.Instance.CurrentPlayerData.SetEventCooldown(gameEvent.id, Config.EventTickCooldown);
					}
					else // otherwise if the event run was already run, then run-chance must be reset
					{
						if (gameEvent.HasRun)
						
						{
							if (cooldownLeft > 0)
							{
								AssetController.Instance.CurrentPlayerData.SetEventCooldown(gameEvent.id, cooldownLeft - 1);
							}
							else
							{
								gameEvent.HasRun = false;
							}
						}
					}
				}
			}
		}
	}

	private bool RunEvent()
	{
		int chance = Config.RunEventChance;
		int randomInt = UnityEngine.Random.Range(0, 100);
		return chance > randomInt;
	}
	
	/// <summary>
	/// Pause() and a due mission set _paused directly without raising tickerToggled, so listeners
	/// hear only TogglePause and SetPaused.
	/// </summary>
	public void TogglePause ()
	{
		_paused = !_paused;
		if (tickerToggled != null)
		{
			tickerToggled();
		}
	}

	public void SetPaused(bool paused)
	{
		_paused = paused;
		if (tickerToggled != null)
		{
			tickerToggled();
		}
	}

	private void CountMaintenanceAndTidinessLosses()
	{
		CountMaintenanceLoss();
		CountTidinessLoss();
	}

	private void CountMaintenanceLoss()
	{
		int vehiclesInStation = AssetController.Instance.PlayersVehicles.Count;
		if (AssetController.Instance.Station == null)
		{
			Debug.Log("No firestation is defined in AssetController. Report this bug asap!");
			return;
		}
		// For example, 3 vehicles lower maintenance by 0.6 each tick.
		float loss = 0.2f * vehiclesInStation;
		AssetController.Instance.Station.DecreaseMaintenanceLevel(loss);
	}

	private void CountTidinessLoss()
	{
		int charactersInStation = AssetController.Instance.PlayersCharacters.Count;
		if (AssetController.Instance.Station == null)
		{
			Debug.Log("No firestation is defined in AssetController. Report this bug asap!");
			return;
		}
		float loss = 0f;
		// Bands are 0 to 5 characters (index 0), 6 to 10, 11 to 15, 16 to 20, and over 20 (index
		// 4). Only one band applies, so Config.AdditionalTidinessLosses needs at least five
		// entries.
		if (charactersInStation <= 5)
		{
			loss += Config.AdditionalTidinessLosses[0];
		}
		else if (charactersInStation <= 10)
		{
			loss += Config.AdditionalTidinessLosses[1];
		}
		else if (charactersInStation <= 15)
		{
			loss += Config.AdditionalTidinessLosses[2];
		}
		else if (charactersInStation <= 20)
		{
			loss += Config.AdditionalTidinessLosses[3];
		}
		else if (charactersInStation > 20)
		{
			loss += Config.AdditionalTidinessLosses[4];
		}
		AssetController.Instance.Station.DecreaseCleanlinessLevel(loss);
	}
}
