// Stand-in for the engine runtime's synchronization: the marker kind of a component that is
// never synchronized.
namespace Ixtarex.Engine
{
	public class UnsynchronizableComponent : Component
	{
	}
}
