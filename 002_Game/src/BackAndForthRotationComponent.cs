using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Turns its object back and forth around an axis, up to an angle each way from where it started.
	/// </summary>
	[Component("Animation/Back And Forth Rotation", false)]
	public class BackAndForthRotationComponent : Component
	{
		public Vector3 Axis { get; set; } = Vector3.Up;

		public Angle MaxAngle { get; set; } = Angle.FromDegrees(30);

		// Back and forth swings per second.
		public float Frequency { get; set; } = 0.5f;

		Quaternion start;
		float time;

		public override void OnStart()
		{
			start = GameObject.LocalRotation;
		}

		public override void OnUpdate()
		{
			time += World.DeltaTime.Seconds;
			GameObject.LocalRotation = start * Quaternion.FromAngleAxis(Angle.FromRadians(MaxAngle.Radians * (float)Math.Sin(2 * Math.PI * Frequency * time)), Axis);
		}
	}
}
