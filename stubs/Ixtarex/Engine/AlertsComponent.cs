// Stand-in for the engine runtime: a user's alerts component (the online platform's alerts of a
// persistent session); it hands on the alerts it is given.
using System;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	public class AlertsComponent : UserComponentBase
	{
		public event EventHandler<Alert> NewAlert;

		bool listening = true;

		public void OnAlertReceived(object sender, Alert alert)
		{
			if (listening)
				NewAlert?.Invoke(this, alert);
		}

		// Alerts that come while the component does not listen are dropped.
		public void StopListening() => listening = false;

		public void Reload() => listening = true;
	}
}
