/*
 * Plain data holder for a player's last room id, Elo score and streak.
 */
namespace Game
{
    public class MobaProfile
    {
        public string LastRoomId { get; set; }
        public int EloScore { get; set; }
        public int WinLossStreak { get; set; }
    }
}
