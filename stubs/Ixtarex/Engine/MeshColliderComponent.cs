// Stand-in for the engine's physics: a collider shaped as a mesh (no physics here).
namespace Ixtarex.Engine
{
	public class MeshColliderComponent : Component
	{
	}
}
