// Stand-in for the engine runtime: a user's alerts component (the online platform's alerts of a
// persistent session); it hands on the alerts it is given.
using System;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	public class AlertsComponent : UserComponentBase
	{
		public event EventHandler<Alert> NewAlert;

		public void OnAlertReceived(object sender, Alert alert)
		{
			NewAlert?.Invoke(this, alert);
		}
	}
}
