namespace Ixtarex.OnlinePlatform.Api
{
	/// <summary>
	/// A session's messages over one transport.
	/// </summary>
	public class Messaging
	{
		public Messaging(Session session, string transport)
		{
			Session = session;
			Transport = transport;
		}

		public Session Session { get; private set; }
		public string Transport { get; private set; }
	}
}
