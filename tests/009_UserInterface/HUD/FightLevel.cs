using System;
using Game;
using Ixtarex.Engine;

namespace Tests.UserInterface.HUD
{
	/// <summary>
	/// A level's fight as its scene makes it: the player's side and the enemy's, a character in each,
	/// each side's "all dead" objective (or the level's own for the enemy's defeat), and the level's
	/// victory rule over them.
	/// </summary>
	static class FightLevel
	{
		static Type GameType(string name) => typeof(CharacterComponent).Assembly.GetType("Game." + name);

		static void Set(object component, string property, object value) => component.GetType().GetProperty(property).SetValue(component, value);

		public static (CharacterComponent hero, CharacterComponent goblin) Create(World world, Func<GameObject, FactionComponent, Component> enemyDefeat = null)
		{
			if (world.GetGlobalComponent<MultiplayerComponent>() == null)
				world.LevelComponents.AddComponent<MultiplayerComponent>();
			GameObject level = world.Root.AddGameObject("Fight");
			FactionComponent player = level.AddGameObject("Player").AddComponent<FactionComponent>();
			player.IsPlayerFaction = true;
			FactionComponent enemy = level.AddGameObject("Enemy").AddComponent<FactionComponent>();
			Component AllDead(FactionComponent faction)
			{
				Component objective = level.AddGameObject("AllDead").AddComponent(GameType("AllCharactersInFactionDeadObjectiveComponent"));
				Set(objective, "Faction", faction);
				return objective;
			}
			Component victoryRule = world.LevelComponents.AddComponent(GameType("FightManagerComponent"));
			Set(victoryRule, "PlayerFaction", player);
			Set(victoryRule, "PlayerFactionObjective", enemyDefeat?.Invoke(level, enemy) ?? AllDead(enemy));
			Set(victoryRule, "EnemyFaction", enemy);
			Set(victoryRule, "EnemyFactionObjective", AllDead(player));
			CharacterComponent Character(string name, FactionComponent faction)
			{
				CharacterComponent character = Tests.Game.GameWorld.Character(world, name);
				HealthComponent health = character.GameObject.AddComponent<HealthComponent>();
				health.Max = 10;
				health.RestoreToFullHealth();
				character.SetFaction(faction);
				return character;
			}
			var fighters = (Character("Hero", player), Character("Goblin", enemy));
			world.Update();
			return fighters;
		}

		/// <summary>
		/// A champion's prefab (the engine's prefabs are not in this build), made as the pool makes a champion.
		/// </summary>
		public static void ChampionPrefab(World world)
		{
			world.AnyObjectAdded += e =>
			{
				if (e.GameObject.Name != "champion")
					return;
				foreach (Type part in new[] { typeof(TransformComponent), typeof(BuffComponent), typeof(SkillManagerComponent), typeof(MorphemeComponent), typeof(CharacterAnimatorComponent),
					typeof(HealthComponent), typeof(StatsComponent), typeof(GearComponent), typeof(CharacterComponent), GameType("LeaderTraitComponent") })
					e.GameObject.AddComponent(part);
				HealthComponent health = e.GameObject.GetComponent<HealthComponent>();
				health.Max = health.Amount = 10;
			};
		}

		/// <summary>
		/// A guild war's fight: a spawner of the opponent's team a round (a life each), the first
		/// round's spawned at the start; the last round's running out of lives is the enemy's defeat.
		/// </summary>
		public static (CharacterComponent hero, CharacterComponent goblin, Component[] rounds) GuildWar(World world, int rounds)
		{
			ChampionPrefab(world);
			var spawners = new Component[rounds];
			var (hero, goblin) = Create(world, (level, enemy) =>
			{
				for (int i = 0; i < rounds; i++)
				{
					GameObject round = level.AddGameObject("Round" + i);
					PlayerPartySpawnerComponent party = round.AddComponent<PlayerPartySpawnerComponent>();
					(party.PartyFaction, party.SpawnOnStart, party.PlayerCameraTemplate, party.PlayerVisualTemplate) = (enemy, false, null, null);
					party.PlayerAIPaths.Clear();
					spawners[i] = round.AddComponent(GameType("GuildWarSpawnerComponent"));
					Set(spawners[i], "Faction", enemy);
					Set(spawners[i], "PlayerPartySpawner", party);
					Set(spawners[i], "RoundNumber", i);
					Set(spawners[i], "InitialRound", i == 0);
					Set(spawners[i], "NumberOfLives", 1);
				}
				Component outOfLives = level.AddGameObject("OutOfLives").AddComponent(GameType("GuildWarOutOfLivesObjectiveComponent"));
				Set(outOfLives, "GuildWarSpawner", spawners[rounds - 1]);
				return outOfLives;
			});
			return (hero, goblin, spawners);
		}

		public static void Kill(CharacterComponent character) => character.Health.ApplyDamage(new Damage(null, null, null, 100, Damage.Type.SkillAOEDamage, Vector3.Zero, Vector3.Zero, Vector3.Zero, ElementalRelation.Neutral, false));
	}
}
