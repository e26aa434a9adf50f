/*
 * A circular targeting shape: a point with its own radius touches when the point's distance from
 * the origin is at most Radius plus that radius.
 */
namespace Game.TargetingShapes
{
	public class CircleTargetingShape : BaseTargetingShape
	{
		public float Radius { get; set; }

		protected override float Reach => Radius;

		protected override bool Touches(Ixtarex.Engine.Vector2 point, float radius) => point.Length <= Radius + radius;
	}
}
