// Stand-in for the engine runtime's math: a 32-bit RGBA colour.
namespace Ixtarex.Engine
{
	public struct Color32
	{
		public byte R;
		public byte G;
		public byte B;
		public byte A;

		public Color32(byte r, byte g, byte b, byte a)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		/// <summary>The colour's RGB with the given alpha.</summary>
		public Color32(Color32 rgb, byte a) : this(rgb.R, rgb.G, rgb.B, a)
		{
		}

		public static Color32 Black => new Color32(0, 0, 0, 255);
		public static Color32 White => new Color32(255, 255, 255, 255);
		public static Color32 Cyan => new Color32(0, 255, 255, 255);
		public static Color32 Magenta => new Color32(255, 0, 255, 255);
		public static Color32 COLOR_FFFFFF => White;

		public uint ToARGB() => ((uint)A << 24) | ((uint)R << 16) | ((uint)G << 8) | B;

		public static Color32 FromARGB(uint argb)
		{
			return new Color32((byte)(argb >> 16), (byte)(argb >> 8), (byte)argb, (byte)(argb >> 24));
		}

		/// <summary>"rrggbb" or "aarrggbb", with or without a leading '#'.</summary>
		public static Color32 ParseHex(string hex)
		{
			hex = hex.TrimStart('#');
			uint value = uint.Parse(hex, System.Globalization.NumberStyles.HexNumber);
			return FromARGB(hex.Length <= 6 ? value | 0xFF000000 : value);
		}
	}
}
