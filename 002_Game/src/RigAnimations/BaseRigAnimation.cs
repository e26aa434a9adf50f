using Ixtarex.Engine;

namespace Game.RigAnimations
{
	/// <summary>
	/// A scripted animation of a character's rig (a figurine spawn, ...): its animator updates it
	/// each frame until it says it is over.
	/// </summary>
	abstract class BaseRigAnimation
	{
		/// <summary>
		/// Moves the animation on; true once it is over.
		/// </summary>
		public abstract bool Update(Time dt);
	}
}
