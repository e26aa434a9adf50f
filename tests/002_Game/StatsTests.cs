using Game;
using Xunit;

namespace Tests.Game
{
	public class StatsTests
	{
		// Gear and buffs add stat blocks together; the UI shows the difference between two blocks.
		[Fact]
		public void StatsAddCopyAndDeltaWorkSlotBySlot()
		{
			Stats hero = new Stats();
			hero[Stats.Type.Attack] = 10f;
			Stats geared = hero.Copy();
			geared[Stats.Type.Attack] = 25f;

			Assert.Equal(10f, hero[Stats.Type.Attack]);
			Assert.Equal(15f, Stats.Delta(hero, geared)[Stats.Type.Attack]);
			hero.Add(geared);
			Assert.Equal(35f, hero[Stats.Type.Attack]);
			Assert.Equal(0f, hero[Stats.Type.Defense]);
		}
	}
}
