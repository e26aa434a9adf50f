// Stand-in for the engine runtime's math: a 4D vector.
namespace Ixtarex.Engine
{
	public struct Vector4
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public Color ToColor() => new Color(X, Y, Z, W);

		public Vector4(float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}

		public Vector4(Vector3 v, float w) : this(v.X, v.Y, v.Z, w)
		{
		}
	}
}
