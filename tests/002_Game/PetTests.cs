/*
 * Checks that a pet stays put while its owner is 2 units away and moves onto the owner once the
 * owner is 10 units away. The pet component is added by its type name and driven through
 * reflection. Its speed is set so high that one update reaches its goal.
 */
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class PetTests
	{
		[Fact]
		public void APetRunsToItsOwnerOnceFarAndIdlesBesideIt()
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			GameObject ownerObject = world.Root.AddGameObject("Owner");
			ownerObject.AddComponent<TransformComponent>();
			ownerObject.AddComponent<HealthComponent>();
			ownerObject.AddComponent<BuffComponent>();
			CharacterComponent owner = ownerObject.AddComponent<CharacterComponent>();
			GameObject petObject = world.Root.AddGameObject("Pet");
			petObject.AddComponent<MorphemeComponent>();
			petObject.AddComponent<MOBAMinionAnimatorComponent>();
			// The pet is made by its type, as a scene would.
			Component pet = petObject.AddComponent(typeof(CharacterComponent).Assembly.GetType("Game.PetComponent"));
			// With this speed a single update covers any distance here, so the asserted position
			// is where the pet was heading.
			pet.GetType().GetProperty("Speed").SetValue(pet, 1e7f);
			world.Update();
			pet.GetType().GetMethod("SetOwner").Invoke(pet, new object[] { owner });
			ownerObject.WorldPosition = new Vector3(2, 0, 0);
			// The short sleeps give each update some elapsed time to move by.
			System.Threading.Thread.Sleep(2);
			world.Update();
			Assert.Equal(Vector3.Zero, petObject.WorldPosition);

			ownerObject.WorldPosition = new Vector3(10, 0, 0);
			System.Threading.Thread.Sleep(2);
			world.Update();
			Assert.Equal(new Vector3(10, 0, 0), petObject.WorldPosition);
		}
	}
}
