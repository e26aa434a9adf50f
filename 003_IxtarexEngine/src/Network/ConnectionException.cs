using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A link or a connection could not be set up or has broken.
	/// </summary>
	public class ConnectionException : Exception
	{
		public ConnectionException(string message, Exception innerException = null) : base(message, innerException)
		{
		}
	}
}
