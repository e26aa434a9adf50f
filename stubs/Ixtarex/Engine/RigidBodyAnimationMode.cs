// Stand-in for the engine runtime's physics: whether a rigid body follows the animation or moves
// freely.
namespace Ixtarex.Engine
{
	public enum RigidBodyAnimationMode
	{
		Dynamic,
		Free,
	}
}
