/*
 * Stores a GuildwarDefense as a JSON string in a profile section whose key is the game profile
 * selector plus "GuildwarDefense". The default "{}" parses to a defense with empty lists.
 */
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;

namespace Game
{
	public class GuildwarDefenseSection : ProfileSection
	{
		public const string ProfileKey = "GuildwarDefense";

		public GuildwarDefenseSection(Profile profile) : base(profile, string.Format("{0}.{1}", GameApplication.Instance.GameProfileSelector, ProfileKey))
		{
			ProfileString = "{}";
		}

		public void SetProfileString(string profileString)
		{
			ProfileString = profileString;
		}

		public GuildwarDefense GetGuildwarDefense()
		{
			// Each call parses the string again and returns a new object, so edits to the result
			// do not change ProfileString.
			return JsonConvert.DeserializeObject<GuildwarDefense>(ProfileString);
		}

	}
}
