/*
 * Checks that NGUI screens react to mouse clicks simulated through the player loop. The
 * constructor creates the camera carrying UICamera, the helpers build object trees and place
 * clickable colliders in front of that camera, and Click drives the mouse over a widget. Each test
 * builds its screen, adds the screen component, steps one frame, then clicks and asserts on
 * positions, sprites or checkbox states.
 */
using UnityEngine;
using Xunit;

/// The game's NGUI screens react to mouse clicks delivered by the NGUI replacement (UICamera).
public class UiTests : EngineTest
{
	Camera _camera;

	public UiTests()
	{
		// The UICamera component on this camera receives the simulated mouse input, so every
		// button must be visible to it.
		_camera = new GameObject("UI Camera", typeof(Camera), typeof(UICamera)).GetComponent<Camera>();
	}

	static GameObject Child(Transform parent, string name, params System.Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.parent = parent;
		return go;
	}

	// A clickable widget: a collider in front of the UI camera at its own spot.
	static GameObject Button(Transform parent, string name, float x, params System.Type[] components)
	{
		GameObject go = Child(parent, name, components);
		go.AddComponent<BoxCollider>();
		// z = 5 puts the collider in front of a camera left at its default pose; the x value keeps
		// sibling buttons apart, such as 0, 2 and 4 for the checkboxes.
		go.transform.position = new Vector3(x, 0f, 5f);
		return go;
	}

	// Press and release the left mouse button over the object, as a player would.
	void Click(GameObject go)
	{
		PlayerLoop.SetMousePosition(_camera.WorldToScreenPoint(go.transform.position));
		PlayerLoop.SetMouseButton(0, true);
		// Press and release each get their own frame.
		Frames(1);
		PlayerLoop.SetMouseButton(0, false);
		Frames(1);
	}

	[Fact]
	public void TimeLeftHideButtonClickHidesAndShowsThePanel()
	{
		GameObject screen = new GameObject("TimeLeftGUI");
		Child(screen.transform, "Time", typeof(UILabel));
		GameObject panel = Child(screen.transform, "Panel");
		GameObject hide = Button(screen.transform, "HideButton", 0f, typeof(UIImageButton));
		Child(hide.transform, "Background", typeof(UISprite));
		UIImageButton image = hide.GetComponent<UIImageButton>();
		image.normalSprite = "buttonup";
		image.hoverSprite = "buttonup_hover";
		image.pressedSprite = "buttonup_pressed";
		screen.AddComponent<TimeLeft>();
		// The extra frame lets the newly added components set up before the first click.
		Frames(1);

		Click(hide);
		// The first click moves the panel to y 35 and switches to the down sprites; the second
		// click restores y 0 and the up sprites.
		Assert.Equal(35f, panel.transform.localPosition.y);
		Assert.Equal("buttondown_hover", image.hoverSprite);

		Click(hide);
		Assert.Equal(0f, panel.transform.localPosition.y);
		Assert.Equal("buttonup", image.normalSprite);
	}

	[Fact]
	public void VehicleTypeCheckboxesStayExclusiveWhenClicked()
	{
		GameObject screen = new GameObject("FreePlaySetup");
		Transform content = Child(screen.transform, "AssemblyVehicles").transform;
		content = Child(content, "Content").transform;
		Transform list = Child(content, "VehicleList", typeof(UIPanel)).transform;
		Child(list, "VehicleTable");
		Transform types = Child(content, "VehicleType").transform;
		UICheckbox[] boxes = new UICheckbox[3];
		string[] names = { "Fire", "Rescue", "Ems" };
		for (int i = 0; i < 3; i++)
		{
			boxes[i] = Button(types, names[i], i * 2f, typeof(UICheckbox)).GetComponent<UICheckbox>();
			// The shared radio root groups the three boxes, and only Fire starts checked.
			boxes[i].radioButtonRoot = types;
			boxes[i].startsChecked = i == 0;
		}
		AssemblyVehicles vehicles = screen.AddComponent<AssemblyVehicles>();
		Frames(1);

		Click(boxes[1].gameObject);
		Assert.Equal(FreePlayConfig.FreePlayVehicleType.Rescue, vehicles.GetSelectedType());
		Assert.False(boxes[0].isChecked);

		// Clicking Rescue again and then Ems must leave only Ems checked.
		Click(boxes[1].gameObject);
		Click(boxes[2].gameObject);
		Assert.Equal(new bool[] { false, false, true }, System.Array.ConvertAll(boxes, b => b.isChecked));
	}
}
