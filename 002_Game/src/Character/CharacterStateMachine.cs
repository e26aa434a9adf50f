using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Character
{
	/// <summary>
	/// The states of a character, by priority (the first that should enter wins): the current
	/// state runs until it is done or a state before it should enter, and its permissions are the
	/// character's.
	/// </summary>
	class CharacterStateMachine
	{
		readonly List<CharacterState> states = new List<CharacterState>();
		bool forceUpdate;

		public CharacterState CurrentState { get; private set; }

		public void AddState(CharacterState state)
		{
			states.Add(state);
		}

		/// <summary>
		/// Makes the next update choose the state again even if the current one is not done.
		/// </summary>
		public void ForceStateChangeUpdate()
		{
			forceUpdate = true;
		}

		public void Update(Time dt)
		{
			foreach (CharacterState state in states)
			{
				if (state == CurrentState && !state.IsDone)
					break;
				if (state != CurrentState && (CurrentState == null || CurrentState.IsDone || CurrentState.CanStop || forceUpdate) && state.ShouldEnter())
				{
					ChangeState(state);
					break;
				}
			}
			forceUpdate = false;
			CurrentState?.Update(dt);
		}

		void ChangeState(CharacterState state)
		{
			if (CurrentState != null)
			{
				CurrentState.Exit();
				CurrentState.Cleanup();
			}
			CurrentState = state;
			state.Enter();
		}

		/// <summary>
		/// Whether the character is in a state of the given kind now.
		/// </summary>
		public bool IsActive<T>() where T : CharacterState => CurrentState is T;

		// The current state when it is of that kind, else null.
		public T GetActiveState<T>() where T : CharacterState => CurrentState as T;

		public bool CanMove => CurrentState?.CanMove ?? true;

		public bool CanRotate => CurrentState?.CanRotate ?? true;

		public bool CanOverridePosition => CurrentState?.CanOverridePosition ?? true;

		public bool CanSlideToDestination => CurrentState?.CanSlideToDestination ?? true;

		public bool CanUsePlayerMoveInput => CurrentState?.CanUsePlayerMoveInput ?? true;

		public bool CanUseAutoAttack => CurrentState?.CanUseAutoAttack ?? true;

		public bool CanUseSkill(SkillComponent skill) => CurrentState?.CanUseSkill(skill) ?? true;
	}
}
