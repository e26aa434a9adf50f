// Stand-in for the Android host (Mono.Android): an activity's window and its top view.
namespace Android.Views
{
	public class Window : Java.Lang.Object
	{
		public View DecorView { get; } = new View(1280, 720);
	}
}
