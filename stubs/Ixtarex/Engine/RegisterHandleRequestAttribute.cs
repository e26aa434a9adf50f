// Stand-in for the engine runtime's remoting: registers a method as the handler of the named request.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Method)]
	public class RegisterHandleRequestAttribute : Attribute
	{
		public RegisterHandleRequestAttribute(string request)
		{
			Request = request;
		}

		public string Request { get; private set; }
	}
}
