// Stand-in for the engine's online platform component: the federation that the world's sessions
// are opened on (the authentication's), and the datacenter it serves from.
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	public class OnlinePlatformComponent : Component
	{
		public Federation Federation => World.Authentication.Federation;

		// None while no environment switcher is set (no platform to ask).
		public string Datacenter => OnlineLibsSettingsComponent.EnvironmentSwitcherUrl == null ? null : Federation.DatacenterName;

		public void SetDatacenter(string datacenter)
		{
			Federation.SetDatacenter(datacenter);
		}
	}
}
