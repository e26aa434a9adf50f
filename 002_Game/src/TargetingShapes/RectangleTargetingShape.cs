using Ixtarex.Engine;

namespace Game.TargetingShapes
{
	/// <summary>
	/// A rectangle Size.X wide and Size.Y long, starting at the base position and going along the
	/// direction, or centred on the base position.
	/// </summary>
	public class RectangleTargetingShape : BaseTargetingShape
	{
		public Vector2 Size { get; set; }

		public bool UseCenterAsBasePosition { get; set; }

		protected override float Reach => UseCenterAsBasePosition ? Size.Length / 2 : new Vector2(Size.X / 2, Size.Y).Length;

		protected override bool Touches(Vector2 point, float radius)
		{
			float start = UseCenterAsBasePosition ? -Size.Y / 2 : 0;
			return System.Math.Abs(point.X) <= Size.X / 2 + radius && point.Y >= start - radius && point.Y <= start + Size.Y + radius;
		}
	}
}
