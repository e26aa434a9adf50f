// Stand-in for the engine runtime's local push notifications: the device's notification system
// (the device is not here: it keeps the notifications scheduled, and whether the player allows
// them).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.Notifications
{
	public class NotificationSystem
	{
		public bool Enabled { get; set; }

		public List<JObject> Scheduled { get; } = new List<JObject>();

		public void Schedule(JObject payload)
		{
			if (Enabled)
				Scheduled.Add(payload);
		}
	}
}
