using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// An account's stored profile, read and written by sections.
	/// </summary>
	public class Profile
	{
		public Profile(Session session, Credential credential)
		{
			Session = session;
			Credential = credential;
		}

		public Session Session { get; private set; }
		public Credential Credential { get; private set; }

		public async Task<StandardProfile> GetStandardProfile(CancellationToken ct)
		{
			var profile = new StandardProfile(this);
			await profile.Load(ct);
			return profile;
		}
	}
}
