// Stand-in for the engine runtime's physics: a rigid body; it keeps its animation mode.
namespace Ixtarex.Engine
{
	public class RigidBodyComponent : Component
	{
		public RigidBodyAnimationMode AnimationMode { get; set; }
	}
}
