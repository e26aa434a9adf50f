// Stand-in for the engine runtime's user preferences (the player's settings on this device).
namespace Ixtarex.Engine
{
	public class UserPreferencesComponent : Component
	{
		public float MusicVolume { get; set; } = 1;
	}
}
