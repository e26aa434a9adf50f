/*
 * Fight tests in a game world: a foe's death is reported to the world and to its hunter, a
 * character picks the nearest lane of its own faction, a destructible breaks, and tactical mode
 * applies to the player's AI controllers only. The helpers create characters with 10 health at a
 * given x and kill them with one large hit.
 */
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class FightTests
	{
		/// <summary>
		/// Creates a character with full health of 10, places it at (x, 0, 0) and puts it in the
		/// given faction, which may be null.
		/// </summary>
		static CharacterComponent Character(World world, string name, float x, FactionComponent faction)
		{
			CharacterComponent character = GameWorld.Character(world, name);
			HealthComponent health = character.GameObject.AddComponent<HealthComponent>();
			health.Max = 10;
			health.RestoreToFullHealth();
			character.TeleportCharacter(new Vector3(x, 0, 0), false);
			character.SetFaction(faction);
			return character;
		}

		/// <summary>
		/// 100 AOE damage against a maximum of 10 health always kills, and the hit is credited to
		/// the by object.
		/// </summary>
		static void Kill(CharacterComponent character, GameObject by) => character.Health.ApplyDamage(new Damage(by, null, null, 100, Damage.Type.SkillAOEDamage, Vector3.Zero, Vector3.Zero, Vector3.Zero, ElementalRelation.Neutral, false));

		[Fact]
		public void AFoesDeathIsToldToItsHunterAndToTheWorld()
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			FactionComponent blue = world.Root.AddGameObject("Blue").AddComponent<FactionComponent>();
			// The prey gets no faction.
			CharacterComponent hunter = Character(world, "Hunter", 0, blue), prey = Character(world, "Prey", 5, null);
			FoeComponent foes = hunter.GameObject.AddComponent<FoeComponent>();
			// The update runs before the handlers are attached.
			world.Update();
			CharacterDeathEventArgs death = null;
			FoeDeathEventArgs foeDeath = null;
			world.AddHandler<CharacterDeathEventArgs>(CharacterComponent.CharacterDeathEvent, (s, e) => death = e);
			foes.FoeDeathEvent += (s, e) => foeDeath = e;

			foes.AddFoe(prey.GameObject);
			Assert.True(foes.IsFoe(prey.GameObject));
			Kill(prey, hunter.GameObject);

			Assert.Same(prey, death.Character);
			Assert.Same(prey.GameObject, foeDeath.Foe);
			// The dead foe is removed from the hunter's list.
			Assert.False(foes.HasFoe);
		}

		[Fact]
		public void ACharacterJoinsTheNearestLaneOfItsFaction()
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			FactionComponent blue = world.Root.AddGameObject("Blue").AddComponent<FactionComponent>();
			FactionComponent red = world.Root.AddGameObject("Red").AddComponent<FactionComponent>();
			LaneComponent Lane(string name, float z, FactionComponent faction)
			{
				LaneComponent lane = world.Root.AddGameObject(name).AddComponent<LaneComponent>();
				lane.WayPoints.Add(new Vector3(0, 0, z));
				lane.WayPoints.Add(new Vector3(20, 0, z));
				lane.Factions.Add(faction);
				return lane;
			}
			// Every lane runs along x from 0 to 20 at a fixed z. Two lanes belong to blue and one
			// to red.
			LaneComponent top = Lane("Top", 10, blue), bottom = Lane("Bottom", -10, blue), redBottom = Lane("RedBottom", -8, red);
			CharacterComponent minion = Character(world, "Minion", 5, blue);
			// This moves the minion away from the helper's (5, 0, 0) to z = −7. Top is 17 away,
			// Bottom 3 and RedBottom 1, but RedBottom is red, so Bottom wins.
			minion.TeleportCharacter(new Vector3(5, 0, -7), false);

			minion.FindBestLane();
			Assert.Same(bottom, minion.Lane);
			// The closest point keeps the minion's x and takes the lane's z: (5, 0, −10).
			Assert.Equal(new Vector3(5, 0, -10), minion.ClosestPointOnLaneSegment);
		}

		[Fact]
		public void ADestructibleBreaksWhenItsHealthRunsOutAndItsPiecesGo()
		{
			World world = new World();
			GameObject crate = world.Root.AddGameObject("Crate");
			HealthComponent health = crate.AddComponent<HealthComponent>();
			health.Max = 1;
			health.RestoreToFullHealth();
			DestructibleComponent destructible = crate.AddComponent<DestructibleComponent>();
			// A zero delay and a 0.01-second shrink make the pieces go quickly.
			destructible.ShrinkDelay = 0;
			destructible.ShrinkDuration = 0.01f;
			world.Update();
			Assert.True(destructible.CanBeSelected);

			// 5 damage against a maximum health of 1 destroys the crate, and it can no longer be
			// selected.
			health.ApplyDamage(new Damage(null, null, null, 5, Damage.Type.SkillAOEDamage, Vector3.Zero, Vector3.Zero, Vector3.Zero, ElementalRelation.Neutral, false));
			Assert.True(destructible.Destroyed);
			Assert.False(destructible.CanBeSelected);
		}
			[Fact]
		public void TheTacticalModePutsOnlyThePlayersCharactersUnderCommand()
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			FactionComponent player = world.Root.AddGameObject("Player").AddComponent<FactionComponent>();
			player.IsPlayerFaction = true;
			FactionComponent enemy = world.Root.AddGameObject("Enemy").AddComponent<FactionComponent>();
			AIControllerComponent hero = Character(world, "Hero", 0, player).GameObject.AddComponent<AIControllerComponent>();
			AIControllerComponent foe = Character(world, "Foe", 5, enemy).GameObject.AddComponent<AIControllerComponent>();
			TacticalModeComponent tactical = world.Root.AddGameObject("Tactical").AddComponent<TacticalModeComponent>();
			int disabled = 0;
			tactical.TacticalModeDisabledEvent += (s, e) => disabled++;

			// The player faction has an AI-controlled character, and the mode reports itself
			// available.
			Assert.True(tactical.IsAvailable());
			tactical.EnterTacticalMode();
			Assert.True(hero.IsTacticalModeEnabledOnThisCharacter);
			// Only the character of the player faction comes under command; the enemy's controller
			// stays untouched.
			Assert.False(foe.IsTacticalModeEnabledOnThisCharacter);

			tactical.ExitTacticalMode();
			// The second exit does nothing more, so the disabled event counts 1.
			tactical.ExitTacticalMode();
			Assert.False(hero.IsTacticalModeEnabledOnThisCharacter);
			Assert.Equal(1, disabled);
		}
	}
}
