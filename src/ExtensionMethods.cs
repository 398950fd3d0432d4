using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class ExtensionMethods
{
	// Looks for a transform named name below t, nearest first. recursive false looks at the direct children only;
	// activeOnly true skips inactive objects (see the note in FireTruck.GetVehicleModelByGameObject).
	public static Transform FindByName(this Transform t, string name, bool recursive = true, bool activeOnly = false)
	{
		List<Transform> found = FindAllByName(t, name, recursive, activeOnly, true);
		return found.Count > 0 ? found[0] : null;
	}

	// The first component T on a transform named name anywhere below t. Not exact: a transform whose name
	// contains name (any case) counts when no transform has exactly that name.
	public static T FindComponent<T>(this Transform t, string name, bool isExact = false) where T : Component
	{
		T component = FindComponentIn<T>(FindAllByName(t, name, true, false, true));
		if (component == null && !isExact)
		{
			component = FindComponentIn<T>(FindAllByName(t, name, true, false, false));
		}
		return component;
	}

	static T FindComponentIn<T>(List<Transform> transforms) where T : Component
	{
		foreach (Transform candidate in transforms)
		{
			T component = candidate.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	static List<Transform> FindAllByName(Transform t, string name, bool recursive, bool activeOnly, bool exact)
	{
		List<Transform> found = new List<Transform>();
		Queue<Transform> open = new Queue<Transform>();
		open.Enqueue(t);
		while (open.Count > 0)
		{
			Transform current = open.Dequeue();
			foreach (Transform child in current)
			{
				if (activeOnly && !child.gameObject.activeSelf)
				{
					continue;
				}
				bool matches = exact ? child.name == name
					: child.name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0;
				if (matches)
				{
					found.Add(child);
				}
				if (recursive)
				{
					open.Enqueue(child);
				}
			}
		}
		return found;
	}

	// The first T on t or one of its parents.
	public static T GetComponentInParents<T>(this Transform t) where T : Component
	{
		for (Transform current = t; current != null; current = current.parent)
		{
			T component = current.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}

	// The first T on t, its parents or the objects below it.
	public static T GetComponentInHierarchy<T>(this Transform t) where T : Component
	{
		T component = t.GetComponentInParents<T>();
		return component != null ? component : t.GetComponentInChildren<T>();
	}

	public static GameObject FindGameObjectInChildren(this Transform t, string name)
	{
		Transform found = t.FindByName(name);
		return found != null ? found.gameObject : null;
	}

	public static void DestroyComponents<T>(this Transform t) where T : Component
	{
		foreach (T component in t.GetComponents<T>())
		{
			UnityEngine.Object.Destroy(component);
		}
	}

	public static void AddOrSet<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
	{
		dictionary[key] = value;
	}

	// Both ends count: Config.InjuryThresholds holds (100, 100) for Uninjured.
	public static bool IsBetween(this float value, float min, float max)
	{
		return value >= min && value <= max;
	}

	public static bool IsAlmostEqual(this float value, float other, float epsilon)
	{
		return Math.Abs(value - other) <= epsilon;
	}

	public static string GetNumberFormat(this float value)
	{
		return CultureFormat.GetNumberFormat(value);
	}

	// Reads "(x, y, z)" as Vector3.ToString writes it; text that does not parse gives back v.
	public static Vector3 FromString(this Vector3 v, string text)
	{
		float[] values = ParseFloats(text, 3);
		return values == null ? v : new Vector3(values[0], values[1], values[2]);
	}

	// Reads "(x, y, z, w)" as Quaternion.ToString writes it; text that does not parse gives back q.
	public static Quaternion FromString(this Quaternion q, string text)
	{
		float[] values = ParseFloats(text, 4);
		return values == null ? q : new Quaternion(values[0], values[1], values[2], values[3]);
	}

	// Numbers are split at ", " (a decimal comma of a German culture stays inside its number), else at ','.
	static float[] ParseFloats(string text, int count)
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		string inner = text.Trim().TrimStart('(').TrimEnd(')');
		string[] parts = inner.Split(new string[] { ", " }, StringSplitOptions.None);
		if (parts.Length != count)
		{
			parts = inner.Split(',');
		}
		if (parts.Length != count)
		{
			return null;
		}
		float[] values = new float[count];
		for (int i = 0; i < count; i++)
		{
			if (!float.TryParse(parts[i].Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
			{
				return null;
			}
		}
		return values;
	}

	// Plays the clip on real time, so it runs while the game is paused (timeScale 0).
	public static IEnumerator PlayIgnoreTimeScale(this Animation animation, string clipName)
	{
		AnimationState state = animation[clipName];
		animation.Play(clipName);
		state.speed = 0f;
		float last = Time.realtimeSinceStartup;
		while (state.time < state.length)
		{
			yield return null;
			state.time += Time.realtimeSinceStartup - last;
			last = Time.realtimeSinceStartup;
		}
		animation.Stop();
	}
}
