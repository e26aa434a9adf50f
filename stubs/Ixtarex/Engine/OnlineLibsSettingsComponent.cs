// Stand-in for the engine runtime's online libraries' settings: where the online platform's
// environment switcher is. The command line's -environmentSwitcherUrl sets it (a server on this
// machine); there is no built-in address.
namespace Ixtarex.Engine
{
	public class OnlineLibsSettingsComponent : Component
	{
		static string environmentSwitcherUrl;

		public static string EnvironmentSwitcherUrl
		{
			get { return environmentSwitcherUrl ?? GameApplication.Instance?.Args.Get("environmentSwitcherUrl"); }
			set { environmentSwitcherUrl = value; }
		}
	}
}
