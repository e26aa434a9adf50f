using System.Collections.Generic;

namespace Game
{
	// The global components the profile keeps once it is made, and the fields behind its pieces'
	// properties.
	public partial class PlayerProfileComponent
	{
		AchievementComponent achievementComponent;
		InboxComponent inboxComponent;
		FightManagerComponent fightManager;
		AchievementProfile achievementSection = new AchievementProfile();
		List<GearInstance> gear = new List<GearInstance>();
		// The name the player asked for, which ApplyPlayername gives the profile.
		string wantedPlayername;

		// Purchases wait until the server's purchase service is set up.
		public bool BlockIap { get; set; } = true;
	}
}
