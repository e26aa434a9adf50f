// Stand-in for the engine runtime's main loop. Start blocks: it makes the application from the
// arguments and runs frames until the application quits. On this machine the end of standard
// input is the user closing the app.
using System;
using System.IO;
using System.Threading;

namespace Ixtarex.Engine
{
	public static class MainLoop
	{
		public enum ModeType
		{
			AndroidJava,
			Headless,
		}

		const int FrameMilliseconds = 16;

		public static ModeType Mode { get; private set; }

		public static bool IsEditor { get; set; }

		/// <summary>
		/// How the device is held, as the host reports it (UP: upright; LEFT, NEGATIVE_90 and
		/// POSITIVE_90: turned on its side).
		/// </summary>
		public enum Orientation
		{
			UP,
			LEFT,
			NEGATIVE_90,
			POSITIVE_90
		}

		public static Orientation CurrentOrientation { get; set; } = Orientation.UP;

		public static Orientation GetOrientation() => CurrentOrientation;

		public static string Executable
		{
			get { return Environment.ProcessPath ?? Path.Combine(AppContext.BaseDirectory, "Client"); }
		}

		// The native loop's entry with a bad mode: the native engine fails, as a crash trigger asks.
		public static void Start(int mode)
		{
			throw new InvalidOperationException("The native main loop cannot start in mode " + mode);
		}

		public static void Start(ModeType mode, string[] args, bool editor)
		{
			Mode = mode;
			IsEditor = editor;
			GameApplication application = new GameApplication(args);
			// The device's app is a client; its world starts with the game's scene, whose tracking is there before the player logs in.
			if (mode == ModeType.AndroidJava)
				application.World.IsServer = false;
			_ = application.World.Tracking;
			Console.WriteLine("MainLoop.Start ({0}): {1}", mode, string.Join(" ", args));
			Thread input = new Thread(() =>
			{
				while (Console.In.ReadLine() != null)
				{
				}
				application.Quit();
			});
			input.IsBackground = true;
			input.Start();
			while (!application.IsQuitting)
			{
				application.Update();
				Thread.Sleep(FrameMilliseconds);
			}
		}
	}
}
