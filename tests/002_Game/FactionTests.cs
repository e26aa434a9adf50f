/*
 * Sets up player, ally and enemy factions whose characters die or turn invisible. Checks that the
 * all-dead event fires once, and that alliances decide visibility.
 */
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class FactionTests
	{
		/// <summary>
		/// Gives the character 10 full health and puts it in the faction.
		/// </summary>
		static CharacterComponent Member(World world, FactionComponent faction)
		{
			GameObject go = world.Root.AddGameObject("Character");
			HealthComponent health = go.AddComponent<HealthComponent>();
			health.Max = 10;
			health.RestoreToFullHealth();
			CharacterComponent character = go.AddComponent<CharacterComponent>();
			character.SetFaction(faction);
			return character;
		}

		[Fact]
		public void TheLastDeathOfAFactionIsReportedOnceAndVisionFollowsAlliances()
		{
			World world = new World();
			FactionComponent player = world.Root.AddGameObject("Player").AddComponent<FactionComponent>();
			FactionComponent ally = world.Root.AddGameObject("Ally").AddComponent<FactionComponent>();
			FactionComponent enemy = world.Root.AddGameObject("Enemy").AddComponent<FactionComponent>();
			player.IsPlayerFaction = true;
			ally.Allies.Add(player);
			player.Allies.Add(ally);
			CharacterComponent a = Member(world, enemy), b = Member(world, enemy), friend = Member(world, ally);
			int allDead = 0;
			enemy.AllCharactersDead += (s, e) => allDead++;

			// After the first death one enemy is still alive, so no event fires.
			a.Health.Kill(true);
			Assert.Equal(0, allDead);
			Assert.Single(enemy.AliveCharactersInTheFaction);
			// The second death empties the faction and fires the event once.
			b.Health.Kill(true);
			Assert.Equal(1, allDead);

			// The ally links to the player faction through its Allies list; the enemy has no such
			// link.
			Assert.True(ally.IsAllyWithPlayer());
			Assert.False(enemy.IsAllyWithPlayer());
			// The player faction, which is allied to the friend's faction, still sees the
			// invisible friend, but the enemy does not.
			friend.IsInvisible = true;
			Assert.True(player.CanSee(friend, false));
			Assert.False(enemy.CanSee(friend, false));
		}
	}
}
