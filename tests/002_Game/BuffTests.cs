/*
 * Applies buffs to a character through its BuffComponent. One test checks how stacked percentages
 * change the final stats until the buffs time out on a world update. The other checks the stacking
 * rules, immunity, forced adds and purging.
 */
using System.Threading;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class BuffTests
	{
		[Fact]
		public void ABuffChangesTheCharactersStatsUntilItRunsOut()
		{
			// The world is built against a local online server and disposed at the end of the
			// test.
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			GameObject go = world.Root.AddGameObject("Character");
			CharacterComponent character = go.AddComponent<CharacterComponent>();
			character.Stats[Stats.Type.MoveSpeed] = 4;
			BuffComponent buffs = go.AddComponent<BuffComponent>();
			world.Update();
			// The stack cap is 2 and the duration is 0.05 seconds, so the sleep below outlasts it.
			BuffData slow = new BuffData { Id = "Slow", Type = BuffType.Debuff, StackingType = StackingType.Stacking, MaximumNumberOfStacks = 2, DefaultDuration = 0.05f };
			slow.AffectedStats.Add(new StatValue { Type = Stats.Type.MoveSpeed, Percent = -0.25f });
			int expired = 0;
			buffs.OnBuffRemoved += (s, e) => { Assert.False(e.ForcedRemoval); expired++; };

			// All three adds report true, yet the stack count stays at the cap of 2.
			for (int i = 0; i < 3; i++)
				Assert.True(buffs.AddBuff(slow));
			Assert.Equal(2, buffs.Buffs[slow].Count);
			// The percentages add up: 4 × (1 − 0.25 − 0.25) = 2. The pre-combat level leaves the
			// buff out and stays at 4.
			Assert.Equal(2f, character.Stats.GetFinalStats().MoveSpeed, 3);
			Assert.Equal(4f, character.Stats.GetCalculatedStats(CalculatedStatLevel.PreCombat).MoveSpeed, 3);

			// 80 ms is longer than the 50 ms duration. The next Update removes the stacks, and by
			// then three non-forced removals have been counted.
			Thread.Sleep(80);
			world.Update();
			Assert.False(buffs.IsBuffActive(slow));
			Assert.Equal(3, expired);
			Assert.Equal(4f, character.Stats.GetFinalStats().MoveSpeed, 3);
		}
			[Fact]
		public void StackingRulesImmunitiesAndPurgeDecideWhichBuffsStay()
		{
			World world = new World();
			GameObject go = world.Root.AddGameObject("Character");
			BuffComponent buffs = go.AddComponent<BuffComponent>();
			BuffData shield = new BuffData { Id = "Shield", Type = BuffType.Buff, StackingType = StackingType.KeepCurrent };
			BuffData haste = new BuffData { Id = "Haste", Type = BuffType.Buff, StackingType = StackingType.AddTime };
			BuffData poison = new BuffData { Id = "Poison", Type = BuffType.Debuff, StackingType = StackingType.Stacking };

			Assert.True(buffs.AddBuff(shield, duration: Time.FromSeconds(5)));
			// KeepCurrent rejects a second add of the same buff, so the shield keeps its first 5
			// seconds.
			Assert.False(buffs.AddBuff(shield, duration: Time.FromSeconds(9)));
			Assert.True(buffs.AddBuff(haste, duration: Time.FromSeconds(2)));
			Assert.True(buffs.AddBuff(haste, duration: Time.FromSeconds(3)));
			// AddTime extends the existing entry: 2 + 3 = 5 seconds on a single entry.
			Assert.Equal(Time.FromSeconds(5), buffs.Buffs[haste][0].RemainingTime);

			buffs.AddImmunity(poison);
			Assert.False(buffs.AddBuff(poison));
			// Immunity blocks the normal add, but forced: true goes through it.
			Assert.True(buffs.AddBuff(poison, forced: true));
			// Shield and Haste count as buffs and Poison as the one debuff.
			Assert.Equal(2, buffs.NbBuffs());
			Assert.Equal(1, buffs.NbDebuffs());

			// This purge call removes every Buff-type entry and leaves the Poison debuff in place.
			Assert.True(buffs.Purge(null, -1));
			Assert.False(buffs.IsBuffTypeApplied(BuffType.Buff));
			Assert.True(buffs.IsBuffActive(poison));
		}
	}
}
