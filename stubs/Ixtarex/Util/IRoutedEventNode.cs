// Stand-in for the engine runtime's routed events: what raises a routed event (the world, an object).
namespace Ixtarex.Util
{
	public interface IRoutedEventNode
	{
	}
}
