// Stand-in for the Android device: holds Main and does the device's part of starting the app,
// and no more: it creates the MainLauncher activity, gives it an Intent whose "phantomArgs" extra
// is the command line joined by ':', and calls OnCreate.
using System;
using System.Linq;
using System.Reflection;
using Android.OS;

namespace Android.App
{
	public static class Device
	{
		public static void Main(string[] args)
		{
			Type launcher = Assembly.GetExecutingAssembly().GetTypes().First(type =>
				typeof(Activity).IsAssignableFrom(type) && type.GetCustomAttribute<ActivityAttribute>() is ActivityAttribute attribute && attribute.MainLauncher);
			Activity activity = (Activity)Activator.CreateInstance(launcher);
			activity.Intent.PutExtra("phantomArgs", string.Join(":", args));
			activity.OnCreate(new Bundle());
		}
	}
}
