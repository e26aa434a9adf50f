using System.Linq;
using Game;
using Ixtarex.Engine;

namespace Tests.Game
{
	/// <summary>
	/// A world as the game's scene makes it: its client, pointed at the online server stand-in, with
	/// the game's matchmaking, and the design tables (the buffs that the characters' states read); and
	/// a character as the game makes it, animated, with its buffs and skills.
	/// </summary>
	static class GameWorld
	{
		public static World Create(OnlineServer.Server online, params string[] args)
		{
			// The application's world, which the game reads through GameApplication.Instance too (args: more of its command line).
			World world = new GameApplication(new[] { "-environmentSwitcherUrl", online.EnvironmentSwitcherUrl, "-clientId", "test-client" }.Concat(args).ToArray()).World;
			// A device's world is a client's (as the engine's start makes it), whose scene gives the client its gameplay server's link.
			world.IsServer = false;
			var client = world.GetGlobalComponent<GameClientComponent>();
			client.GameplayServerId = "gameplay";
			client.ConnectLink(new ClientLink { Id = "gameplay", Owner = client });
			new Database("Design/Combat_Data.xlsx").AddTable("Buffs", new[] { "Id", "Category" },
				new[] { "Stun", "FreezeStun", "Sleep", "Fear", "Provoke", "Root" }.Select(id => new object[] { id, id }).ToArray());
			world.Global.AddComponent<GameMatchmakingComponent>();
			return world;
		}

		public static CharacterComponent Character(World world, string name)
		{
			GameObject go = world.Root.AddGameObject(name);
			go.AddComponent<TransformComponent>();
			go.AddComponent<BuffComponent>();
			go.AddComponent<SkillManagerComponent>();
			go.AddComponent<MorphemeComponent>();
			go.AddComponent<CharacterAnimatorComponent>();
			return go.AddComponent<CharacterComponent>();
		}
	}
}
