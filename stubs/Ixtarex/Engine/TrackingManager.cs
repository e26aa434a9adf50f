// Stand-in for the engine runtime's tracking service: it keeps the events it is given (event code
// and payload), the loadings it measures and the user's age and gender instead of sending them.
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

		// The loadings measured: code, whether between two scenes, and how long it took.
		public static List<Tuple<uint, bool, TimeSpan>> TrackedLoadings { get; } = new List<Tuple<uint, bool, TimeSpan>>();

		static Tuple<uint, bool, DateTime> loading;

		public static void TrackLoadingTimeStarted(uint loadingId, bool isTransition)
		{
			loading = Tuple.Create(loadingId, isTransition, DateTime.UtcNow);
		}

		public static void TrackLoadingTimeFinished()
		{
			if (loading == null)
				return;
			TrackedLoadings.Add(Tuple.Create(loading.Item1, loading.Item2, DateTime.UtcNow - loading.Item3));
			loading = null;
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
