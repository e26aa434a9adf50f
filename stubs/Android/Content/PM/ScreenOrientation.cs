// Stand-in for the Android host (Mono.Android): an activity's screen orientation.
namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		SensorLandscape = 6,
		SensorPortrait = 7,
	}
}
