// Stand-in for the engine runtime's local push notifications: schedules a notification of a
// configuration on the device's system, with the payload the game makes for it.
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.Notifications
{
	public class Scheduler<T> where T : ScheduleConfig
	{
		public Scheduler(NotificationSystem system)
		{
			System = system;
		}

		public NotificationSystem System { get; private set; }

		public void Schedule(T cfg)
		{
			if (cfg.Enabled)
				System.Schedule(MakeJsonPayload(cfg));
		}

		protected virtual JObject MakeJsonPayload(T cfg)
		{
			return new JObject
			{
				["key"] = cfg.Key,
				["loc_key"] = cfg.LocKey,
				["redirect"] = cfg.Redirect,
				["delay"] = cfg.Delay,
			};
		}
	}
}
