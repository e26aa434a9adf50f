using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Turns its object around an axis at a constant speed.
	/// </summary>
	[Component("Animation/Constant Rotation", false)]
	public class ConstantRotationComponent : Component
	{
		public Vector3 Axis { get; set; } = Vector3.Up;

		// The angle turned each second.
		public Angle Speed { get; set; } = Angle.FromDegrees(90);

		public override void OnUpdate()
		{
			GameObject.LocalRotation = GameObject.LocalRotation * Quaternion.FromAngleAxis(Angle.FromRadians(Speed.Radians * World.DeltaTime.Seconds), Axis);
		}
	}
}
