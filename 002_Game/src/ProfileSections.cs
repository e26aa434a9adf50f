using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Rules;
using Ixtarex.Utility.BinarySerializer;

namespace Game
{
	public class MatchersSection : ProfileSection
	{
		/// <summary>
		/// The selector is prefixed with the game's profile selector; each section starts as an
		/// empty JSON object.
		/// </summary>
		public MatchersSection(Profile profile) : base(profile, string.Format("{0}.matchers", GameApplication.Instance.GameProfileSelector))
		{
			ProfileString = "{}";
		}
	}

	public class ServerSection : ProfileSection
	{
		/// <summary>
		/// Static so other code can address the server section without an instance; it is computed
		/// when the class is first initialized, so GameApplication.Instance must already exist
		/// then.
		/// </summary>
		public static string StaticSelector = string.Format("{0}.server", GameApplication.Instance.GameProfileSelector);
		public ServerSection(Profile profile) : base(profile, StaticSelector)
		{
			ProfileString = "{}";
		}
	}

	public class CheatSection : ProfileSection
	{
		public CheatSection(Profile profile) : base(profile, string.Format("{0}.cheatProfile", GameApplication.Instance.GameProfileSelector))
		{
			ProfileString = "{}";
		}
	}
}
