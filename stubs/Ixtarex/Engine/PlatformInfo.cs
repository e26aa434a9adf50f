// Stand-in for the engine runtime: the platform the game runs on. The host stand-in is the
// Android activity, so the platform is Android.
namespace Ixtarex.Engine
{
	public static class PlatformInfo
	{
		public enum PlatformType
		{
			Android,
			IOS,
			Windows,
			MobileTv,
			Standalone,
			Other,
			FBI,
			MAC,
			ANDROID = Android,
			IPHONE = IOS,
			iOS = IOS,
			WIN = Windows,
			PC = Windows,
			Steam,
			WinPhone,
			Linux,
			WIN_PHONE = WinPhone,
			MOBILE_WIN = WinPhone,
			WINRT = Windows,
			DESKTOP = Standalone,
			AndroidGoogleplay = Android,
		}

		public static PlatformType CurrentPlatform { get; set; } = PlatformType.Android;
		public static bool DeviceHasNotch { get; set; }

		// The device's last vibration (the device is not here: nothing vibrates).
		public static VibrationInfo LastVibration { get; private set; }

		// The device's clipboard (what the last CopyText put there).
		public static string Clipboard { get; private set; }

		public static void CopyText(string text)
		{
			Clipboard = text;
		}

		public static void MakeVibrate(VibrationInfo vibration)
		{
			LastVibration = vibration;
		}
	}
}
