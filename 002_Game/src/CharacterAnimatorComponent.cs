using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;

namespace Game
{
	/// <summary>
	/// The animator of a champion or minion: it drives the character's Morpheme network with the
	/// game's messages and control parameters (state, movement, attack and skill indices), and
	/// plays the skills' animations.
	/// </summary>
	[Component("Game Specific/Character Animator")]
	public class CharacterAnimatorComponent : GameMorphemeAnimatorComponent<MorphemeID, MorphemeMessage>, ISkillAnimator
	{
		/// <summary>
		/// The graphics setting that lets characters use dynamic joints.
		/// </summary>
		public static bool UseDynamicJoints { get; set; } = true;

		MorphemeCharacterState characterStateIndex;

		bool inSkillRecoveryAnimation;

		readonly List<Game.RigAnimations.BaseRigAnimation> rigAnimations = new List<Game.RigAnimations.BaseRigAnimation>();

		/// <summary>
		/// How long a figurine spawn holds the character's pose.
		/// </summary>
		public Time FigurineSpawnPoseDuration { get; set; } = Time.FromSeconds(1f);

		/// <summary>
		/// Whether the character's network plays the figurine spawn's way out of the pose (else the
		/// spawn ends with the pose).
		/// </summary>
		public bool UseFigurineSpawnAnimation { get; set; }

		/// <summary>
		/// Whether the character's network chains three auto attack states (its UseAttack3 control
		/// parameter) rather than two.
		/// </summary>
		public bool UseAttack3AnimationState => GetFloat(MorphemeID.UseAttack3) > 0.5f;

		/// <summary>
		/// Plays a scripted rig animation until it is over.
		/// </summary>
		internal void AddRigAnimation(Game.RigAnimations.BaseRigAnimation animation)
		{
			rigAnimations.Add(animation);
		}

		/// <summary>
		/// Whether the character has a Morpheme network to drive.
		/// </summary>
		public bool UseMorpheme => Morpheme != null;

		/// <summary>
		/// The network's state (gameplay, out of combat, cinematic, spawn, menu).
		/// </summary>
		public MorphemeCharacterState CharacterStateIndex
		{
			get { return characterStateIndex; }
			set
			{
				if (NotifySet(ref characterStateIndex, value))
					SetFloat(MorphemeID.CharacterStateIndex, (int)value);
			}
		}

		internal override bool IsGameplay => CharacterStateIndex == MorphemeCharacterState.Gameplay;

		internal override ISkillAnimator SkillAnimator => this;

		public override Dictionary<int, string> AnimIndexToTagTable => new Dictionary<int, string>();

		public override Dictionary<string, int> AnimIndex_Values => new Dictionary<string, int>();

		public override void SetClipRatio(float ratio)
		{
			SetFloat(MorphemeID.ClipPercent, ratio);
		}

		internal override void UpdateMovement(Vector2 moveVector, float baseMoveSpeed, float buffedMoveSpeedModifier, float skillMoveSpeedModifier)
		{
			SetFloat(MorphemeID.JoyX, moveVector.X);
			SetFloat(MorphemeID.JoyY, moveVector.Y);
			SetFloat(MorphemeID.Joy, moveVector.Length);
			SetFloat(MorphemeID.BaseMoveSpeed, baseMoveSpeed);
			SetFloat(MorphemeID.BuffedMoveSpeedModifier, buffedMoveSpeedModifier);
			SetFloat(MorphemeID.SkillMoveSpeedModifier, skillMoveSpeedModifier);
		}

		public override void InterruptAnimation()
		{
			SendMorphemeMessage(MorphemeMessage.Interrupt);
		}

		internal override void OnRevive(bool forceRevive = false)
		{
			SendMorphemeMessage(MorphemeMessage.NotDead);
		}

		internal override void OnDeath(Vector3 killingBlow, bool useRagdoll)
		{
			SetFloat(MorphemeID.Ragdoll, useRagdoll ? 1 : 0);
			SendMorphemeMessage(MorphemeMessage.Dead);
		}

		internal override void OnVictory()
		{
			SendMorphemeMessage(MorphemeMessage.Victory);
		}

		protected override int GetMessageID(MorphemeMessage message)
		{
			return (int)message < morphemeMessages.Count ? morphemeMessages[(int)message] : -1;
		}

		protected override int GetControlParameterID(MorphemeID controlParameter)
		{
			return (int)controlParameter < morphemeIds.Count ? morphemeIds[(int)controlParameter] : 65535;
		}

		#region ISkillAnimator
		public bool CanStartNewSkill => Morpheme == null || (!Morpheme.IsTagActive("IsSpawn") && !Morpheme.IsTagActive("IsSkill") && !Morpheme.IsTagActive("IsAttack"));

		public bool InSkillRecoveryAnimation => inSkillRecoveryAnimation;

		public event EventHandler<RecoveryAnimationType> RecoveryAnimationEnded;

		/// <summary>
		/// Whether the network plays this skill's animation (its attack or skill tag is on, with
		/// the skill's animation index).
		/// </summary>
		public bool IsSkillAnimationPlaying(SkillComponent skill)
		{
			if (Morpheme == null || !Morpheme.IsTagActive(skill.IsAutoAttack() ? "IsAttack" : "IsSkill"))
				return false;
			return GameMath.RoundInt(GetFloat(skill.IsAutoAttack() ? MorphemeID.AttackIndex : MorphemeID.SkillIndex)) == skill.CurrentSkillAnimation;
		}

		public bool CanTransitionFromSkillAnimation(SkillComponent skill)
		{
			return !IsSkillAnimationPlaying(skill) || inSkillRecoveryAnimation;
		}

		public void PlayCurrentSkillAnimation(SkillComponent skill)
		{
			// The index is set before the message so the transition reads the new value.
			SetFloat(skill.IsAutoAttack() ? MorphemeID.AttackIndex : MorphemeID.SkillIndex, skill.CurrentSkillAnimation);
			SendMorphemeMessage(skill.IsAutoAttack() ? MorphemeMessage.Attack : MorphemeMessage.Skill);
			skill.WaitingForSkillAnimationToStart = false;
		}

		public bool CanFinishAnimation(SkillComponent skill)
		{
			return !IsSkillAnimationPlaying(skill);
		}

		/// <summary>
		/// The skill's animation goes on to its end (the character may move without cutting it
		/// when allowed), then the recovery is over.
		/// </summary>
		public void StartRecoveryAnimation(SkillComponent skill, bool canMoveWithoutInterrupting)
		{
			recoverySkill = skill;
			inSkillRecoveryAnimation = true;
		}
		#endregion

		SkillComponent recoverySkill;

		public override void OnUpdate()
		{
			base.OnUpdate();
			foreach (Game.RigAnimations.BaseRigAnimation animation in rigAnimations.ToArray())
				if (animation.Update(World.DeltaTime))
					rigAnimations.Remove(animation);
			if (!inSkillRecoveryAnimation || IsSkillAnimationPlaying(recoverySkill))
				return;
			inSkillRecoveryAnimation = false;
			RecoveryAnimationEnded?.Invoke(this, recoverySkill.IsAutoAttack() ? RecoveryAnimationType.AutoAttack : RecoveryAnimationType.Skill);
		}
	}
}
