// Stand-in for the engine runtime's remoting: marks a method that runs on the given side.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MethodAttribute : Attribute
	{
		public MethodAttribute(RpcTarget target)
		{
			Target = target;
		}

		public RpcTarget Target { get; private set; }
	}
}
