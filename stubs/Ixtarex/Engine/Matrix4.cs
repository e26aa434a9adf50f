// Stand-in for the engine's math: a 4x4 matrix of floats, row by row (a value the renderer is handed).
namespace Ixtarex.Engine
{
	public struct Matrix4
	{
		readonly float[] m;

		public Matrix4(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24, float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
		{
			m = new[] { m11, m12, m13, m14, m21, m22, m23, m24, m31, m32, m33, m34, m41, m42, m43, m44 };
		}

		public static Matrix4 Identity => new Matrix4(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);

		public float this[int row, int column] => m == null ? (row == column ? 1f : 0f) : m[row * 4 + column];

		public override int GetHashCode()
		{
			int hash = 17;
			if (m != null)
				foreach (float v in m)
					hash = hash * 31 + v.GetHashCode();
			return hash;
		}

		public override bool Equals(object obj) => obj is Matrix4 other && GetHashCode() == other.GetHashCode();
	}
}
