// Stand-in for Unity's Matrix4x4 (engine stand-in): column-vector 4x4 matrices (TRS, Scale, point/vector transforms, inverse).
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = m.m11 = m.m22 = m.m33 = 1f;
				return m;
			}
		}

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		// Index in column order, as Unity numbers it: 0..3 is the first column.
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 right = q * new Vector3(s.x, 0f, 0f);
			Vector3 up = q * new Vector3(0f, s.y, 0f);
			Vector3 forward = q * new Vector3(0f, 0f, s.z);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = right.x; m.m10 = right.y; m.m20 = right.z;
			m.m01 = up.x; m.m11 = up.y; m.m21 = up.z;
			m.m02 = forward.x; m.m12 = forward.y; m.m22 = forward.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		public static Matrix4x4 Scale(Vector3 v)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = v.x;
			m.m11 = v.y;
			m.m22 = v.z;
			m.m33 = 1f;
			return m;
		}

		public Vector3 MultiplyPoint(Vector3 v)
		{
			Vector3 p = MultiplyPoint3x4(v);
			float w = m30 * v.x + m31 * v.y + m32 * v.z + m33;
			// When w is zero, the point is returned undivided here, whereas Unity divides by w
			// anyway and gives infinite or NaN components.
			return w == 0f ? p : p / w;
		}

		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z + m03,
				m10 * v.x + m11 * v.y + m12 * v.z + m13,
				m20 * v.x + m21 * v.y + m22 * v.z + m23);
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z,
				m10 * v.x + m11 * v.y + m12 * v.z,
				m20 * v.x + m21 * v.y + m22 * v.z);
		}

		public Matrix4x4 inverse
		{
			get
			{
				// Cofactors over the 2x2 minors of the top and bottom row pairs.
				float a = m00, b = m01, c = m02, d = m03;
				float e = m10, f = m11, g = m12, h = m13;
				float i = m20, j = m21, k = m22, l = m23;
				float mm = m30, n = m31, o = m32, p = m33;
				float s0 = a * f - e * b, s1 = a * g - e * c, s2 = a * h - e * d;
				float s3 = b * g - f * c, s4 = b * h - f * d, s5 = c * h - g * d;
				float c5 = k * p - o * l, c4 = j * p - n * l, c3 = j * o - n * k;
				float c2 = i * p - mm * l, c1 = i * o - mm * k, c0 = i * n - mm * j;
				float det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
				if (det == 0f)
					return zero;
				float inv = 1f / det;
				Matrix4x4 r = new Matrix4x4();
				r.m00 = (f * c5 - g * c4 + h * c3) * inv;
				r.m01 = (-b * c5 + c * c4 - d * c3) * inv;
				r.m02 = (n * s5 - o * s4 + p * s3) * inv;
				r.m03 = (-j * s5 + k * s4 - l * s3) * inv;
				r.m10 = (-e * c5 + g * c2 - h * c1) * inv;
				r.m11 = (a * c5 - c * c2 + d * c1) * inv;
				r.m12 = (-mm * s5 + o * s2 - p * s1) * inv;
				r.m13 = (i * s5 - k * s2 + l * s1) * inv;
				r.m20 = (e * c4 - f * c2 + h * c0) * inv;
				r.m21 = (-a * c4 + b * c2 - d * c0) * inv;
				r.m22 = (mm * s4 - n * s2 + p * s0) * inv;
				r.m23 = (-i * s4 + j * s2 - l * s0) * inv;
				r.m30 = (-e * c3 + f * c1 - g * c0) * inv;
				r.m31 = (a * c3 - b * c1 + c * c0) * inv;
				r.m32 = (-mm * s3 + n * s1 - o * s0) * inv;
				r.m33 = (i * s3 - j * s1 + k * s0) * inv;
				return r;
			}
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int row = 0; row < 4; row++)
			{
				for (int col = 0; col < 4; col++)
				{
					r[row, col] = lhs[row, 0] * rhs[0, col] + lhs[row, 1] * rhs[1, col] + lhs[row, 2] * rhs[2, col] + lhs[row, 3] * rhs[3, col];
				}
			}
			return r;
		}

		public static Vector4 operator *(Matrix4x4 lhs, Vector4 v)
		{
			return new Vector4(
				lhs.m00 * v.x + lhs.m01 * v.y + lhs.m02 * v.z + lhs.m03 * v.w,
				lhs.m10 * v.x + lhs.m11 * v.y + lhs.m12 * v.z + lhs.m13 * v.w,
				lhs.m20 * v.x + lhs.m21 * v.y + lhs.m22 * v.z + lhs.m23 * v.w,
				lhs.m30 * v.x + lhs.m31 * v.y + lhs.m32 * v.z + lhs.m33 * v.w);
		}
	}
}
