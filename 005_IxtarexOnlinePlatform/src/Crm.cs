namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The CRM configuration of one account.
	/// </summary>
	public class Crm
	{
		public Crm(Session session, Credential credential)
		{
			Session = session;
			Credential = credential;
		}

		public Session Session { get; private set; }
		public Credential Credential { get; private set; }
	}
}
