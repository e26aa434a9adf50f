/*
 * Checks that preference changes stay pending until they are saved. Revert restores the last saved
 * values, here the defaults of volume 1 and power saving off. An unknown preference name is
 * accepted without an error.
 */
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class PreferencesTests
	{
		[Fact]
		public void APreferenceChangeLastsOnlyOnceSaved()
		{
			World world = new World();
			GamePreferencesComponent prefs = world.GetGlobalComponent<GamePreferencesComponent>();

			prefs.SetUserPreference("MusicVolume", 0.25);
			prefs.SetUserPreference("PowerSavingMode", true);
			prefs.SetUserPreference("NoSuchPreference", 3);
			prefs.RevertUserPreferences();
			Assert.Equal(1f, prefs.MusicVolume);
			Assert.False(prefs.PowerSavingMode);

			prefs.SetUserPreference("MusicVolume", 0.25);
			prefs.SaveUserPreferences();
			// A direct property change made after saving is also undone by revert, which goes back
			// to the saved 0.25.
			prefs.MusicVolume = 0.75f;
			prefs.RevertUserPreferences();
			Assert.Equal(0.25f, prefs.MusicVolume);
		}
	}
}
