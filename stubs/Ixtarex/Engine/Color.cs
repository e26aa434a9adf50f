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
		public Color32 ToColor32() => (Color32)this;

		public uint ToUint() => ((uint)(R * 255) << 24) | ((uint)(G * 255) << 16) | ((uint)(B * 255) << 8) | (uint)(A * 255);

		public static bool operator ==(Color a, Color b) => a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;

		public static bool operator !=(Color a, Color b) => !(a == b);

		public override bool Equals(object obj) => obj is Color c && c == this;

		public override int GetHashCode() => (R, G, B, A).GetHashCode();

		// Each channel the larger of the two.
		public static Color Max(Color a, Color b) => new Color(System.Math.Max(a.R, b.R), System.Math.Max(a.G, b.G), System.Math.Max(a.B, b.B), System.Math.Max(a.A, b.A));

		// The colour in bytes (each channel clamped to 0..1).
		public static explicit operator Color32(Color c) => new Color32(ToByte(c.R), ToByte(c.G), ToByte(c.B), ToByte(c.A));

		static byte ToByte(float v) => (byte)System.Math.Round(System.Math.Max(0f, System.Math.Min(1f, v)) * 255f);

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
