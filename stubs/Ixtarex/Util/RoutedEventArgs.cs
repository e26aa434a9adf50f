// Stand-in for the engine runtime's routed events: the base of an event's arguments.
using System;

namespace Ixtarex.Util
{
	public class RoutedEventArgs : EventArgs
	{
	}
}
