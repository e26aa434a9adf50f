/*
 * Achievement status and type codes for tracking; the statuses after ACHIEVEMENT_UPDATED count on
 * from 297169, giving Claimed 297170 through Started 297173.
 */
using Game;

namespace Game.Tracking
{
  public enum AchievementStatus
  {
    ACHIEVEMENT_STARTED = 288723,
    ACHIEVEMENT_CLAIMED = 288724,
    ACHIEVEMENT_COMPLETED = 297168,
    ACHIEVEMENT_UPDATED = 297169,
    // Named by the game's tracking (008_Game).
    Claimed,
    Completed,
    Progress,
    Started,
  }

  public enum AchievementType
  {
    ACHIEVEMENT = 350968, 
    RECRUITMENT = 350969,
    ROADMAP = 357753
  }
}
