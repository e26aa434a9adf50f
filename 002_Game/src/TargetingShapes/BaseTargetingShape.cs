using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game.TargetingShapes
{
	/// <summary>
	/// An area on the ground (the XZ plane), laid from a base position along a direction, that
	/// tells which targets it touches. A target touches it when its hit circle overlaps it.
	/// </summary>
	public abstract class BaseTargetingShape
	{
		public IEnumerable<ISelectable> GetTargetsInsideShape(IEnumerable<ISelectable> candidates, Vector3 dir, Vector3 basePosition)
		{
			Vector2 forward = Flat(dir);
			forward = forward.LengthSq > 0 ? forward / forward.Length : new Vector2(0, 1);
			Vector2 origin = Flat(basePosition);
			return candidates.Where(c => c?.Transform != null && Touches(Local(Flat(c.Transform.Position) - origin, forward), c.GetRadius()));
		}

		public AxisBox2 GetAABB(Vector3 dir, Vector3 basePosition)
		{
			float reach = Reach;
			Vector2 origin = Flat(basePosition);
			return new AxisBox2(origin - new Vector2(reach, reach), origin + new Vector2(reach, reach));
		}

		/// <summary>
		/// How far from the base position the shape reaches at most.
		/// </summary>
		protected abstract float Reach { get; }

		/// <summary>
		/// point is in the shape's frame: Y along the direction, X to its right.
		/// </summary>
		protected abstract bool Touches(Vector2 point, float radius);

		protected static bool WithinAngle(Vector2 point, Angle angle)
		{
			if (point.LengthSq == 0)
				return true;
			return Angle.FromRadians((float)System.Math.Atan2(System.Math.Abs(point.X), point.Y)) <= angle / 2;
		}

		static Vector2 Flat(Vector3 v) => new Vector2(v.X, v.Z);

		static Vector2 Local(Vector2 offset, Vector2 forward) => new Vector2(offset.X * forward.Y - offset.Y * forward.X, offset.X * forward.X + offset.Y * forward.Y);
	}
}
