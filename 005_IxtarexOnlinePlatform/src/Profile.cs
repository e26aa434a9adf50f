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

		/// <summary>
		/// A game section of the profile, not loaded yet (ProfileSection.LoadSections loads several).
		/// </summary>
		public T GetProfileSection<T>(string name) where T : ProfileSection
		{
			return (T)System.Activator.CreateInstance(typeof(T), this);
		}

		/// <summary>
		/// Loads a game section of the profile; the section's type knows its selector.
		/// </summary>
		public async Task<T> GetProfileSection<T>(string name, CancellationToken ct) where T : ProfileSection
		{
			var section = (T)System.Activator.CreateInstance(typeof(T), this);
			await section.Load(ct);
			return section;
		}
	}
}
