using Ixtarex.Engine;

namespace Game.TargetingShapes
{
	/// <summary>
	/// A segment Length long from the base position along the direction; it touches the targets
	/// whose hit circle it crosses.
	/// </summary>
	public class LineTargetingShape : BaseTargetingShape
	{
		public float Length { get; set; }

		public World World { get; set; }

		protected override float Reach => Length;

		protected override bool Touches(Vector2 point, float radius) => System.Math.Abs(point.X) <= radius && point.Y >= -radius && point.Y <= Length + radius;
	}
}
