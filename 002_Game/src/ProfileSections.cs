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

	// The public card of the player that others read (name, level, last login, ...).
	public class SnapshotSection : ProfileSection
	{
		public SnapshotSection(Profile profile) : base(profile, string.Format("{0}.snapshot", GameApplication.Instance.GameProfileSelector))
		{
			ProfileString = "{}";
		}
	}

	// The player's arena defense as others fight it; the server alone writes the score.
	public class ArenaDefenseSection : ProfileSection
	{
		public ArenaDefenseSection(Profile profile) : base(profile, string.Format("{0}.ArenaDefense", GameApplication.Instance.GameProfileSelector))
		{
			includeFields = new System.Collections.Generic.List<Field> { new Field("ArenaScore", true), new Field("IsArenaUnlock", false), new Field("ArenaDefenseStory", false) };
			ProfileString = "{}";
		}
	}

	// The loadouts that defend the player in the arena and in the guild war.
	public class ArenaDefenseLoadoutSection : ProfileSection
	{
		public ArenaDefenseLoadoutSection(Profile profile) : base(profile, string.Format("{0}.ArenaDefenseLoadout", GameApplication.Instance.GameProfileSelector))
		{
			ProfileString = "{}";
		}
	}

	public class GuildwarDefenseLoadoutSection : ProfileSection
	{
		public GuildwarDefenseLoadoutSection(Profile profile) : base(profile, string.Format("{0}.GuildwarDefenseLoadout", GameApplication.Instance.GameProfileSelector))
		{
			ProfileString = "{}";
		}
	}
}
