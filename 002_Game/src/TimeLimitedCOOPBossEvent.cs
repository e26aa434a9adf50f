/*
 * Describes a cooperative boss event: the boss's preset, name and string ids, summoned adds,
 * skills, traits, element, and per-difficulty capacity and minimum BR. It also hands out
 * leaderboard rewards when the event ends. Initialize parses the template only when the social
 * event's fields contain "_template". GetCapacity and GetMinBR read the two difficulty maps.
 * CleanOnFinish starts the reward task without waiting for it, and the base cleanup runs from
 * inside that task.
 */
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Game
{
    public class TimeLimitedCOOPBossEvent : GameTimeLimitedEvent
    {
        public string BossNameStringId { get; private set; } = "";

        public List<string> SummonedAddsHeroId { get; set; } = new List<string>();
        public List<string> BossSkillId { get; set; } = new List<string>();
        public List<string> BossTraitId { get; set; } = new List<string>();
        public List<string> BossWeeklyStrategyStringId { get; set; } = new List<string>();
        public List<string> BossDescriptionStringId { get; set; } = new List<string>();

        public Element BossElement { get; set; }

        /// <summary>
        /// Keyed by Difficulty enum names (Normal, Hard, Hell), filled by Initialize and read by
        /// GetCapacity. DifficultyBR uses the same keys for GetMinBR.
        /// </summary>
        public Dictionary<string, int> DifficultyCapacity { get; set; } = new Dictionary<string, int>();

        public Dictionary<string, int> DifficultyBR { get; set; } = new Dictionary<string, int>();

        public string COOPBossPresetID { get; private set; } = "";

        public override bool Initialize(SocialEvent osirisEvent, int priority, JObject template)
        {
            if (osirisEvent.Fields.ContainsKey("_template"))
            {
                // Any exception here stops parsing where it happens and is swallowed. Fields set
                // before it keep their values, later ones keep their defaults, and base.Initialize
                // still runs. For example, a template without "coop_preset" throws at the first
                // indexer and leaves every field at its default.
                try
                {
                    COOPBossPresetID = template["coop_preset"]["label"].ToString();
                    BossNameStringId = template["boss_name"].ToString();

                    if (!template["summoned_ads"].IsNullOrEmpty())
                    {
                        // Summoned adds are objects whose "label" is stored. The skill, strategy,
                        // trait and description lists below store each entry's text directly.
                        foreach (var s in template["summoned_ads"].ToList())
                        {
                            SummonedAddsHeroId.Add(s["label"].ToString());
                        }
                    }

                    if (!template["boss_skills"].IsNullOrEmpty())
                    {
                        foreach (var s in template["boss_skills"].ToList())
                        {
                            BossSkillId.Add(s.ToString());
                        }
                    }

                    if (!template["boss_strategy"].IsNullOrEmpty())
                    {
                        foreach (var s in template["boss_strategy"].ToList())
                        {
                            BossWeeklyStrategyStringId.Add(s.ToString());
                        }
                    }

                    if (!template["boss_trait"].IsNullOrEmpty())
                    {
                        foreach (var s in template["boss_trait"].ToList())
                        {
                            BossTraitId.Add(s.ToString());
                        }
                    }

                    if (!template["boss_description"].IsNullOrEmpty())
                    {
                        foreach (var s in template["boss_description"].ToList())
                        {
                            BossDescriptionStringId.Add(s.ToString());
                        }
                    }

                    if (!template["boss_element"].IsNullOrEmpty())
                    {
                        // The element comes from the "label" of the "boss_element" object. A name
                        // that is not an Element member throws and ends parsing at this point, so
                        // the difficulty maps below stay unset.
                        BossElement = (Element)Enum.Parse(typeof(Element), template["boss_element"]["label"].ToString());
                    }

                    // All three keys are written whenever parsing reaches this point. A missing
                    // template value is stored as 0, not left absent.
                    DifficultyCapacity[Difficulty.Normal.ToString()] = template.SafeGetInt("difficulty_normal", 0);
                    DifficultyCapacity[Difficulty.Hard.ToString()] = template.SafeGetInt("difficulty_hard", 0);
                    DifficultyCapacity[Difficulty.Hell.ToString()] = template.SafeGetInt("difficulty_hell", 0);

                    DifficultyBR[Difficulty.Normal.ToString()] = template.SafeGetInt("br_normal", 0);
                    DifficultyBR[Difficulty.Hard.ToString()] = template.SafeGetInt("br_hard", 0);
                    DifficultyBR[Difficulty.Hell.ToString()] = template.SafeGetInt("br_hell", 0);
                }
                catch (Exception)
                {
                }
            }

            return base.Initialize(osirisEvent, priority, template);
        }

        /// <summary>
        /// The returned task is not awaited, so this returns before rewards are sent and before the
        /// base cleanup runs.
        /// </summary>
        public override void CleanOnFinish(PlayerProfileComponent profile)
        {
            MoreAsync.FireAndForgetTask(GiveCoopEventLeaderboardRewards(profile));
        }

        /// <summary>
        /// The base cleanup runs only if rewards were sent successfully or there was nothing to
        /// send. A false result or an exception skips it, and the exception is swallowed.
        /// </summary>
        public async Task GiveCoopEventLeaderboardRewards(PlayerProfileComponent profile)
        {
            try
            {
                bool isSuccessful = true;
                // Without a leaderboard or with an empty reward list, isSuccessful stays true and
                // the method goes straight to the base cleanup.
                if (HasLeaderboard && LeaderboardRewards.Count > 0)
                {
                    isSuccessful = await profile.GiveCoopEventLeaderboardRewards(Id, LeaderboardId, LeaderboardRewards, "menu.inbox_coop_guild_reward_title", "menu.inbox_coop_guild_reward_subtitle", "menu.inbox_coop_guild_reward_message");
                }

                if (isSuccessful)
                {
                    base.CleanOnFinish(profile);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The default of 3 applies only when the key is absent, that is, when parsing stopped
        /// before the capacity lines or was skipped. Example: a parsed template without
        /// "difficulty_hard" stores 0, so GetCapacity(Hard) returns 0, not 3.
        /// </summary>
        public int GetCapacity(Difficulty difficulty)
        {
            int result;
            if (!DifficultyCapacity.TryGetValue(difficulty.ToString(), out result))
            {
                result = 3;
            }
            return result;
        }

        /// <summary>
        /// TryGetValue sets result to 0 when the key is absent, so an unknown difficulty returns 0.
        /// </summary>
        public int GetMinBR(Difficulty difficulty)
        {
            int result = 0;
            DifficultyBR.TryGetValue(difficulty.ToString(), out result);
            return result;
        }

        public string GetBossPortrait()
        {
            // The element name is lowercased into the file name, so the path changes whenever
            // BossElement changes.
            return string.Format("_loaded/heroPortraits/bossdragoncoop_{0}.png", BossElement.ToString().ToLower());
        }

        /// <summary>
        /// The time until the event ends, by the world's server time (zero once it ended).
        /// </summary>
        public TimeSpan TimeLeft(Ixtarex.Engine.World world)
        {
            TimeSpan left = EndDate - world.GetWorldServerTime();
            return left > TimeSpan.Zero ? left : TimeSpan.Zero;
        }
    }
}
