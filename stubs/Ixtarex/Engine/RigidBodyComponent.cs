// Stand-in for the engine runtime's physics: a rigid body; it keeps its animation mode.
namespace Ixtarex.Engine
{
	public class RigidBodyComponent : Component
	{
		public RigidBodyAnimationMode AnimationMode { get; set; }

		// The body's speed (a mass of 1): forces and impulses add to it.
		public Vector3 LinearVelocity { get; set; }

		// Where the body was put from its object, the pose it starts from.
		public Vector3 Position { get; private set; }

		public void ApplyForce(float deltaTime, Vector3 force) => LinearVelocity += force * deltaTime;

		public void ApplyLinearImpulse(Vector3 impulse) => LinearVelocity += impulse;

		public void SyncFromGameObject() => Position = GameObject?.WorldPosition ?? Position;

		// The body's colliders: the collider components of its object.
		public System.Collections.Generic.List<Component> Colliders => System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(GameObject?.Components ?? new Component[0],
			c => c is BoxColliderComponent || c is CapsuleColliderComponent || c is MeshColliderComponent || c is ConvexMeshColliderComponent));
	}
}
