/*
 * Event data that carries two game objects: a follower and the object it follows.
 */
using Ixtarex.Engine;
using System;


namespace Game
{
    class FollowInterruptedByObstacleEventArgs : EventArgs
    {
        public GameObject Follower { get; set; }
        public GameObject Followed { get; set; }
    }
}
