using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// Represents a combo system that gets incremented every time one of attached skills are triggered within the
	/// combo timeframe.
	/// </summary>
	[Component("Skills/Combo")]
	[Scriptable]
	class SkillComboComponent : SkillEffectComponent, IRecyclableCharacterComponent, IFastAccess
	{
		/// <summary>
		/// The highest value that this combo system can have currently.
		/// </summary>
		[Scriptable]
		public int MaxCombo { get; set; } = 1;

		/// <summary>
		/// The current value of the combo. The value will gets automatically increased by using attached skills,
		/// or when calling <see cref="IncreaseComboCount"/> function manually.
		/// If the counting time exceeds <see cref="TimeUntilReset"/>, the value will get reset to 0.
		/// </summary>
		[Scriptable, Browsable(false), TemplateIgnore]
		public int CurrentComboValue { get; private set; }

		/// <summary>
		/// Gets fired everytime the value of CurrentComboValue gets changed by a skill or a script call.
		/// </summary>
		[Scriptable] public event EventHandler CurrentComboValueChanged;

		/// <summary>
		/// Gets fired when the combo times out and is reset to 0.
		/// </summary>
		[Scriptable] public event EventHandler CurrentComboValueTimeReset;

		Time timer;

		/// <summary>
		/// Gets called when the gameplay of the owner is started. Override it to provide additional behaviors.
		/// </summary>
		public override void OnStart()
		{
			base.OnStart();
			Skill.OnStartSkill += OnSkillStarted;
		}

		/// <summary>
		/// Gets called every frame after the owner is started. Override it to provide additional behaviors.
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();
			// A timer at or below zero means no combo is running, so the reset fires once per
			// timeout and not every frame.
			if (timer > Time.Zero)
			{
				timer -= World.DeltaTime;
				if (timer <= Time.Zero)
				{
					// Only the timeout reset sets the value to 0 without raising
					// CurrentComboValueChanged; listeners that need it must also handle
					// CurrentComboValueTimeReset.
					CurrentComboValue = 0;
					if (CurrentComboValueTimeReset != null)
					{
						Skill.PushSkillProfilingEvent(nameof(CurrentComboValueTimeReset));
						CurrentComboValueTimeReset(this, EventArgs.Empty);
						Skill.PopSkillProfilingEvent();
					}
				}
			}
		}

		/// <summary>
		/// Gets called when the gameplay of the entity is stopped. Override it to provide additional behaviors.
		/// </summary>
		public override void OnStop()
		{
			base.OnStop();
			// Unsubscribes the handler added in OnStart so a stopped component no longer counts
			// skills.
			Skill.OnStartSkill -= OnSkillStarted;
		}

		/// <summary>
		/// Increases the combo when a skill starts, unless it is an auto attack without a valid target.
		/// </summary>
		private void OnSkillStarted(object sender, EventArgs e)
		{
			var src = sender as AutoAttackSkillComponent;
			// Any skill that isn't an auto attack always counts; an auto attack counts only when
			// it has a valid target.
			if (src == null || src.HasValidAutoAttackTarget)
				IncreaseComboCount();
		}

		/// <summary>
		/// Increases the current combo count by 1.
		/// </summary>
		[Scriptable]
		public void IncreaseComboCount()
		{
			++CurrentComboValue;
			// Wraps to 1, not 0; with MaxCombo = 3 the sequence is 1, 2, 3, 1.
			if (CurrentComboValue > MaxCombo)
				CurrentComboValue = 1;

			if (CurrentComboValueChanged != null)
			{
				Skill.PushSkillProfilingEvent(nameof(CurrentComboValueChanged));
				CurrentComboValueChanged(this, EventArgs.Empty);
				Skill.PopSkillProfilingEvent();
			}
			// The timer restarts after listeners run, so a handler that changes the combo is
			// followed by a fresh full countdown from here.
			timer = TimeUntilReset;
		}

		public Time TimeUntilReset { get; set; }

		[Scriptable]
		public void SetComboCount(int newValue)
		{
			// Setting the same value raises no event and leaves the timer running.
			if (CurrentComboValue == newValue)
				return;

			CurrentComboValue = newValue;
			// A value above MaxCombo wraps to 1 as in IncreaseComboCount, while a negative value
			// is clamped to 0.
			if (CurrentComboValue > MaxCombo)
				CurrentComboValue = 1;
			else if (CurrentComboValue < 0)
				CurrentComboValue = 0;

			if (CurrentComboValueChanged != null)
			{
				Skill.PushSkillProfilingEvent(nameof(CurrentComboValueChanged));
				CurrentComboValueChanged(this, EventArgs.Empty);
				Skill.PopSkillProfilingEvent();
			}
			timer = TimeUntilReset;
		}

		#region IRecyclableCharacterComponent impl

        void IRecyclableCharacterComponent.FinishInitialize()
        {

        }

        void IRecyclableCharacterComponent.Cleanup()
        {
            // Clearing the timer as well stops a leftover countdown from firing a reset event
            // after the component is reused.
            CurrentComboValue = 0;
            timer = Time.Zero;
        }

        #endregion

        #region FastAccess impl
        static Dictionary<FastTokenKey, int> __FastAccessMap;
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int ona(FastTokenKey fastTokenKey, int level)
		{
			// The map is built lazily on first use; the Synchronized attribute locks the method so
			// two threads can't build it at once.
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(6)
				{
					[new FastTokenKey("[Game.dll]Game.SkillComboComponent", "timer")] = 1,
					[new FastTokenKey("[Game.dll]Game.SkillComboComponent", "CurrentComboValueChanged")] = 2,
					[new FastTokenKey("[Game.dll]Game.SkillComboComponent", "CurrentComboValueTimeReset")] = 3,
					[new FastTokenKey("[Game.dll]Game.SkillComboComponent", "MaxCombo")] = 4,
					[new FastTokenKey("[Game.dll]Game.SkillComboComponent", "TimeUntilReset")] = 5,
					[new FastTokenKey("[Game.dll]Game.SkillComboComponent", "CurrentComboValue")] = 6
				};
			}
			int iToken;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out iToken))
			{
				// A name not declared here is looked up in the base class with level + 1, so the
				// level counts how many classes up the field lives.
				iToken = SkillEffectComponent.osm(fastTokenKey, level + 1);
			}
			else
			{
				// A hit in this class's map keeps the field index in the low bits and stores the
				// inheritance level from bit 24 up; for example, MaxCombo at level 2 gives 4 | (2
				// << 24).
				iToken |= level << 24;
			}
			return iToken;
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Level 0 means the token belongs to this class; any higher level is handed to the
			// base with one level removed, matching how ona built it.
			if (level <= 0)
			{
				switch (token)
				{
					case 1:
						timer = (Time)value;
						break;
					case 2:
						CurrentComboValueChanged = (EventHandler)value;
						break;
					case 3:
						CurrentComboValueTimeReset = (EventHandler)value;
						break;
					case 4:
						MaxCombo = (int)value;
						break;
					case 5:
						TimeUntilReset = (Time)value;
						break;
					case 6:
						CurrentComboValue = (int)value;
						break;
					default:
						throw new global::Ixtarex.Aspects.FastAccessException(token);
				}
			}
			else
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
		}
		object IFastAccess.GetFastValue(int token, int level)
		{
			object result;
			if (level <= 0)
			{
				switch (token)
				{
					case 1:
						result = timer;
						break;
					case 2:
						result = CurrentComboValueChanged;
						break;
					case 3:
						result = CurrentComboValueTimeReset;
						break;
					case 4:
						result = MaxCombo;
						break;
					case 5:
						result = TimeUntilReset;
						break;
					case 6:
						result = CurrentComboValue;
						break;
					default:
						throw new global::Ixtarex.Aspects.FastAccessException(token);
				}
			}
			else
			{
				// The level is lowered by one before the base handles the token, the reverse of
				// the level + 1 in ona.
				result = base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			return result;
		}
		#endregion
    }
}
