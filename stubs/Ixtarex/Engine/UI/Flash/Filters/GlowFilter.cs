// Stand-in for the engine's Flash UI runtime: a glow around a display object.
namespace Ixtarex.Engine.UI.Flash.Filters
{
	public class GlowFilter : Filter
	{
		public Color32 Color { get; set; }
		public float BlurX { get; set; }
		public float BlurY { get; set; }
		public float Strength { get; set; }
		public bool Inner { get; set; }

		public GlowFilter(Color32 color, float blurX, float blurY, float strength = 1f, bool inner = false)
		{
			Color = color;
			BlurX = blurX;
			BlurY = blurY;
			Strength = strength;
			Inner = inner;
		}
	}
}
