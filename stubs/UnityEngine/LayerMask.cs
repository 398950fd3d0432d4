// Stand-in for Unity's LayerMask (engine stand-in): a layer bit mask, convertible to and from int, and the
// layer names: Unity's built-in ones and, from 8 on, the user layers the game's scripts ask for by name
// (the project's own layer settings are not in the repository; 13 to 15 are the ones GridFixed numbers itself).
namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"GUI", "Character", "Vehicle", "BurningObject", "Extinguishant", "", "", "", "Floor", "DispatchMode" };

		int _mask;

		public int value
		{
			get { return _mask; }
			set { _mask = value; }
		}

		public static int NameToLayer(string layerName)
		{
			if (!string.IsNullOrEmpty(layerName))
			{
				for (int i = 0; i < _names.Length; i++)
				{
					if (_names[i] == layerName)
						return i;
				}
			}
			return -1;
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < _names.Length ? _names[layer] : "";
		}

		public static implicit operator int(LayerMask mask) { return mask._mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask._mask = intVal;
			return mask;
		}
	}
}
