/*
 * Skill event data naming two game objects: the follower and the one it follows.
 */
using Ixtarex.Engine;

namespace Game
{
	internal class FollowEventArgs : SkillEventArgs
	{
		public GameObject Follower
		{
			get;
			set;
		}

		public GameObject Followed
		{
			get;
			set;
		}
	}
}
