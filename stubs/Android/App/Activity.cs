// Stand-in for the Android host (Mono.Android): an activity with its intent and window.
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
	public class Activity : Java.Lang.Object
	{
		public Intent Intent { get; set; } = new Intent();

		public Window Window { get; } = new Window();

		public virtual void OnCreate(Bundle savedInstanceState)
		{
		}
	}
}
