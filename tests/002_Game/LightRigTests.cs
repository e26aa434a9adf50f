/*
 * Checks that the light manager's active rig decides which rig objects stay enabled after a world
 * update. It also checks that a light created under a rig's object joins the manager and marks
 * that rig dirty once it is assigned to it.
 */
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class LightRigTests
	{
		[Fact]
		public void OnlyTheActiveRigsObjectsAreEnabledAndALightJoiningMarksItsRigDirty()
		{
			var world = new World();
			GameObject day = world.Root.AddGameObject("Day");
			GameObject night = world.Root.AddGameObject("Night");
			day.AddComponent<LightRigGameComponent>();
			LightRigGameComponent nightRig = night.AddComponent<LightRigGameComponent>();
			// Only the day rig is active, so after the update its object stays enabled while the
			// night rig's object is disabled.
			world.GetGlobalComponent<LightManagerGameComponent>().ActiveLightRig = day;

			LightRigObjectComponent dayProp = world.Root.AddGameObject("Sun props").AddComponent<LightRigObjectComponent>();
			dayProp.ParentLightRig = day;
			LightRigObjectComponent nightProp = world.Root.AddGameObject("Moon props").AddComponent<LightRigObjectComponent>();
			nightProp.ParentLightRig = night;
			world.Update();
			Assert.True(dayProp.GameObject.Enabled);
			Assert.False(nightProp.GameObject.Enabled);

			// The moon is created under the night rig's object, so it already counts as part of a
			// rig and sits in the manager's light list before its ParentLightRig is set.
			DirectionalLightGameComponent moon = night.AddGameObject("Moon").AddComponent<DirectionalLightGameComponent>();
			Assert.True(moon.IsPartOfaLightRig());
			Assert.Contains(moon, world.GetGlobalComponent<LightManagerGameComponent>().Lights);
			moon.ParentLightRig = night;
			Assert.True(nightRig.Dirty);
		}
	}
}
