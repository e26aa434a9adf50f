// Stand-in for the engine's Flash UI runtime: the colour change of a display object, one
// (multiplier, offset) pair per channel (red, green, blue, alpha; offsets from 0 to 1). Nothing is
// drawn; it is only kept.
namespace Ixtarex.Engine.UI.Flash.Geom
{
	public class ColorTransform
	{
		public static ColorTransform Identity => new ColorTransform(new Vector2(1f, 0f), new Vector2(1f, 0f), new Vector2(1f, 0f), new Vector2(1f, 0f));

		public Vector2 Red { get; set; }
		public Vector2 Green { get; set; }
		public Vector2 Blue { get; set; }
		public Vector2 Alpha { get; set; }

		public ColorTransform(Vector2 red, Vector2 green, Vector2 blue, Vector2 alpha)
		{
			Red = red;
			Green = green;
			Blue = blue;
			Alpha = alpha;
		}
	}
}
