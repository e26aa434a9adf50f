using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class SkillTests
	{
		static CharacterComponent Character(World world, float x)
		{
			GameObject go = world.Root.AddGameObject("Character");
			go.AddComponent<TransformComponent>();
			CharacterComponent character = go.AddComponent<CharacterComponent>();
			character.HitBoxRadius = 0.5f;
			character.TeleportCharacter(new Vector3(x, 0, 0), false);
			return character;
		}

		[Fact]
		public void ASkillFiresInRangeThenWaitsForItsCooldown()
		{
			World world = new World();
			CharacterComponent caster = Character(world, 0);
			SkillComponent skill = caster.GameObject.AddGameObject("Skill").AddComponent<SkillComponent>();
			skill.Range = 3;
			skill.Cooldown = 5;
			CharacterComponent near = Character(world, 3.4f), far = Character(world, 4f);
			int fired = 0;
			skill.OnSkillActivationWithTarget += (s, e) => { fired++; Assert.Same(near.GameObject, e.Target); };

			Assert.Same(caster.GameObject, skill.SkillOwner);
			Assert.False(skill.IsInRange(skill.GetRange(), far));
			Assert.True(skill.IsInRange(skill.GetRange(), near));
			Assert.True(skill.TriggerSkill(near, false));
			Assert.Equal(SkillComponent.SkillState.SkillApplying, skill.SkillCurrentState);

			skill.FinishSkill();
			Assert.False(skill.TriggerSkill(near, false));
			Assert.Equal(1, fired);

			skill.ResetSkill();
			Assert.True(skill.TriggerSkill(near, false));
			Assert.Equal(2, fired);
		}
	}
}
