/*
 * Defines one quest: its display, reward and routing data sit on top of AchievementState, so a
 * quest's definition and its progress state are the same object. Whether the quest is enabled is
 * decided by its Matcher. The quest can be limited to certain tutorial versions through a
 * comma-separated list that is split when it is assigned. Claim tags each reward with an income
 * source, picked from substrings of Id and then TrackingName, and then gives the reward to the
 * player.
 */
using Ixtarex.Collections;
using Ixtarex.Engine;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    /**
     * @class AchievementData
     * @brief Represent a quest.
     */
    public class AchievementData : AchievementState, IHasId<string>
    {
        public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();
        public string NextTaskId { get; private set; } = "";
        public string Id { get; private set; }
        public string StringIdTitle { get; private set; }
        public string StringIdDesc { get; private set; }
        public string OverrideIcon { get; private set; }
        public int OverrideCount { get; private set; }
        public AchievementMatcher Matcher { get; set; }
        public int Chapter { get; set; }


        public string MenuRedirection { get; private set; }
        public string TrackingName { get; private set; } = "";

        public bool IsNew { get; set; } = true;

        private string[] _tutoVersionTokens;
        private string _exclusiveTutoVersion;
        public string ExclusiveTutoVersion
        {
            get
            {
                return _exclusiveTutoVersion;
            }

            set
            {
                _exclusiveTutoVersion = value;
                // Splitting once here lets EnableInTutoVersion do a plain token lookup. Split does
                // not trim, so "a, b" yields "a" and " b". Assigning null leaves the tokens null,
                // which means no restriction.
                _tutoVersionTokens = _exclusiveTutoVersion?.Split(',');
            }
        }

        public bool? IsOptional { get; set; }
        public bool? IsHidden { get; set; } = false;
        public bool IsRecruitment { get; set; } = false;

        internal AchievementData RootTask { get; set; }  //For roadmaps, shows what tab the achievements belongs to.

        public virtual bool IsEnable(World world, PlayerProfileComponent profile)
        {
            // Matcher is dereferenced without a check, so it must be assigned before this is
            // called.
            return Matcher.IsEnable(world, profile);
        }

        public virtual bool EnableInTutoVersion(string version)
        {
            // With no token list every version passes; otherwise the version must equal one token
            // exactly.
            return _tutoVersionTokens == null || _tutoVersionTokens.Contains(version);
        }

        public virtual void Claim(PlayerProfileComponent player)
        {
            if (Rewards != null)
            {
                foreach (LevelRewardData data in Rewards)
                {
                    // The first matching substring wins, so an Id such as "daily_achi" gets
                    // ACHIEVEMENT_DAILIES. TrackingName is checked only when Id matches none of
                    // the three.
                    if (Id.Contains("daily"))
                        data.Source = Game.Tracking.IncomeSource.ACHIEVEMENT_DAILIES;
                    else if (Id.Contains("achi"))
                        data.Source = Game.Tracking.IncomeSource.ACHIEVEMENT;
                    else if (Id.Contains("recruit"))
                        data.Source = Game.Tracking.IncomeSource.RECRUIT;
                    else if (TrackingName.Contains("roadmap"))
                        data.Source = Game.Tracking.IncomeSource.PATH_GLORY;
                    else
                        data.Source = Game.Tracking.IncomeSource.ACHIEVEMENT_QUEST;
                    // Source is written onto the reward object itself just before it is given,
                    // replacing any earlier value.
                    data.Give(player);
                }
            }
        }

        /// <summary>
        /// Explicit interface implementation, so Id is reachable through IHasId&lt;string&gt;
        /// without a public GetId on the class.
        /// </summary>
        string IHasId<string>.GetId()
        {
            return Id;
        }
    }
}
