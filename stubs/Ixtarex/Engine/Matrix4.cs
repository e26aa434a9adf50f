// Stand-in for the engine's math: a 4x4 matrix of floats, row by row (a value the renderer is handed).
namespace Ixtarex.Engine
{
	public struct Matrix4
	{
		public float M11;
		public float M12;
		public float M13;
		public float M14;
		public float M21;
		public float M22;
		public float M23;
		public float M24;
		public float M31;
		public float M32;
		public float M33;
		public float M34;
		public float M41;
		public float M42;
		public float M43;
		public float M44;

		public Matrix4(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24, float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
		{
			M11 = m11;
			M12 = m12;
			M13 = m13;
			M14 = m14;
			M21 = m21;
			M22 = m22;
			M23 = m23;
			M24 = m24;
			M31 = m31;
			M32 = m32;
			M33 = m33;
			M34 = m34;
			M41 = m41;
			M42 = m42;
			M43 = m43;
			M44 = m44;
		}

		public static Matrix4 Identity => new Matrix4(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);

		float[] Values => new[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };

		public float this[int row, int column] => Values[row * 4 + column];

		public override int GetHashCode()
		{
			int hash = 17;
			foreach (float v in Values)
				hash = hash * 31 + v.GetHashCode();
			return hash;
		}

		public override bool Equals(object obj) => obj is Matrix4 other && System.Linq.Enumerable.SequenceEqual(Values, other.Values);
	}
}
