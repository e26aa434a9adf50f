using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The scene's lights, each registered when it is created and dropped when destroyed, and the
	/// light rig in use: only the objects and materials of that rig are enabled.
	/// </summary>
	[Component("Graphics/Lighting/Light Manager", false)]
	public class LightManagerGameComponent : Component
	{
		readonly List<LightGameComponent> lights = new List<LightGameComponent>();

		public GameObject currentlyActiveLightRig;

		// The graphics settings' switch for the lights that move or change (off on weak devices).
		public static bool DisableDynamicLighting { get; set; }

		public IReadOnlyList<LightGameComponent> Lights => lights;

		public GameObject ActiveLightRig
		{
			get { return currentlyActiveLightRig; }
			set { currentlyActiveLightRig = value; }
		}

		public void RegisterLight(LightGameComponent light)
		{
			if (!lights.Contains(light))
			{
				lights.Add(light);
				lights.Sort(new LightGameComponent.LightGameComponentOrderComparer());
			}
		}

		public void UnRegisterLight(LightGameComponent light)
		{
			lights.Remove(light);
		}
	}
}
