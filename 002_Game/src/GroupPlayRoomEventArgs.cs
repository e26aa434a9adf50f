/*
 * Event arguments that pass a room's information to group-play room event handlers.
 */
using System;
using Ixtarex.OnlinePlatform;

namespace Game
{
    public class GroupPlayRoomEventArgs : EventArgs
    {
        public Room RoomInfo;

        public GroupPlayRoomEventArgs(Room roomInfo)
        {
            RoomInfo = roomInfo;
        }
    }
}
