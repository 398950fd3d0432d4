using System;

/// <summary>
/// The sky of a mission's map.
/// </summary>
[Serializable]
public class SkyBox
{
}
