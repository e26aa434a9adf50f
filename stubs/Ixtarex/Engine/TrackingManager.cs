// Stand-in for the engine runtime's tracking service: it keeps the events it is given (event code
// and payload) and the user's age and gender instead of sending them.
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public static class TrackingManager
	{
		public delegate IntPtr GetIapGameParametersFunction(bool isBundle, string boughtJson);

		public static List<KeyValuePair<uint, object>> TrackedEvents { get; } = new List<KeyValuePair<uint, object>>();

		public static bool IsFirstLaunchTracked { get; private set; }

		public static int UserAge { get; private set; }

		public static int UserGender { get; private set; }

		public static void TrackEvent(uint eventId, object data)
		{
			TrackedEvents.Add(new KeyValuePair<uint, object>(eventId, data));
		}

		public static List<Tuple<ConnectivityType, ConnectivityStatus, string>> TrackedConnectivity { get; } = new List<Tuple<ConnectivityType, ConnectivityStatus, string>>();

		public static void TrackOnlineConnectivity(ConnectivityType type, ConnectivityStatus status, string reason = null)
		{
			TrackedConnectivity.Add(Tuple.Create(type, status, reason));
		}

		public static void SetFirstLaunchTracked()
		{
			IsFirstLaunchTracked = true;
		}

		public static void TrackUserDemographicsInfo(int age, int gender)
		{
			UserAge = age;
			UserGender = gender;
		}
	}
}
