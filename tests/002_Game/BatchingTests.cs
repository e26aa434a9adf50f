using System.Linq;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class BatchingTests
	{
		[Fact]
		public void ObjectsThatCollideOrMorphStayOutOfTheBatchesAndTheRestLoseSkinning()
		{
			var world = new World();
			world.Root.AddComponent<GameBatchingComponent>();
			GameObject rock = world.Root.AddGameObject("Rock");
			MeshComponent rockMesh = rock.AddComponent<MeshComponent>();
			GameObject wall = world.Root.AddGameObject("Wall");
			wall.AddComponent<MeshColliderComponent>();
			GameObject flag = world.Root.AddGameObject("Flag");
			flag.AddComponent<EmbeddedAnimatorComponent>().TrackTypes.Add(glitch.collada.SChannel.Type.Morph);

			var kept = StaticBatchingComponent.stripFunction(new[] { rock, wall, flag }).ToList();

			Assert.Equal(new[] { rock }, kept);
			Assert.False(rockMesh.SkinningEnabled);
		}
	}
}
