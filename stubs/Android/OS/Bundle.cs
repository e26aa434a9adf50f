// Stand-in for the Android host (Mono.Android): a saved-state bundle.
namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
	}
}
