using Ixtarex.Engine;

namespace Game
{
	public partial class GameCrmComponent
	{
		// How many times a hero may die in a guild war before it counts as dead for the war (the
		// HUD and the guild war result mark it dead from that count on); 1 when the CRM sets none.
		public static int GuildwarHeroMaxDead(UserComponentBase profile) => Get(profile, nameof(GuildwarHeroMaxDead), 1);
	}
}
