// Stand-in for the engine runtime's physics: a rigid body; it keeps its animation mode.
namespace Ixtarex.Engine
{
	public class RigidBodyComponent : Component
	{
		public RigidBodyAnimationMode AnimationMode { get; set; }

		// The body's colliders: the collider components of its object.
		public System.Collections.Generic.List<Component> Colliders => System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(GameObject?.Components ?? new Component[0],
			c => c is BoxColliderComponent || c is CapsuleColliderComponent || c is MeshColliderComponent || c is ConvexMeshColliderComponent));
	}
}
