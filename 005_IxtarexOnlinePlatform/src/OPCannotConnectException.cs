using System;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The online platform's servers could not be reached.
	/// </summary>
	public class OPCannotConnectException : Exception
	{
		public OPCannotConnectException(string message) : base(message)
		{
		}
	}
}
