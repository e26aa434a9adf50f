// Stand-in for the engine runtime's remoting: the delivery a remote method's call asks for.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Method)]
	public class RpcConfigAttribute : Attribute
	{
		public RpcConfigAttribute(QosType qos)
		{
			Qos = qos;
		}

		public QosType Qos { get; private set; }
	}
}
