using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Makes its object float: it goes up and down around its place. On low-end devices only the
	/// important ones float.
	/// </summary>
	[Component("Animation/Floating", false)]
	public class FloatingComponent : Component
	{
		public static bool ImportantOnly { get; set; }

		public bool Important { get; set; }

		public float Amplitude { get; set; } = 0.1f;

		// Up and down moves per second.
		public float Frequency { get; set; } = 0.5f;

		Vector3 start;
		float time;

		public override void OnStart()
		{
			start = GameObject.LocalPosition;
		}

		public override void OnUpdate()
		{
			if (ImportantOnly && !Important)
				return;
			time += World.DeltaTime.Seconds;
			GameObject.LocalPosition = start + Vector3.Up * (Amplitude * (float)Math.Sin(2 * Math.PI * Frequency * time));
		}
	}
}
