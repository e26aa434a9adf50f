/*
 * Base skill event data for the movement requests, adding a settable Success flag.
 */
namespace Game
{
	internal class MovementRequestEventArgs : SkillEventArgs
	{
		public bool Success
		{
			get;
			set;
		}
	}
}
