using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A light rig: the object whose lights light the scene together. It is marked dirty when a light
	/// joins or leaves it, so that it is rebuilt.
	/// </summary>
	[Component("Graphics/Lighting/Light Rig", false)]
	public class LightRigGameComponent : Component
	{
		public bool Dirty { get; set; }
	}
}
