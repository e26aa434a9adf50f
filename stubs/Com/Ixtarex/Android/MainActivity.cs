// Stand-in for the engine's Android activity (the host side of the engine runtime).
using global::Android.OS;

namespace Com.Ixtarex.Android
{
	public class MainActivity : global::Android.App.Activity
	{
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}
	}
}
