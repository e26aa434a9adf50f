namespace Ixtarex.Engine
{
	/// <summary>
	/// The same user connected a second time; the older connection is closed with it.
	/// </summary>
	public class MultipleConnectionException : ConnectionException
	{
		public MultipleConnectionException(string message) : base(message)
		{
		}
	}
}
