/*
 * Checks that the camera keeps the placement object's local position as an offset from its follow
 * target, both on an explicit update and on later world updates.
 */
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class TopDownCameraTests
	{
		[Fact]
		public void TheCameraFollowsItsTargetFromThePlacementItWasGiven()
		{
			var world = new World();
			GameObject hero = world.Root.AddGameObject("Hero");
			hero.WorldPosition = new Vector3(10, 0, 5);
			GameObject placement = world.Root.AddGameObject("Default camera");
			placement.LocalPosition = new Vector3(0, 12, -8);
			TopDownCameraComponent camera = world.Root.AddGameObject("Camera").AddComponent<TopDownCameraComponent>();
			camera.FollowTarget = hero;

			// A zero-length transition applies at once: the hero at (10, 0, 5) plus the offset (0,
			// 12, -8) gives (10, 12, -3), and after the hero moves to the origin the camera sits
			// at the offset itself.
			camera.TransitionToTarget(placement, 0f);
			camera.UpdateCameraPosition(false);
			Assert.Equal(new Vector3(10, 12, -3), camera.GameObject.WorldPosition);

			hero.WorldPosition = new Vector3(0, 0, 0);
			world.Update();
			Assert.Equal(new Vector3(0, 12, -8), camera.GameObject.WorldPosition);
		}
	}
}
