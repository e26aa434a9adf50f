// Stand-in for the engine runtime's remoting: names the remote request that a method answers.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Method)]
	public class RemoteRequestHandlerAttribute : Attribute
	{
		public RemoteRequestHandlerAttribute(string request)
		{
			Request = request;
		}

		public string Request { get; private set; }
	}
}
