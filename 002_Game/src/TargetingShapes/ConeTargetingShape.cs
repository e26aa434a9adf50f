using Ixtarex.Engine;

namespace Game.TargetingShapes
{
	/// <summary>
	/// A circle sector, Angle wide and centred on the direction.
	/// </summary>
	public class ConeTargetingShape : BaseTargetingShape
	{
		public Angle Angle { get; set; }

		public float Radius { get; set; }

		protected override float Reach => Radius;

		protected override bool Touches(Vector2 point, float radius) => point.Length <= Radius + radius && WithinAngle(point, Angle);
	}
}
