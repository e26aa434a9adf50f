using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A skill was triggered on one target.
	/// </summary>
	public class SkillTriggerWithTargetEventArgs : SkillTriggerEventArgs
	{
		public GameObject Target { get; set; }
	}
}
