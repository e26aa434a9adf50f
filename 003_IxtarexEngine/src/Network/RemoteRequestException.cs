using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A request to the remote side (server or client) failed there.
	/// </summary>
	public class RemoteRequestException : Exception
	{
		public RemoteRequestException(string message, Exception innerException = null) : base(message, innerException)
		{
		}
	}
}
