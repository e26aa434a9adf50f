// Stand-in for the engine's object pools: a world's pool manager (PoolHelper keeps one per world).
namespace Ixtarex.Engine
{
	public class PoolManagerComponent : Component
	{
	}
}
