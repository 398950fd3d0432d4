/*
 * Implementers expose a single Init method that returns a bool.
 */
using UnityEngine;

public interface ISetPrefab
{
	bool Init();
}
