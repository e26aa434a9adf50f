namespace Game.TargetingShapes
{
	/// <summary>
	/// A circle with a hollow middle: targets wholly inside InnerRadius are not touched.
	/// </summary>
	public class RingTargetingShape : BaseTargetingShape
	{
		public float Radius { get; set; }

		public float InnerRadius { get; set; }

		protected override float Reach => Radius;

		protected override bool Touches(Ixtarex.Engine.Vector2 point, float radius) => point.Length <= Radius + radius && point.Length + radius >= InnerRadius;
	}
}
