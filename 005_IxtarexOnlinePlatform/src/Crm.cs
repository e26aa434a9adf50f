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

		/// <summary>
		/// The game's CRM configuration ("crm") from the configuration service.
		/// </summary>
		public async System.Threading.Tasks.Task<Ixtarex.Engine.StandardCrm> GetStandardConfiguration(bool useCache, System.Threading.CancellationToken ct)
		{
			using (var request = CrmApi.GetConfigRequest(Session, "crm"))
			{
				var response = await Session.JsonRequest(request, ct);
				return new Ixtarex.Engine.StandardCrm(response.Token as Newtonsoft.Json.Linq.JObject ?? new Newtonsoft.Json.Linq.JObject());
			}
		}
	}
}
