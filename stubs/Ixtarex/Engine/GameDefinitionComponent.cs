// Stand-in for the engine runtime: the component that describes the game to the engine (its launch settings:
// client id and version, splash screens, help address, build revision); it keeps what is set on it.
using System;
using System.Diagnostics;

namespace Ixtarex.Engine
{
	public class GameDefinitionComponent : Component
	{
		static readonly Stopwatch upTime = Stopwatch.StartNew();

		string revision;

		public string ClientID { get; set; }

		public string ClientID_Version { get; set; }

		public string SplashScreenFilename { get; set; }

		public string SplashWideScreenFilename { get; set; }

		// The help page's address, with LANG standing for the language.
		public string HELP_URL_TEMPLATE { get; set; } = "";

		public string LANG { get; set; } = "{LANG}";

		public string Revision
		{
			get { return revision; }
			set
			{
				if (NotifySet(ref revision, value))
					Changed?.Invoke(this, EventArgs.Empty);
			}
		}

		// Seconds since the application started.
		public int UpTime => (int)upTime.Elapsed.TotalSeconds;

		public event EventHandler Changed;
	}
}
