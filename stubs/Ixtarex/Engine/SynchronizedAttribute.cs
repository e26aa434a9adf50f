// Stand-in for the engine's network attribute: the property is kept in step between server and clients.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class SynchronizedAttribute : Attribute
	{
	}
}
