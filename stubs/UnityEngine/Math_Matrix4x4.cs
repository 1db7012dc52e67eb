// Stand-in for Unity's UnityEngine.Matrix4x4 (real math; mRC = row R, column C; index = R + C*4).
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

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

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }
		public static Matrix4x4 identity
		{
			get { Matrix4x4 m = new Matrix4x4(); m.m00 = 1f; m.m11 = 1f; m.m22 = 1f; m.m33 = 1f; return m; }
		}

		public Vector4 GetColumn(int i) { return new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]); }

		public static Matrix4x4 Scale(Vector3 v)
		{
			Matrix4x4 m = new Matrix4x4(); m.m00 = v.x; m.m11 = v.y; m.m22 = v.z; m.m33 = 1f; return m;
		}
		public static Matrix4x4 Rotate(Quaternion q)
		{
			Matrix4x4 m = identity;
			Vector3 c0 = q * Vector3.right, c1 = q * Vector3.up, c2 = q * Vector3.forward;
			m.m00 = c0.x; m.m10 = c0.y; m.m20 = c0.z;
			m.m01 = c1.x; m.m11 = c1.y; m.m21 = c1.z;
			m.m02 = c2.x; m.m12 = c2.y; m.m22 = c2.z;
			return m;
		}
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = Rotate(q);
			m.m00 *= s.x; m.m10 *= s.x; m.m20 *= s.x;
			m.m01 *= s.y; m.m11 *= s.y; m.m21 *= s.y;
			m.m02 *= s.z; m.m12 *= s.z; m.m22 *= s.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z;
			return m;
		}
		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float f = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = f / aspect;
			m.m11 = f;
			m.m22 = (zFar + zNear) / (zNear - zFar);
			m.m23 = 2f * zFar * zNear / (zNear - zFar);
			m.m32 = -1f;
			return m;
		}
		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
		{
			Matrix4x4 m = identity;
			m.m00 = 2f / (right - left);
			m.m11 = 2f / (top - bottom);
			m.m22 = -2f / (zFar - zNear);
			m.m03 = -(right + left) / (right - left);
			m.m13 = -(top + bottom) / (top - bottom);
			m.m23 = -(zFar + zNear) / (zFar - zNear);
			return m;
		}

		float[] ToArray()
		{
			float[] a = new float[16];
			for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) a[r * 4 + c] = this[r, c];
			return a;
		}

		public Matrix4x4 inverse
		{
			get
			{
				// rows in a[r*4+c]; inverse by cofactors
				float[] m = ToArray();
				float s0 = m[0] * m[5] - m[4] * m[1], s1 = m[0] * m[6] - m[4] * m[2], s2 = m[0] * m[7] - m[4] * m[3];
				float s3 = m[1] * m[6] - m[5] * m[2], s4 = m[1] * m[7] - m[5] * m[3], s5 = m[2] * m[7] - m[6] * m[3];
				float c5 = m[10] * m[15] - m[14] * m[11], c4 = m[9] * m[15] - m[13] * m[11], c3 = m[9] * m[14] - m[13] * m[10];
				float c2 = m[8] * m[15] - m[12] * m[11], c1 = m[8] * m[14] - m[12] * m[10], c0 = m[8] * m[13] - m[12] * m[9];
				float det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
				if (det == 0f) return zero;
				float d = 1f / det;
				float[] b = new float[16];
				b[0] = (m[5] * c5 - m[6] * c4 + m[7] * c3) * d;
				b[1] = (-m[1] * c5 + m[2] * c4 - m[3] * c3) * d;
				b[2] = (m[13] * s5 - m[14] * s4 + m[15] * s3) * d;
				b[3] = (-m[9] * s5 + m[10] * s4 - m[11] * s3) * d;
				b[4] = (-m[4] * c5 + m[6] * c2 - m[7] * c1) * d;
				b[5] = (m[0] * c5 - m[2] * c2 + m[3] * c1) * d;
				b[6] = (-m[12] * s5 + m[14] * s2 - m[15] * s1) * d;
				b[7] = (m[8] * s5 - m[10] * s2 + m[11] * s1) * d;
				b[8] = (m[4] * c4 - m[5] * c2 + m[7] * c0) * d;
				b[9] = (-m[0] * c4 + m[1] * c2 - m[3] * c0) * d;
				b[10] = (m[12] * s4 - m[13] * s2 + m[15] * s0) * d;
				b[11] = (-m[8] * s4 + m[9] * s2 - m[11] * s0) * d;
				b[12] = (-m[4] * c3 + m[5] * c1 - m[6] * c0) * d;
				b[13] = (m[0] * c3 - m[1] * c1 + m[2] * c0) * d;
				b[14] = (-m[12] * s3 + m[13] * s1 - m[14] * s0) * d;
				b[15] = (m[8] * s3 - m[9] * s1 + m[10] * s0) * d;
				Matrix4x4 r = new Matrix4x4();
				for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = b[i * 4 + j];
				return r;
			}
		}

		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03, m10 * p.x + m11 * p.y + m12 * p.z + m13, m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}
		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
			return r;
		}
		public static Vector4 operator *(Matrix4x4 a, Vector4 v)
		{
			return new Vector4(
				a.m00 * v.x + a.m01 * v.y + a.m02 * v.z + a.m03 * v.w,
				a.m10 * v.x + a.m11 * v.y + a.m12 * v.z + a.m13 * v.w,
				a.m20 * v.x + a.m21 * v.y + a.m22 * v.z + a.m23 * v.w,
				a.m30 * v.x + a.m31 * v.y + a.m32 * v.z + a.m33 * v.w);
		}

		public bool Equals(Matrix4x4 o)
		{
			for (int i = 0; i < 16; i++) if (!this[i].Equals(o[i])) return false;
			return true;
		}
		public override bool Equals(object o) { return o is Matrix4x4 && Equals((Matrix4x4)o); }
		public override int GetHashCode() { return GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1); }
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
				m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
		}
	}
}
