/*
 * Covers two start-up paths. The serial check scene, run for three frames, must show its English
 * headline, leave the screen 1024 wide and load the scene named in nextSceneName. A language
 * switch must change every later text lookup.
 */
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
	[Fact]
	public void SerialCheckSceneLoadsTheNextScene()
	{
		bool built = false;
		PlayerLoop.RegisterScene("Launcher", delegate { built = true; });
		Language.SwitchLanguage(LanguageCode.EN);
		GameObject scene = new GameObject("SerialCheck");
		scene.AddComponent<SerialCheckSceneSettings>();
		WbSerial serial = scene.AddComponent<WbSerial>();
		serial.nextSceneName = "Launcher";

		Frames(3);

		Assert.Equal("Register your game", serial.headlineText);
		Assert.Equal(1024, Screen.width);
		Assert.Equal("Launcher", Application.loadedLevelName);
		Assert.True(built);
		// Unity's overloaded == treats a destroyed object as null, so this checks that the
		// WbSerial component no longer exists after the load.
		Assert.True(serial == null);
	}

	[Fact]
	public void LanguageSwitchChangesEveryLaterLookup()
	{
		Language.SwitchLanguage(LanguageCode.EN);
		string english = Language.Get("SERIAL_HEADLINETEXT", "SerialChecker");
		Language.SwitchLanguage(LanguageCode.DE);
		string german = Language.Get("SERIAL_HEADLINETEXT", "SerialChecker");

		Assert.Equal("Register your game", english);
		Assert.Equal("Spiel registrieren", german);
		Assert.Equal(LanguageCode.DE, Language.CurrentLanguage());
		// An unknown key is returned unchanged as the lookup result.
		Assert.Equal("NO_SUCH_KEY", Language.Get("NO_SUCH_KEY", "SerialChecker"));
	}
}
