// Stand-in for the crash reporting SDK (a device service): it starts when told and keeps the values set for the reports.
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class Crashlytics
	{
		public static Crashlytics Instance { get; } = new Crashlytics();

		public static bool Started { get; private set; }

		public static event Action OnStarted;

		public static Dictionary<string, object> Values { get; } = new Dictionary<string, object>();

		public void Start()
		{
			if (Started)
				return;
			Started = true;
			OnStarted?.Invoke();
		}

		public static void SetStringValue(string value, string key) => Values[key] = value;

		public static void SetBoolValue(bool value, string key) => Values[key] = value;

		public static void SetIntValue(int value, string key) => Values[key] = value;
	}
}
