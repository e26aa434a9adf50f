// Stand-in for the engine runtime's routed events: a handler of a routed event.
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public delegate void RoutedEventHandler<in T>(IRoutedEventNode sender, T e);
}
