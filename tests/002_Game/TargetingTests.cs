/*
 * Checks the targeting shapes against characters on the ground plane. A circle counts targets
 * whose hit box reaches inside its radius. A cone follows the facing passed in, and a rectangle
 * lies along that facing. A ring excludes targets inside its inner radius.
 */
using System.Linq;
using Game;
using Game.TargetingShapes;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class TargetingTests
	{
		/// <summary>
		/// Builds a full-health character at (x, 0, z) with the given hit box radius, which
		/// defaults to 0.5.
		/// </summary>
		static CharacterComponent At(World world, float x, float z, float hitBox = 0.5f)
		{
			GameObject go = world.Root.AddGameObject("Character");
			go.AddComponent<TransformComponent>();
			go.AddComponent<HealthComponent>().Max = 10;
			go.GetComponent<HealthComponent>().RestoreToFullHealth();
			CharacterComponent character = go.AddComponent<CharacterComponent>();
			character.HitBoxRadius = hitBox;
			character.TeleportCharacter(new Vector3(x, 0, z), false);
			return character;
		}

		[Fact]
		public void ASkillAreaTouchesTargetsInRangeAndNotOutOfIt()
		{
			World world = new World();
			// Against radius 5 with 0.5 hit boxes, the targets at 4.4 and 5.4 count because 5.4 -
			// 0.5 = 4.9, while 6 - 0.5 = 5.5 is outside.
			CharacterComponent near = At(world, 0, 4.4f), edge = At(world, 0, 5.4f), far = At(world, 0, 6f);
			var circle = new CircleTargetingShape { Radius = 5 };

			var hit = circle.GetTargetsInsideShape(new ISelectable[] { near, edge, far }, Vector3.Front, Vector3.Zero).ToList();

			Assert.Equal(new ISelectable[] { near, edge }, hit);
		}

		[Fact]
		public void DirectionalShapesFollowTheFacing()
		{
			World world = new World();
			// The side target has no hit box, so only its centre at x 3, z 0.2 counts.
			CharacterComponent ahead = At(world, 0, 3), behind = At(world, 0, -3), side = At(world, 3, 0.2f, 0);
			ISelectable[] all = { ahead, behind, side };

			var cone = new ConeTargetingShape { Radius = 5, Angle = Angle.FromDegrees(90) };
			Assert.Equal(new ISelectable[] { ahead }, cone.GetTargetsInsideShape(all, Vector3.Front, Vector3.Zero).ToList());
			Assert.Equal(new ISelectable[] { behind }, cone.GetTargetsInsideShape(all, Vector3.Back, Vector3.Zero).ToList());

			var line = new RectangleTargetingShape { Size = new Vector2(1, 4) };
			// Laid along the facing to the right, the 1 by 4 rectangle reaches the side target,
			// which is 3 along it and 0.2 across, but not the targets 3 ahead or behind.
			Assert.Equal(new ISelectable[] { side }, line.GetTargetsInsideShape(all, Vector3.Right, Vector3.Zero).ToList());

			var ring = new RingTargetingShape { Radius = 5, InnerRadius = 3.2f };
			// The side target is about 3.01 from the origin, inside the inner radius of 3.2, so
			// the ring touches nothing.
			Assert.Empty(ring.GetTargetsInsideShape(new ISelectable[] { side }, Vector3.Front, Vector3.Zero));
		}
	}
}
