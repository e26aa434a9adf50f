/*
 * Tests the strip function that StaticBatchingComponent uses in a world whose root has a
 * GameBatchingComponent: which objects it keeps for static batching, and that each kept mesh ends
 * with skinning turned off.
 */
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

			// Only the rock, with its plain mesh, is expected back: the wall's mesh collider and
			// the flag's morph track each keep their object out.
			var kept = StaticBatchingComponent.stripFunction(new[] { rock, wall, flag }).ToList();

			Assert.Equal(new[] { rock }, kept);
			Assert.False(rockMesh.SkinningEnabled);
		}

		[Fact]
		public void AnObjectWhoseCheckFailsStaysOutOfTheBatchesAndTheRestAreStillChecked()
		{
			var world = new World();
			world.Root.AddComponent<GameBatchingComponent>();
			// A cinematic track on a material component whose material is not set: reading it fails for a mesh with a material.
			MaterialComponent unset = world.Root.AddGameObject("Glow").AddComponent<MaterialComponent>();
			unset.Material = null;
			world.Root.AddGameObject("Cinematic").AddComponent<CinematicComponent>().Cinematic.AllTracks.Add(new Cinematic.Track { Property = new Cinematic.TrackProperty { Instance = unset } });
			GameObject lamp = world.Root.AddGameObject("Lamp");
			lamp.AddComponent<MeshComponent>().Materials.Add(new Material());
			GameObject rock = world.Root.AddGameObject("Rock");
			MeshComponent rockMesh = rock.AddComponent<MeshComponent>();

			// Lamp comes before rock here, so getting rock back shows that a failed check on one
			// object does not stop the objects after it from being checked.
			var kept = StaticBatchingComponent.stripFunction(new[] { lamp, rock });

			Assert.Equal(new[] { rock }, kept);
			Assert.False(rockMesh.SkinningEnabled);
		}
	}
}
