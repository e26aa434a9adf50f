// Stand-in for the engine runtime's local push notifications: the schedule configurations of a
// game, by key, and the one used when no other fits.
using System.Collections.Generic;

namespace Ixtarex.Engine.Notifications
{
	public class RuleSet
	{
		public Dictionary<string, ScheduleConfig> ScheduleConfigs { get; } = new Dictionary<string, ScheduleConfig>();

		public ScheduleConfig DefaultConfig { get; set; }

		public void Add(ScheduleConfig cfg)
		{
			ScheduleConfigs[cfg.Key] = cfg;
		}
	}
}
