using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The level the player goes to once the profile is loaded (none: the boot's empty level).
		/// </summary>
		[SyncReliable(false, -1), TemplateIgnore(false)]
		public string LevelToLoad { get; set; }

		/// <summary>
		/// The profile's level to load, when it names one.
		/// </summary>
		public bool CheckLevelToLoad(out SynchronizationComponent.LevelInfo level)
		{
			level = new SynchronizationComponent.LevelInfo(LevelToLoad);
			return !string.IsNullOrEmpty(LevelToLoad);
		}

		public bool IsAgeGatingDone()
		{
			return MyUserDetails?.IsAgeGatingDone ?? false;
		}
	}
}
