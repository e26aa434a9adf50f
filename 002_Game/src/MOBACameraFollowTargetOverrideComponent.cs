using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// On the main character manager's object in a MOBA match: a position the camera follows instead of the
	/// followed character while the minimap is pressed (null: no override).
	/// </summary>
	[Component("MOBA/Camera Follow Target Override", false)]
	public class MOBACameraFollowTargetOverrideComponent : Component
	{
		public Vector3? MinimapPositionOverride { get; set; }

		public Vector3? Position => MinimapPositionOverride;
	}
}
