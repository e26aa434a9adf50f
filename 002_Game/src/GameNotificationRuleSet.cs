/*
 * Builds the notification schedule rules: a default config plus one config per temporary
 * notification, each matching its key with optional suffixes, with the default kept as the
 * fallback config.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.Notifications;

using Ixtarex.Logs;

namespace Game
{

    public class GameNotificationRuleSet : RuleSet
    {
        public HashSet<TempNotificationData> TempNotifications = new HashSet<TempNotificationData>();

        public GameNotificationRuleSet() : base()
        {
            CreateConfig("default", "default_msg");
            TempNotifications.Add(new TempNotificationData("DailyReward", "daily_reward"));
            TempNotifications.Add(new TempNotificationData("DailyQuest", "daily_quest"));
            TempNotifications.Add(new TempNotificationData("DailyArenaDungeon", "daily_arena_dungeon"));

            foreach (var temp in TempNotifications)
            {
                // Each key gets a pattern so suffixed ids still map to it, e.g. "DailyQuest"
                // yields "(DailyQuest)(_[a-zA-Z0-9\-_]+)*", which matches "DailyQuest_a1".
                CreateConfig(temp.Key, temp.LocKey, regex: MakeKeySuffixPattern(temp.Key));
            }

            // Must stay after the "default" config is created, since it is read back from
            // ScheduleConfigs by that key.
            DefaultConfig = ScheduleConfigs["default"];
        }

        public ScheduleConfig CreateConfig(string key, string locKey, PNMenuRedirections redirect = PNMenuRedirections.None, long delay = 0, long timeout = -1, string regex = null, bool enabled = true, SchedulingPlacement placement = SchedulingPlacement.DEFAULT)
        {
            // Localization keys are prefixed, so "daily_quest" becomes
            // "notifications.daily_quest"; the timeout default of -1 means the scheduler sends no
            // time-to-live.
            var cfg = ScheduleConfig.MakeConfig(key, string.Format("notifications.{0}", locKey), redirect.ToString(), delay, timeout, regex, enabled, placement);
            this.Add(cfg);
            return cfg;
        }

        static private string MakeKeySuffixPattern(string key)
        {
            return string.Format("({0})(_[a-zA-Z0-9\\-_]+)*", key);
        }

        private long SecFromHours(int hours)
        {
            return (long)System.TimeSpan.FromHours(hours).TotalSeconds;
        }

        private long SecFromDays(int days)
        {
            return (long)System.TimeSpan.FromDays(days).TotalSeconds;
        }
    }
}
