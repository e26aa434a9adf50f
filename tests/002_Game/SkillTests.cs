/*
 * Checks skill activation. A target's hit box extends the skill's range. A fired skill is blocked
 * until it is reset. A second skill asked for through the manager starts only after the applying
 * one finishes, while the first skill's delays run on time. A teleported character keeps its new
 * position across frames. Each test builds a world on its own local server with characters spaced
 * along the x axis.
 */
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class SkillTests
	{
		/// <summary>
		/// Places a character with a 0.5 hit box at the given x, with y and z at zero.
		/// </summary>
		static CharacterComponent Character(World world, float x)
		{
			CharacterComponent character = GameWorld.Character(world, "Character");
			character.HitBoxRadius = 0.5f;
			character.TeleportCharacter(new Vector3(x, 0, 0), false);
			return character;
		}

		[Fact]
		public void ASkillFiresInRangeThenWaitsForItsCooldown()
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			CharacterComponent caster = Character(world, 0);
			SkillComponent skill = caster.GameObject.AddGameObject("Skill").AddComponent<SkillComponent>();
			skill.Range = 3;
			skill.Cooldown = 5;
			// Range 3 plus a 0.5 hit box gives a reach of 3.5, so the target at 3.4 is inside and
			// the one at 4 is outside.
			CharacterComponent near = Character(world, 3.4f), far = Character(world, 4f);
			int fired = 0;
			skill.OnSkillActivationWithTarget += (s, e) => { fired++; Assert.Same(near.GameObject, e.Target); };

			Assert.Same(caster.GameObject, skill.SkillOwner);
			Assert.False(skill.IsInRange(skill.GetRange(), far));
			Assert.True(skill.IsInRange(skill.GetRange(), near));
			Assert.True(skill.TriggerSkill(near, false));
			Assert.Equal(SkillComponent.SkillState.SkillApplying, skill.SkillCurrentState);

			skill.FinishSkill();
			// After finishing, the cooldown of 5 blocks another trigger and the event count stays
			// at 1, until ResetSkill allows a second firing.
			Assert.False(skill.TriggerSkill(near, false));
			Assert.Equal(1, fired);

			skill.ResetSkill();
			Assert.True(skill.TriggerSkill(near, false));
			Assert.Equal(2, fired);
		}
			[Fact]
		public void ASkillWaitsForTheApplyingOneAndItsDelayedStepsRunOnTime()
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			CharacterComponent caster = Character(world, 0);
			HealthComponent health = caster.GameObject.AddComponent<HealthComponent>();
			health.Max = 10;
			health.RestoreToFullHealth();
			SkillManagerComponent skills = caster.SkillManager;
			SkillComponent first = caster.GameObject.AddGameObject("First").AddComponent<SkillComponent>();
			SkillComponent second = caster.GameObject.AddGameObject("Second").AddComponent<SkillComponent>();
			world.Update();
			// The first trigger succeeds with no target, and the manager then holds that skill as
			// the one applying.
			Assert.True(first.TriggerSkill(null, false));
			Assert.Same(first, skills.CurrentlyApplyingSkill);
			int ran = 0, interrupted = 0;
			// The 0.01 s delay falls due within the 30 ms sleep below, while the 10 s one is still
			// pending when the skill finishes and never runs in this test.
			first.AddDelay(Time.FromSeconds(0.01f), false, () => ran++);
			first.AddDelay(Time.FromSeconds(10f), true, () => interrupted++);

			bool? started = null;
			SkillManagerComponent.StartSkillCancellationToken token = null;
			// The second skill cannot start while the first applies, so the callback stays unset
			// until the first finishes and then reports true.
			Assert.False(skills.TryToStartSkill(second, ok => started = ok, false, ref token));
			System.Threading.Thread.Sleep(30);
			world.Update();
			Assert.Equal(1, ran);
			Assert.Null(started);

			first.FinishSkill();
			world.Update();
			Assert.True(started);
			Assert.Equal(0, interrupted);
		}

		// A character teleported stays where it went through the next frames (the animation's controller
		// carries it from frame to frame): a goblin sent 9 m away is out of a 3 m skill's reach.
		[Fact]
		public void ATeleportedCharacterStaysOutOfASkillsRange()
		{
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			CharacterComponent caster = Character(world, 0), goblin = Character(world, 2);
			SkillComponent skill = caster.GameObject.AddGameObject("Skill").AddComponent<SkillComponent>();
			skill.Range = 3;
			world.Update();
			Assert.True(skill.IsInRange(skill.GetRange(), goblin));

			// Two updates follow the teleport so the position is checked after later frames; at 9
			// units the goblin is past the 3.5 reach.
			goblin.TeleportCharacter(new Vector3(9, 0, 0), false);
			world.Update();
			world.Update();

			Assert.Equal(9, goblin.GameObject.WorldPosition.X, 3);
			Assert.False(skill.IsInRange(skill.GetRange(), goblin));
		}
	}
}
