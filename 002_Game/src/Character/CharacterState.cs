/*
 * Base for every character state: it holds the owning character, tracks completion through IsDone
 * and exposes capability flags that all default to permissive. Subclasses override only the flags
 * they restrict and call the base Enter and Exit to keep IsDone in step.
 */
using Ixtarex.Engine;

namespace Game.Character
{
	abstract class CharacterState : ICharacterStateEffect
	{
		protected CharacterComponent character;

		/// <summary>
		/// Starts true, so a state that was never entered counts as finished; Enter clears it and
		/// Exit sets it again.
		/// </summary>
		public virtual bool IsDone { get; protected set; } = true;

		public abstract bool ShouldEnter();

		protected CharacterState(CharacterComponent character) { this.character = character; }

		public virtual void Enter() { IsDone = false; }
		public virtual void Update(Time dt) { }
		public virtual void Exit() { IsDone = true; }
		public virtual void Cleanup() { }

		public virtual bool CanStop => true;
		public virtual bool Force => false;
		public virtual bool CanOverridePosition => true;
		public virtual bool CanSlideToDestination => true;
		public virtual bool CanMove => true;
		public virtual bool CanRotate => true;
		public virtual bool CanUsePlayerMoveInput => true;
		public virtual bool CanUseAutoAttack => true;

		public virtual bool CanUseSkill(SkillComponent skill) { return true; }
		public virtual bool CanCullMorpheme => true;
	}
}
