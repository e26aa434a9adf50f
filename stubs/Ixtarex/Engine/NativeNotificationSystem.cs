// Stand-in for the device's push notification service: it reports the device token the host gives it.
using System;

namespace Ixtarex.Engine
{
	public class NativeNotificationSystem
	{
		public static NativeNotificationSystem Instance { get; } = new NativeNotificationSystem();

		public event EventHandler<string> DeviceTokenReceived;

		// What the host reports: the device's token for push notifications.
		public void OnDeviceTokenReceived(string token) => DeviceTokenReceived?.Invoke(this, token);
	}
}
