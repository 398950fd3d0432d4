// The start: does the Unity player's part and no more. With no argument it builds the game's first
// scene (one GameObject holding SerialCheckSceneSettings and WbSerial); with class names as arguments
// it hosts one GameObject per named MonoBehaviour instead. It steps the player loop for a number of
// frames or until Application.Quit, and the log goes to standard output.
using System;
using UnityEngine;

public static class Program
{
	const string FirstSceneNext = "Launcher";

	public static int Main(string[] args)
	{
		int frames = 300;
		string framesSetting = System.Environment.GetEnvironmentVariable("PLAYER_FRAMES");
		if (!string.IsNullOrEmpty(framesSetting))
			frames = int.Parse(framesSetting);

		if (args.Length == 0)
		{
			GameObject scene = new GameObject("SerialCheck");
			scene.AddComponent<SerialCheckSceneSettings>();
			WbSerial serial = scene.AddComponent<WbSerial>();
			serial.nextSceneName = FirstSceneNext;
		}
		else
		{
			foreach (string className in args)
			{
				GameObject host = new GameObject(className);
				if (host.AddComponent(className) == null)
				{
					Console.Error.WriteLine("No MonoBehaviour named " + className + " in the build.");
					return 1;
				}
			}
		}

		string level = Application.loadedLevelName;
		for (int i = 0; i < frames && !PlayerLoop.QuitRequested; i++)
		{
			PlayerLoop.Step(0.02f);
			if (Application.loadedLevelName != level)
			{
				level = Application.loadedLevelName;
				Debug.Log("Scene loaded: " + level);
			}
		}
		return 0;
	}
}
