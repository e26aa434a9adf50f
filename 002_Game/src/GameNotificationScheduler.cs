/*
 * Extends the base push payload with a creation timestamp, taken from world server time in ISO
 * 8601 form, and with a time-to-live when the config sets one.
 */
using Ixtarex.Logs;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Engine.Notifications;
using Ixtarex.Engine.Scripting;

using Newtonsoft.Json.Linq;

namespace Game
{
    public class GameNotificationScheduler : Scheduler<ScheduleConfig>
    {
        public static readonly string kTimeToLive_Key = "pn_ttl";
        public static readonly string kCreationDate_Key = "created";

        public GameNotificationScheduler(GameNativeNotificationComponent owner) : base(owner.System)
        {
        }

        protected override JObject MakeJsonPayload(ScheduleConfig cfg)
        {
            JObject payload = base.MakeJsonPayload(cfg);
            var now = GameApplication.Instance.World.GetWorldServerTime();

            payload[kCreationDate_Key] = now.ToISO8601();

            // The default timeout of -1 leaves pn_ttl out; zero or more is written as is.
            if (cfg.Timeout >= 0)
            {
                payload[kTimeToLive_Key] = cfg.Timeout;
            }

            return payload;
        }
    }
}
