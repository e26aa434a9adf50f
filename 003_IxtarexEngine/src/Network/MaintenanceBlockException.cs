using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The server turned the client away because it is under maintenance.
	/// </summary>
	public class MaintenanceBlockException : Exception
	{
		public MaintenanceBlockException(string message) : base(message)
		{
		}
	}
}
