/*
 * Toggles the ticker on click and shows "Ticker/Play" while paused and "Ticker/Pause" while
 * running.
 */
using UnityEngine;

public class TickerTool : MonoBehaviour
{

	public Ticker target;
	public UILabel label;

	string play = "Ticker/Play";
	string pause = "Ticker/Pause";

	private void OnClick ()
	{
		target.TogglePause();
		if (target.Paused)
		{
			label.text = play;
		} else
		{
			label.text = pause;
		}
	}
}
