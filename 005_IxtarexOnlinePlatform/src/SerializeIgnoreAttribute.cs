using System;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Marks a property that a room's saved state leaves out.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class SerializeIgnoreAttribute : System.Attribute
	{
	}
}
