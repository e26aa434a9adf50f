/*
 * Follow event data that adds a float distance traveled to the follower and followed objects.
 */
using Ixtarex.Engine;

namespace Game
{
	internal class FollowTravelDistanceEventArgs : FollowEventArgs
	{
		public float DistanceTraveled
		{
			get;
			set;
		}
	}
}
