/*
 * Runs the Android launcher's Main and checks that the game application received the executable's
 * path two levels up followed by the given arguments, ran in AndroidJava mode and ended quitting.
 */
using System;
using System.IO;
using Android.App;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Launch
{
	public class StartTests
	{
		[Fact]
		public void MainRunsTheLauncherIntoTheMainLoopWithTheArgumentsAfterThePrependedPath()
		{
			TextReader stdin = Console.In;
			Console.SetIn(new StringReader(""));
			try
			{
				Device.Main(new[] { "-level", "Hub" });
			}
			finally
			{
				Console.SetIn(stdin);
			}

			string[] args = GameApplication.Instance.Args.Args;
			Assert.Equal(new[] { Path.Combine(MainLoop.Executable, "..", ".."), "-level", "Hub" }, args);
			Assert.Equal(MainLoop.ModeType.AndroidJava, MainLoop.Mode);
			Assert.True(GameApplication.Instance.IsQuitting);
		}
	}
}
