using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A skill was triggered on an area: its centre and direction.
	/// </summary>
	public class SkillTriggerWithAreaEventArgs : SkillTriggerEventArgs
	{
		public Vector3 Position { get; set; }

		public Vector3 Direction { get; set; }
	}
}
