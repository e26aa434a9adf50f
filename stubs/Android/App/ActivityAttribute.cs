// Stand-in for the Android host (Mono.Android): the attribute that declares an activity in the manifest.
using System;
using Android.Content.PM;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Name { get; set; }
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public bool ResizeableActivity { get; set; }
		public bool MultiProcess { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public string Theme { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
	}
}
