using System;

/// <summary>
/// The lighting of a mission's map.
/// </summary>
[Serializable]
public class Lights
{
}
