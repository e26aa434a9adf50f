// Stand-in for the engine runtime's local push notifications: how one kind of notification is
// scheduled (its key or key pattern, text, redirection, delay, time to live, placement).
namespace Ixtarex.Engine.Notifications
{
	public class ScheduleConfig
	{
		public string Key { get; private set; }

		public string LocKey { get; private set; }

		public string Redirect { get; private set; }

		public long Delay { get; private set; }

		public long Timeout { get; private set; }

		public string Regex { get; private set; }

		public bool Enabled { get; private set; }

		public SchedulingPlacement Placement { get; private set; }

		public static ScheduleConfig MakeConfig(string key, string locKey, string redirect, long delay, long timeout, string regex, bool enabled, SchedulingPlacement placement)
		{
			return new ScheduleConfig { Key = key, LocKey = locKey, Redirect = redirect, Delay = delay, Timeout = timeout, Regex = regex, Enabled = enabled, Placement = placement };
		}
	}
}
