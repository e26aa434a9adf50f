/*
 * Holds a received gift's reward, receipt time and clan id, and tests whether a gift is past its
 * one-day expiry.
 */
using Ixtarex.Collections;
using Ixtarex.Engine.Entity;
using Ixtarex.Engine;
using System;
using Ixtarex.OnlinePlatform;

namespace Game
{
    public class ClanGiftData
    {
        public LevelRewardData GiftRewardData { get; set; }
        public DateTime GiftDateReceived { get; set; } = DateTime.MinValue;

        public string ClanId { get; set; } = string.Empty;

        public bool HasExpired(DateTime now)
        {
            return HasExpired(GiftDateReceived, now);
        }

        const int ExpirationDelayInDays = 1;

		public static bool HasExpired(DateTime sendDate, DateTime now)
        {
            // The comparison is strict, so a gift sent at 10:00 is still valid at exactly 10:00
            // the next day and expires just after.
            return sendDate.AddDays(ExpirationDelayInDays) < now;
        }
    }

}
