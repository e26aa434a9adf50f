using Ixtarex.OnlinePlatform;

namespace Game
{
    /// <summary>
    /// Temporary class used to keep track of the multiple outcomes involved when changing a rank in a clan
    /// </summary>
    internal class ChangeRankResult
    {
        public bool Success { get; set; }
        public ClanHierarchy NewRank { get; set; }

        /// <summary>
        /// Allows returning a plain bool; the rank then defaults to Member, whatever the outcome.
        /// </summary>
        public static implicit operator ChangeRankResult(bool success)
        {
            return new ChangeRankResult { Success = success, NewRank = ClanHierarchy.Member };
        }
    }
}
