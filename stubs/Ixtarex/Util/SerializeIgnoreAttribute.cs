// Stand-in for the engine's serializer: marks a member that saving leaves out.
using System;

namespace Ixtarex.Util
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class SerializeIgnoreAttribute : Attribute
	{
	}
}
