// Stand-in for the engine runtime's routed events: an event kind, declared once as a static field
// and raised through the world.
namespace Ixtarex.Engine
{
	public class RoutedEvent<T>
	{
		public RoutedEvent(RoutingStrategy strategy = RoutingStrategy.Direct)
		{
			Strategy = strategy;
		}

		public RoutingStrategy Strategy { get; private set; }
	}
}
