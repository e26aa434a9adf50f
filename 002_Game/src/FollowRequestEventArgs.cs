/*
 * Movement request naming follower and followed, with a Success flag inherited from
 * MovementRequestEventArgs.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	internal class FollowRequestEventArgs : MovementRequestEventArgs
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
