/*
 * Holds a leaderboard type plus two indexes that stay at -1 until they are assigned.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
namespace UserInterface.Menus.Leaderboards
{
    public class LeaderboardParams
    {
        public LeaderboardType LeaderboardType { get; set; }

        public int AbsoluteIndex { get; set; } = -1;

        public int SubIndex { get; set; } = -1;
    }
}
