using Ixtarex.Engine;

namespace Game.TargetingShapes
{
	/// <summary>
	/// A part of a ring, Angle wide and centred on the direction.
	/// </summary>
	public class RingArcTargetingShape : BaseTargetingShape
	{
		public Angle Angle { get; set; }

		public float Radius { get; set; }

		public float InnerRadius { get; set; }

		protected override float Reach => Radius;

		protected override bool Touches(Vector2 point, float radius) => point.Length <= Radius + radius && point.Length + radius >= InnerRadius && WithinAngle(point, Angle);
	}
}
