// Stand-in for the engine runtime's physics: a ragdoll joint's limits; it keeps them.
namespace Ixtarex.Engine
{
	public class RagdollConstraintComponent : Component
	{
		public Quaternion AxisRotationInParentSpace { get; set; }

		public Quaternion ReferenceAxisRotation { get; set; }

		public Vector3 Pivot { get; set; }

		public Angle PlaneMin { get; set; }

		public Angle PlaneMax { get; set; }

		public Angle TwistMin { get; set; }

		public Angle TwistMax { get; set; }

		public Angle ConeAngle { get; set; }
	}
}
