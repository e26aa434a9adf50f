// Stand-in for the engine's editor attributes: marks a property that holds a folder.
using System;

namespace Ixtarex.Util
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class FolderAttribute : Attribute
	{
	}
}
