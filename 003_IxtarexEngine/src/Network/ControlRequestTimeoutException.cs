namespace Ixtarex.Engine
{
	/// <summary>
	/// A control request that the peer did not answer in time.
	/// </summary>
	public class ControlRequestTimeoutException : ControlRequestException
	{
		public ControlRequestTimeoutException(string message) : base(message)
		{
		}
	}
}
