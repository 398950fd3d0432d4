using System;

/// <summary>
/// The fog of a mission's map.
/// </summary>
[Serializable]
public class Fog
{
}
