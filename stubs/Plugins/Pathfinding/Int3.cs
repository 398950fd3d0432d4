// Replacement for the A* Pathfinding Project's Int3: a node position in whole thousandths of a
// world unit, cast to and from Vector3.
using UnityEngine;

namespace Pathfinding
{
	public struct Int3
	{
		public const int Precision = 1000;

		public int x;
		public int y;
		public int z;

		public Int3(int x, int y, int z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static explicit operator Vector3(Int3 i)
		{
			return new Vector3(i.x / (float)Precision, i.y / (float)Precision, i.z / (float)Precision);
		}

		public static explicit operator Int3(Vector3 v)
		{
			return new Int3(Mathf.RoundToInt(v.x * Precision), Mathf.RoundToInt(v.y * Precision), Mathf.RoundToInt(v.z * Precision));
		}
	}
}
