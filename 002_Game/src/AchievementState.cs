/*
 * Tracks one quest's lifecycle through Disabled, Active, Completed and Claimed, together with a
 * numeric progression toward RequiredAmount. Progress moves only while the state is Active.
 * Reaching the target clamps progression and switches the state to Completed. The state setter
 * calls a change hook only on a real change, while SetState and CloneState copy through the
 * backing field and skip it.
 */
using System;

namespace Game
{
    /**
     * @class AchievementState
     * @brief State of an achievements. Associate a quest with its completion state.
     */
    public class AchievementState
    {
        /// <summary>
        /// Never assigned, so it holds default(DateTime), which is DateTime.MinValue.
        /// </summary>
        public static readonly DateTime Default;

        public AchievementState()
        { }
        public AchievementState(State s)
        {
            state = s;
        }

        public enum State
        {
            /// <summary>
            /// As the first member, Disabled is the default, so a quest built with the
            /// parameterless constructor starts Disabled.
            /// </summary>
            Disabled,
            Active,
            Completed,
            Claimed
        }

        private State _state;
        public State state
        {
            get { return _state; }
            set
            {
                // The hook is called before the field changes and only when the value differs, so
                // assigning the same state twice notifies once.
                if (_state != value)
                    NotifyStateChange(value);
                _state = value;
            }
        }

        public uint progression
        {
            get;
            set;
        }

        public uint RequiredAmount
        {
            get;
            set;
        }

        public bool Completed
        {
            get { return state == State.Completed; }
        }

        public bool Claimed
        {
            get { return state == State.Claimed; }
        }

        public bool Active
        {
            get { return state == State.Active; }
        }

        public void Activate()
        {
            state = State.Active;
        }

        public void SetProgress(uint value)
        {
            // Progress is ignored unless the quest is Active, so Disabled, Completed and Claimed
            // quests keep their progression.
            if (!Active)
                return;
            progression = value;
            // Example: with RequiredAmount 5 and SetProgress(7), progression is clamped to 5 and
            // the state becomes Completed. With RequiredAmount 0, any call while Active completes
            // at once.
            if (progression >= RequiredAmount)
            {
                progression = RequiredAmount;
                state = State.Completed;
            }
        }

        public void AddProgression(uint value)
        {
            if (!Active)
                return;
            // The uint sum wraps past uint.MaxValue under default unchecked arithmetic instead of
            // throwing.
            SetProgress(progression + value);
        }

        public void SetState(AchievementState s)
        {
            RequiredAmount = s.RequiredAmount;
            progression = s.progression;
            // Writes _state directly, so copying a saved state does not call the change hook.
            _state = s.state;
        }

        public void MarkAsClaim()
        {
            state = State.Claimed;
        }

        private void NotifyStateChange(State newState)
        {
        }

        public AchievementState CloneState()
        {
            // The initializer can set the private _state because it runs inside the class. Only
            // state, progression and RequiredAmount are copied.
            return new AchievementState
            {
                _state = this.state,
                progression = this.progression,
                RequiredAmount = this.RequiredAmount
            };
        }
    }
}
