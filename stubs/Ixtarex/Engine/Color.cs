// Stand-in for the engine runtime's math: a color with float channels.
namespace Ixtarex.Engine
{
	public struct Color
	{
		public float R;
		public float G;
		public float B;
		public float A;

		public Color(float r, float g, float b, float a = 1f)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public Vector3 ToVector3() => new Vector3(R, G, B);

		// Packed as 0xRRGGBBAA.
		public uint ToUint() => ((uint)(R * 255) << 24) | ((uint)(G * 255) << 16) | ((uint)(B * 255) << 8) | (uint)(A * 255);

		// The colour in linear space (a gamma of 2.2 removed), alpha kept.
		public Color ToLinearGamma() => new Color((float)System.Math.Pow(R, 2.2), (float)System.Math.Pow(G, 2.2), (float)System.Math.Pow(B, 2.2), A);

		public static readonly Color White = new Color(1, 1, 1);
		public static readonly Color Black = new Color(0, 0, 0);
		public static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f);
		public static readonly Color Red = new Color(1, 0, 0);
		public static readonly Color Green = new Color(0, 1, 0);
		public static readonly Color Blue = new Color(0, 0, 1);
		public static readonly Color Yellow = new Color(1, 1, 0);
	}
}
