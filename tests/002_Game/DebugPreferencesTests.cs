/*
 * Writes a few debug preferences to a JObject and loads them into a second component, checking
 * that the values match.
 */
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class DebugPreferencesTests
	{
		[Fact]
		public void DebugPreferencesGoToJsonAndBack()
		{
			var world = new World();
			var prefs = world.Root.AddGameObject("Settings").AddComponent<GameDebugAppPreferenceComponent>();
			prefs.Silo = "mdc";
			prefs.SkipTutorial = true;
			prefs.ServerTransactionDelay = 2.5f;
			var json = prefs.DumpToJObject();
			Assert.Equal("mdc", (string)json["Silo"]);

			var other = world.Root.AddGameObject("Other").AddComponent<GameDebugAppPreferenceComponent>();
			// The second component takes every field from the JSON of the first.
			other.SyncFromJToken(json);
			Assert.Equal("mdc", other.Silo);
			Assert.True(other.SkipTutorial);
			Assert.Equal(2.5f, other.ServerTransactionDelay);
		}
	}
}
