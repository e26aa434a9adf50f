// Stand-in for the engine's Flash UI runtime: a shadow under a display object.
namespace Ixtarex.Engine.UI.Flash.Filters
{
	public class DropShadowFilter : Filter
	{
		public float Distance { get; set; }
		public float Angle { get; set; }
		public float Alpha { get; set; }
		public bool Inner { get; set; }
		public uint Color { get; set; }

		public DropShadowFilter(float distance, float angle, float alpha, bool inner)
		{
			Distance = distance;
			Angle = angle;
			Alpha = alpha;
			Inner = inner;
		}
	}
}
