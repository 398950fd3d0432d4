using UnityEngine;

/// <summary>
/// The play time of the mission scene, counted in game time (so a pause stops it) from its Awake
/// until StopUpdatingPlayTime. It sits in the mission scene; without one, the first call makes its
/// own GameObject, which the next level load removes.
/// </summary>
public class MissionPlayTime : MonoBehaviour
{
	private static MissionPlayTime _instance;

	private float _startTime;
	private float _playTime = -1f;

	public static MissionPlayTime Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("MissionPlayTime").AddComponent<MissionPlayTime>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
		_startTime = Time.time;
	}

	public void StopUpdatingPlayTime()
	{
		if (_playTime < 0f)
		{
			_playTime = Time.time - _startTime;
		}
	}

	/// <summary>
	/// The play time as minutes and seconds, e.g. 95 seconds gives 01:35.
	/// </summary>
	public override string ToString()
	{
		int seconds = (int)(_playTime < 0f ? Time.time - _startTime : _playTime);
		return (seconds / 60).ToString("D2") + ":" + (seconds % 60).ToString("D2");
	}
}
