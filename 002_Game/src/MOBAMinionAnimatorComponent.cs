using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The animator of the MOBA's minions and pets: it runs while they move and idles when they
	/// stop.
	/// </summary>
	[Component("Game Specific/MOBA Minion Animator")]
	public class MOBAMinionAnimatorComponent : CharacterAnimatorComponent
	{
		public void OnRun()
		{
			SendMorphemeMessage(MorphemeMessage.Run);
		}

		public void OnIdle()
		{
			SendMorphemeMessage(MorphemeMessage.Idle);
		}
	}
}
