// Stand-in for Unity's Random (engine stand-in): one seeded generator; int Range excludes max, float Range and value include it.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int _seed = Environment.TickCount;
		static System.Random _rng = new System.Random(_seed);

		public static int seed
		{
			get { return _seed; }
			set
			{
				_seed = value;
				// Restarting System.Random here makes a seed repeat this stub's own sequence, but
				// not the numbers Unity's generator would give for that same seed.
				_rng = new System.Random(value);
			}
		}

		// 0..1, both ends included.
		public static float value
		{
			get { return (float)(_rng.NextInt64(0, (1L << 24) + 1) / (double)(1 << 24)); }
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range(int min, int max)
		{
			if (min < max)
				return min + (int)_rng.NextInt64((long)max - min);
			if (min > max)
				return max + 1 + (int)_rng.NextInt64((long)min - max);
			return min;
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f)
						return v;
				}
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f)
						return v;
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = insideUnitSphere;
					if (v.sqrMagnitude > 1E-4f)
						return v.normalized;
				}
			}
		}

		// Uniform over all rotations.
		public static Quaternion rotation
		{
			get
			{
				double u1 = _rng.NextDouble();
				double a = 2.0 * Math.PI * _rng.NextDouble();
				double b = 2.0 * Math.PI * _rng.NextDouble();
				double s1 = Math.Sqrt(1.0 - u1);
				double s2 = Math.Sqrt(u1);
				return new Quaternion((float)(s1 * Math.Sin(a)), (float)(s1 * Math.Cos(a)), (float)(s2 * Math.Sin(b)), (float)(s2 * Math.Cos(b)));
			}
		}
	}
}
