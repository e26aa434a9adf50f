/*
 * Carries a player's match rating state as JSON, starting at a score of 1000, no streak and
 * beginner mode on.
 */
using Newtonsoft.Json;

namespace Game
{
    public class MobaInfo
    {
        public int EloScore { get; set; } = 1000;
        public int WinLossStreak { get; set; } = 0;
        public bool InBeginnerMode { get; set; } = true;
        public int BeginnerModeGameCount { get; set; } = 0;
        public string LastRoomId { get; set; } = string.Empty;
        public MobaInfo() { }
        public string toJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
