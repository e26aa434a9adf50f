using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The drone that goes with a character (its DroneSpawnerComponent makes it): the skills'
	/// sequences play their animations on the drone's own animator.
	/// </summary>
	[Component("Game Specific/Drone")]
	public class DroneComponent : Component
	{
		/// <summary>
		/// Plays the skill animation of this index on the drone's animator (none: nothing plays).
		/// </summary>
		public void PlaySkillAnimation(int index)
		{
			var animator = GameObject.GetComponent<CharacterAnimatorComponent>();
			if (animator == null)
				return;
			// The index is set before the message so the transition reads the new value.
			animator.SetFloat(MorphemeID.SkillIndex, index);
			animator.SendMorphemeMessage(MorphemeMessage.Skill);
		}
	}
}
