using Ixtarex.Engine;

namespace Game
{
	public partial class TutorialComponent
	{
		/// <summary>
		/// The level the profile goes to: the one it names, else the default level.
		/// </summary>
		public LevelArguments LevelToLoad(PlayerProfileComponent profile)
		{
			return LevelArguments.FromFile(string.IsNullOrEmpty(profile?.LevelToLoad) ? GetDefaultLevel() : profile.LevelToLoad);
		}
	}
}
