// Stand-in for the engine runtime's routed events: how an event travels between nodes.
using System;

namespace Ixtarex.Engine
{
	[Flags]
	public enum RoutingStrategy
	{
		Direct = 0,
		Local = 1,
		Bidirectional = 2,
	}
}
