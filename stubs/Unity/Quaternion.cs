// Stand-in for the Unity engine: rotations, with Euler angles in Unity's Z-X-Y order.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;
		// A rotation made by Euler keeps its exact angles, so eulerAngles gives them back unchanged.
		bool hasEuler;
		Vector3 euler;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
			hasEuler = false;
			euler = Vector3.zero;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0, 0, 0, 1); }
		}

		bool IsIdentity
		{
			get { return x == 0 && y == 0 && z == 0 && w == 1; }
		}

		public static Quaternion Euler(Vector3 angles)
		{
			return Euler(angles.x, angles.y, angles.z);
		}

		/// <summary>Rotates z degrees about Z, then x about X, then y about Y.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Math.PI / 360, hy = y * Math.PI / 360, hz = z * Math.PI / 360;
			double sx = Math.Sin(hx), cx = Math.Cos(hx), sy = Math.Sin(hy), cy = Math.Cos(hy), sz = Math.Sin(hz), cz = Math.Cos(hz);
			// qy * qx * qz
			Quaternion q = new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
			q.hasEuler = true;
			q.euler = new Vector3(x, y, z);
			return q;
		}

		/// <summary>Each angle in [0, 360).</summary>
		public Vector3 eulerAngles
		{
			get
			{
				if (hasEuler)
				{
					// Input angles come back only wrapped into [0, 360), so Euler(0, -90, 0) reads
					// back as (0, 270, 0). Unity has no stored angles and always recomputes them
					// from x, y, z and w, which can give another set of angles for the same
					// rotation.
					return new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z));
				}
				double m12 = 2.0 * (y * z - w * x);
				double ex, ey, ez;
				if (Math.Abs(m12) < 0.999999)
				{
					ex = Math.Asin(-m12);
					ey = Math.Atan2(2.0 * (x * z + w * y), 1 - 2.0 * (x * x + y * y));
					ez = Math.Atan2(2.0 * (x * y + w * z), 1 - 2.0 * (x * x + z * z));
				}
				else
				{
					ex = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
					ey = Math.Atan2(-2.0 * (x * z - w * y), 1 - 2.0 * (y * y + z * z));
					ez = 0;
				}
				return new Vector3(Wrap((float)(ex * 180 / Math.PI)), Wrap((float)(ey * 180 / Math.PI)), Wrap((float)(ez * 180 / Math.PI)));
			}
		}

		static float Wrap(float angle)
		{
			angle %= 360f;
			if (angle < 0)
			{
				angle += 360f;
			}
			return angle >= 360f ? 0 : angle;
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return q.IsIdentity ? identity : new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		/// <summary>Identity on either side gives the other operand back unchanged.</summary>
		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			if (a.IsIdentity)
			{
				return b;
			}
			if (b.IsIdentity)
			{
				return a;
			}
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			if (q.IsIdentity)
			{
				return v;
			}
			float x2 = q.x * 2, y2 = q.y * 2, z2 = q.z * 2;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3(
				(1 - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1 - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1 - (xx + yy)) * v.z);
		}
	}
}
