// Stand-in for the engine runtime's math: a rotation quaternion.
using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Holds a rotation as four floats, with W = 1 and X, Y, Z = 0 as the identity; it rotates
	/// vectors, composes rotations with the Hamilton product, inverts by negating X, Y and Z,
	/// builds rotations from an angle and axis or from a look direction, slerps along the shorter
	/// arc with a normalized result, and converts to Euler angles.
	/// </summary>
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public Quaternion(float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}

		public static readonly Quaternion Identity = new Quaternion(0, 0, 0, 1);

		// The rotation as Euler angles in radians (X: pitch, Y: yaw, Z: roll).
		public Vector3 EuleurRad
		{
			get
			{
				double sinp = 2 * (W * X - Y * Z);
				double pitch = System.Math.Abs(sinp) >= 1 ? System.Math.CopySign(System.Math.PI / 2, sinp) : System.Math.Asin(sinp);
				double yaw = System.Math.Atan2(2 * (W * Y + X * Z), 1 - 2 * (X * X + Y * Y));
				double roll = System.Math.Atan2(2 * (W * Z + X * Y), 1 - 2 * (X * X + Z * Z));
				return new Vector3((float)pitch, (float)yaw, (float)roll);
			}
		}

		public Quaternion Inverse() => new Quaternion(-X, -Y, -Z, W);

		public bool IsValid => float.IsFinite(X) && float.IsFinite(Y) && float.IsFinite(Z) && float.IsFinite(W);

		public static Quaternion FromAngleAxis(Angle angle, Vector3 axis)
		{
			Vector3 n = axis.Normalized;
			float s = (float)System.Math.Sin(angle.Radians / 2);
			return new Quaternion(n.X * s, n.Y * s, n.Z * s, (float)System.Math.Cos(angle.Radians / 2));
		}

		public static Quaternion FromYawPitch(Angle yaw, Angle pitch) => FromAngleAxis(yaw, Vector3.Up) * FromAngleAxis(pitch, Vector3.Right);

		public static Quaternion LookRotation(Vector3 front) => LookRotation(front, Vector3.Up);

		public static Quaternion LookRotation(Vector3 front, Vector3 up)
		{
			Vector3 f = front.Normalized;
			if (f == Vector3.Zero)
				return Identity;
			Angle yaw = Angle.FromRadians((float)System.Math.Atan2(f.X, f.Z));
			Angle pitch = Angle.FromRadians(-(float)System.Math.Asin(System.Math.Clamp(f.Y, -1f, 1f)));
			return FromYawPitch(yaw, pitch);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			float dot = a.X * b.X + a.Y * b.Y + a.Z * b.Z + a.W * b.W;
			if (dot < 0)
			{
				b = new Quaternion(-b.X, -b.Y, -b.Z, -b.W);
				dot = -dot;
			}
			float wa = 1 - t, wb = t;
			if (dot < 0.9995f)
			{
				float theta = (float)System.Math.Acos(dot), sin = (float)System.Math.Sin(theta);
				wa = (float)System.Math.Sin((1 - t) * theta) / sin;
				wb = (float)System.Math.Sin(t * theta) / sin;
			}
			Quaternion q = new Quaternion(a.X * wa + b.X * wb, a.Y * wa + b.Y * wb, a.Z * wa + b.Z * wb, a.W * wa + b.W * wb);
			float len = (float)System.Math.Sqrt(q.X * q.X + q.Y * q.Y + q.Z * q.Z + q.W * q.W);
			return new Quaternion(q.X / len, q.Y / len, q.Z / len, q.W / len);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y,
			a.W * b.Y - a.X * b.Z + a.Y * b.W + a.Z * b.X,
			a.W * b.Z + a.X * b.Y - a.Y * b.X + a.Z * b.W,
			a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.X, q.Y, q.Z);
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.W + Vector3.Cross(u, t);
		}

		public static bool operator ==(Quaternion a, Quaternion b) => a.Equals(b);
		public static bool operator !=(Quaternion a, Quaternion b) => !a.Equals(b);

		public bool Equals(Quaternion other) => X == other.X && Y == other.Y && Z == other.Z && W == other.W;
		public override bool Equals(object obj) => obj is Quaternion q && Equals(q);
		public override int GetHashCode() => HashCode.Combine(X, Y, Z, W);
	}
}
