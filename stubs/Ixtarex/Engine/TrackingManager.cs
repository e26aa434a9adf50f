// Stand-in for the engine runtime's tracking service: it keeps the events it is given (event code
// and payload), the loadings it measures, the store purchases' game parameters (as the game's
// function gives them) and the user's age and gender instead of sending them.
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

		static GetIapGameParametersFunction iapGameParameters;

		/// <summary>The game's function that gives a store purchase's game parameters.</summary>
		public static void SetIapGameParametersFunction(GetIapGameParametersFunction function)
		{
			iapGameParameters = function;
		}

		/// <summary>The store purchases tracked: the game parameters the game gave for each.</summary>
		public static List<string> TrackedIapGameParameters { get; } = new List<string>();

		/// <summary>Tracks a store purchase (its receipt's JSON): the game is asked for its parameters.</summary>
		public static void TrackIapPurchase(bool isBundle, string boughtJson)
		{
			if (iapGameParameters == null)
				return;
			IntPtr answer = iapGameParameters(isBundle, boughtJson);
			try
			{
				TrackedIapGameParameters.Add(System.Runtime.InteropServices.Marshal.PtrToStringAnsi(answer));
			}
			finally
			{
				System.Runtime.InteropServices.Marshal.FreeHGlobal(answer);
			}
		}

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
