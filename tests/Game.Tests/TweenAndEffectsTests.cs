/*
 * Runs each door through SubContainerLocation.HandleDoorTweens and checks after a fixed number of
 * frames which transform part has moved, and where to. The open and the close of one cycle each
 * get 51 frames. The quality tests set PlayerData before a QualitySetter copy wakes, or drive the
 * settings screen's Apply button or F6. They then read the enabled flag of the camera's effect
 * components.
 */
using UnityEngine;
using Xunit;

/// Vehicle compartment doors tweened by iTween, camera effects switched by the quality settings.
public class TweenAndEffectsTests : EngineTest
{
	// A door as a vehicle prefab has it (placed before its ContainerDoor wakes), under a container location.
	static SubContainerLocation DoorLocation(ContainerDoor.AccessType type, out GameObject door)
	{
		GameObject prefab = PlayerLoop.CreatePrefab("Tests/Door", "Door");
		prefab.transform.localPosition = new Vector3(0f, 0.2f, 0f);
		prefab.transform.localScale = new Vector3(1f, 0.8f, 1f);
		prefab.AddComponent<ContainerDoor>().type = type;
		// The tests inspect the instantiated copy, which is the only door listed in the location's
		// doors; the prefab itself is never moved.
		door = (GameObject)Object.Instantiate(prefab);
		SubContainerLocation location = new SubContainerLocation();
		location.doors = new GameObject[] { door };
		return location;
	}

	[Fact]
	public void SlideDoorOpensToItsSlidePositionAndClosesBack()
	{
		GameObject door;
		// Place runs a full cycle: after 51 frames y has risen from 0.2 to 1, after 51 more it is
		// back at 0.2, and no iTween component remains on the door.
		DoorLocation(ContainerDoor.AccessType.LeftSlideDoor, out door).HandleDoorTweens(SubContainerLocation.Action.Place);

		Frames(51);
		Assert.Equal(1f, door.transform.localPosition.y, 3);
		Frames(51);
		Assert.Equal(0.2f, door.transform.localPosition.y, 3);
		Assert.Null(door.GetComponent<iTween>());
	}

	[Theory]
	[InlineData(ContainerDoor.AccessType.Hatch, 0f, 1f)]
	[InlineData(ContainerDoor.AccessType.RightDoor, 270f, 0f)]
	[InlineData(ContainerDoor.AccessType.Trunk, 90f, 0f)]
	[InlineData(ContainerDoor.AccessType.RightSlideDoor, -0.6f, 0.2f)]
	public void EachDoorTypeTweensItsOwnPart(ContainerDoor.AccessType type, float open, float closed)
	{
		GameObject door;
		SubContainerLocation location = DoorLocation(type, out door);
		// Take runs the same open-then-close cycle as Place. Each row gives the value of the one
		// part its type moves, first open and then closed again.
		location.HandleDoorTweens(SubContainerLocation.Action.Take);
		Frames(51);
		Assert.Equal(open, Part(type, door.transform), 2);
		Frames(51);
		Assert.Equal(closed, Part(type, door.transform), 2);
	}

	/// <summary>
	/// The default case covers both slide door types, so any type without its own case is read by
	/// local y. localEulerAngles reports angles in the range 0 to 360, so the rotation values in
	/// the rows are written in that range.
	/// </summary>
	static float Part(ContainerDoor.AccessType type, Transform t)
	{
		switch (type)
		{
		case ContainerDoor.AccessType.Hatch: return t.localScale.z;
		case ContainerDoor.AccessType.RightDoor: return t.localEulerAngles.z;
		case ContainerDoor.AccessType.Trunk: return t.localEulerAngles.x;
		default: return t.localPosition.y;
		}
	}

	[Fact]
	public void AttachedDoorStaysOpenUntilDetached()
	{
		GameObject door;
		SubContainerLocation location = DoorLocation(ContainerDoor.AccessType.Hatch, out door);
		// Attach leaves the hatch open at scale z 0. A later Place does not close it, and only
		// Detach brings the scale back to 1.
		location.HandleDoorTweens(SubContainerLocation.Action.Attach);
		Frames(60);
		location.HandleDoorTweens(SubContainerLocation.Action.Place);
		Frames(60);
		Assert.Equal(0f, door.transform.localScale.z, 3);

		location.HandleDoorTweens(SubContainerLocation.Action.Detach);
		Frames(60);
		Assert.Equal(1f, door.transform.localScale.z, 3);
	}

	[Theory]
	[InlineData("Low", false)]
	[InlineData("Medium", true)]
	public void QualitySetterSwitchesTheNamedEffectsByTheSavedLevel(string level, bool on)
	{
		// The level is saved before Instantiate because the copy reads it as it wakes. Low turns
		// the named effect off and Medium turns it on. SSAOEffect is not listed in postEffects and
		// must stay enabled either way.
		PlayerData.QualityLevel = level;
		GameObject cameraGo = new GameObject("MenuCamera", typeof(Camera));
		Vignetting named = cameraGo.AddComponent<Vignetting>();
		SSAOEffect unnamed = cameraGo.AddComponent<SSAOEffect>();
		// The named effect starts in the opposite state, so the assertion can only pass if the
		// setter changed it.
		named.enabled = !on;
		GameObject prefab = PlayerLoop.CreatePrefab("Tests/QualitySetter", "QualitySetter");
		QualitySetter setter = prefab.AddComponent<QualitySetter>();
		setter.effectCamera = cameraGo.GetComponent<Camera>();
		setter.postEffects = new string[] { "Vignetting" };
		Object.Instantiate(prefab);
		Assert.Equal(on, named.enabled);
		Assert.True(unnamed.enabled);
	}

	[Fact]
	public void QualitySetterFollowsTheLevelAppliedInTheSettingsScreen()
	{
		PlayerData.QualityLevel = "High";
		// The saved level (High) and the engine's level (0) disagree. After the first frame the
		// effect is expected on, which matches the saved value.
		QualitySettings.SetQualityLevel(0);
		GameObject cameraGo = new GameObject("MenuCamera", typeof(Camera), typeof(Vignetting));
		GameObject prefab = PlayerLoop.CreatePrefab("Tests/QualitySetter", "QualitySetter");
		QualitySetter setter = prefab.AddComponent<QualitySetter>();
		setter.effectCamera = cameraGo.GetComponent<Camera>();
		setter.postEffects = new string[] { "Vignetting" };
		Object.Instantiate(prefab);

		GameObject screen = new GameObject("Settings");
		// Builds the screen's widgets as named children that each carry the one given component.
		// The test later finds QualityList and ApplyButton among them by name.
		SettingsWidgets(screen.transform, typeof(UICheckbox), "Help", "FireIndicators", "FloatingTexts", "Minimap",
			"RoomIndicators", "Clouds", "AntiAliasingBox", "PostProcessEffects", "Shadows", "VSync", "WaterReflection", "WaterRefraction");
		SettingsWidgets(screen.transform, typeof(UISlider), "ScrollSpeed", "MasterVolume", "MusicVolume", "SFXVolume");
		SettingsWidgets(screen.transform, typeof(UILabel), "ScrollValueLabel", "MasterValueLabel", "MusicValueLabel", "SFXValueLabel");
		SettingsWidgets(screen.transform, typeof(UIPopupList), "LanguageDropdown", "VoiceDropdown", "QualityList", "TextureList", "SpeakerSetup");
		SettingsWidgets(screen.transform, typeof(UISprite), "MuteMasterButton", "MuteMusicButton", "MuteSoundEffectsButton", "OKButton", "ApplyButton", "CancelButton");
		screen.AddComponent<Settings>();
		Frames(1);
		Assert.True(cameraGo.GetComponent<Vignetting>().enabled);

		UIPopupList quality = screen.transform.Find("QualityList").GetComponent<UIPopupList>();
		// Picking the item at the index of QualityLevel.Low assumes the popup's items follow that
		// enum's order. Apply then saves Low and turns the effect off within the OnClick message,
		// without waiting a frame.
		quality.selection = quality.items[(int)Settings.QualityLevel.Low];
		screen.transform.Find("ApplyButton").gameObject.SendMessage("OnClick");
		Assert.False(cameraGo.GetComponent<Vignetting>().enabled);
		Assert.Equal("Low", PlayerData.QualityLevel);
	}

	static void SettingsWidgets(Transform screen, System.Type component, params string[] names)
	{
		foreach (string name in names)
		{
			new GameObject(name, component).transform.parent = screen;
		}
	}

	[Fact]
	public void QualityManagerAppliesTheSavedEffectStateAndF6TogglesIt()
	{
		// With the saved state false, the first frame must leave Vignetting and SSAOEffect off.
		// One F6 press turns them on and writes true back to PlayerData.
		PlayerData.PostProcessEffectState = false;
		GameObject cameraGo = new GameObject("Main Camera", typeof(Camera), typeof(BloomAndLensFlares),
			typeof(ContrastEnhance), typeof(Vignetting), typeof(SSAOEffect), typeof(AntialiasingAsPostEffect));
		cameraGo.AddComponent<QualityManager>();
		Frames(1);
		Assert.False(cameraGo.GetComponent<Vignetting>().enabled);
		Assert.False(cameraGo.GetComponent<SSAOEffect>().enabled);

		PlayerLoop.PressKey(KeyCode.F6);
		Frames(1);
		Assert.True(cameraGo.GetComponent<BloomAndLensFlares>().enabled);
		Assert.True(cameraGo.GetComponent<SSAOEffect>().enabled);
		Assert.True(PlayerData.PostProcessEffectState);
	}
}
