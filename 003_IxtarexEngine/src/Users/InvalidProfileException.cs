using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A player's profile that cannot be loaded or imported.
	/// </summary>
	public class InvalidProfileException : Exception
	{
		public InvalidProfileException(string message) : base(message)
		{
		}
	}
}
