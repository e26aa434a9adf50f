using System;
using Game;
using Ixtarex.Engine;

namespace Tests.UserInterface.HUD
{
	/// <summary>
	/// A level's fight as its scene makes it: the player's side and the enemy's, a character in each,
	/// each side's "all dead" objective, and the level's victory rule over them.
	/// </summary>
	static class FightLevel
	{
		static Type GameType(string name) => typeof(CharacterComponent).Assembly.GetType("Game." + name);

		static void Set(object component, string property, object value) => component.GetType().GetProperty(property).SetValue(component, value);

		public static (CharacterComponent hero, CharacterComponent goblin) Create(World world)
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
			Set(victoryRule, "PlayerFactionObjective", AllDead(enemy));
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

		public static void Kill(CharacterComponent character) => character.Health.ApplyDamage(new Damage(null, null, null, 100, Damage.Type.SkillAOEDamage, Vector3.Zero, Vector3.Zero, Vector3.Zero, ElementalRelation.Neutral, false));
	}
}
