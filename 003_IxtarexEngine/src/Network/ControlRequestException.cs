using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A control request that the peer refused, that timed out, or whose connection closed first.
	/// </summary>
	public class ControlRequestException : Exception, IControlRequestException
	{
		public ControlRequestException(string message) : base(message)
		{
		}
	}
}
