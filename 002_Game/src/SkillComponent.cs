using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A skill of a character: it is triggered when it is ready, applies, then cools down for
	/// Cooldown seconds before it can be triggered again. Its owner is the character's object.
	/// </summary>
	[Component("Game Specific/Skill")]
	public partial class SkillComponent : Component
	{
		public enum SkillHudPositionId
		{
			Undefined,
			Auto,
			AUTO_ATTACK = Auto,
			AutoAttackSkill = Auto,
			Attack = Auto,
			Skill1,
			FirstSkill = Skill1,
			Ability01 = Skill1,
			left_cd1 = Skill1,
			Skill2,
			SecondSkill = Skill2,
			Ability02 = Skill2,
			left_cd2 = Skill2,
			Skill3,
			ThirdSkill = Skill3,
			Ability03 = Skill3,
			right_cd1 = Skill3,
			POS_3 = Skill3,
			Skill4,
			right_cd2 = Skill4,
			Skill5,
			Ultimate,
			LeaderSkill,
			LEADERSKILL = LeaderSkill,
			PassiveSkill,
			Class,
			Map_Follower_1,
		}

		public enum Type
		{
			Active,
			Passive,
			PASSIVE = Passive,
		}

		public enum SkillState
		{
			Ready,
			SkillApplying,
			SkillInCooldown,
		}

		public enum SkillTargetType
		{
			SingleTarget,
			Area,
		}

		public enum CirclingDirection
		{
			Idle,
			Clockwise,
			CounterClockwise,
		}

		Time cooldownTimer;

		public SkillHudPositionId SkillHudPosition { get; set; }

		public Type SkillType { get; set; }

		public SkillTargetType TargetType { get; set; }

		public SkillState SkillCurrentState { get; set; }

		/// <summary>
		/// The character's object the skill belongs to (the skill's parent when none is set).
		/// </summary>
		public GameObject SkillOwner
		{
			get { return skillOwner ?? GameObject?.Parent; }
			set { skillOwner = value; }
		}
		GameObject skillOwner;

		/// <summary>
		/// The index of the animation the skill plays this time.
		/// </summary>
		public int CurrentSkillAnimation { get; set; }

		public virtual float Range { get; set; }

		public virtual float Cooldown { get; set; }

		public bool IsSelected { get; private set; }

		public GameRandom Random { get; private set; } = new GameRandom();

		protected virtual bool CanHaveDifferentAnimationType => true;

		public event EventHandler<SkillTriggerEventArgs> OnSkillActivation;

		public event EventHandler<SkillTriggerEventArgs> OnAutoAttackSkillActivation;

		public event EventHandler<SkillTriggerWithAreaEventArgs> OnSkillActivationWithArea;

		public event EventHandler<SkillTriggerWithTargetEventArgs> OnSkillActivationWithTarget;

		public bool IsAutoAttack() => SkillHudPosition == SkillHudPositionId.Auto;

		public float GetRange() => Range;

		/// <summary>
		/// Whether the target's hit circle comes within range of the owner, on the ground.
		/// </summary>
		public bool IsInRange(float range, ITargetable target)
		{
			if (target?.GameObject == null || SkillOwner == null)
				return false;
			Vector3 offset = target.GameObject.WorldPosition - SkillOwner.WorldPosition;
			float distance = new Vector2(offset.X, offset.Z).Length - target.GetRadius();
			return distance <= range;
		}

		public virtual bool CanTriggerSkill(bool isPlayerSelection) => SkillCurrentState == SkillState.Ready;

		public virtual void SelectSkill(bool select, bool isPlayerSelection)
		{
			IsSelected = select;
		}

		public bool TriggerSkill(ITargetable target, bool isPlayerSelection)
		{
			if (!CanTriggerSkill(isPlayerSelection))
				return false;
			StartSkill(Random.Next(0, int.MaxValue));
			SkillTriggerWithTargetEventArgs args = new SkillTriggerWithTargetEventArgs { GameObject = target?.GameObject, Target = target?.GameObject };
			if (IsAutoAttack())
				OnAutoAttackSkillActivation?.Invoke(this, args);
			OnSkillActivationWithTarget?.Invoke(this, args);
			return true;
		}

		public bool TriggerSkill(ITargetable target, Vector3 position, Vector3 direction, bool isPlayerSelection)
		{
			if (!CanTriggerSkill(isPlayerSelection))
				return false;
			StartSkill(Random.Next(0, int.MaxValue));
			OnSkillActivationWithArea?.Invoke(this, new SkillTriggerWithAreaEventArgs { GameObject = target?.GameObject, Position = position, Direction = direction });
			return true;
		}

		public virtual void StartSkill(int rngSeed)
		{
			Random = new GameRandom(rngSeed);
			MeasureTriggeredSkillLatency();
			SkillCurrentState = SkillState.SkillApplying;
			UpdateEnabled();
			OnStartSkill?.Invoke(this, EventArgs.Empty);
			OnSkillActivation?.Invoke(this, new SkillTriggerEventArgs { GameObject = SkillOwner });
		}

		/// <summary>
		/// The skill has applied: its cooldown starts.
		/// </summary>
		public void FinishSkill()
		{
			cooldownTimer = Time.FromSeconds(Cooldown);
			InterruptDelayedCalls();
			SkillCurrentState = cooldownTimer > Time.Zero ? SkillState.SkillInCooldown : SkillState.Ready;
			UpdateEnabled();
			OnSkillFinished?.Invoke(this, new SkillFinishedEventArgs { Skill = this });
		}

		public virtual void ResetSkill()
		{
			cooldownTimer = Time.Zero;
			InterruptDelayedCalls();
			SkillCurrentState = SkillState.Ready;
			UpdateEnabled();
		}

		protected virtual bool ShouldBeEnabled() => SkillCurrentState != SkillState.Ready || delayedCalls.Count > 0;

		protected void UpdateEnabled()
		{
			Enabled = ShouldBeEnabled();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			UpdateDelayedCalls(World.DeltaTime);
			if (SkillCurrentState != SkillState.SkillInCooldown)
				return;
			cooldownTimer -= World.DeltaTime;
			if (cooldownTimer <= Time.Zero)
				ResetSkill();
		}
	}
}
