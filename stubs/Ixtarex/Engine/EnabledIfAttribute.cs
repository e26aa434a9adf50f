// Stand-in for the engine's editor attribute: a property is editable only while the named member is true.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = true)]
	public class EnabledIfAttribute : Attribute
	{
		public EnabledIfAttribute(string memberName)
		{
			MemberName = memberName;
		}

		public string MemberName { get; private set; }
	}
}
