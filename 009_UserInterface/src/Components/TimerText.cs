/*
 * Control that counts time up or down and shows it as text. Each frame while unpaused, Advance
 * adds the frame delta, scaled by TimeModifier, to Timer. A negative modifier rewinds, and with
 * StopsAtZero a rewinding timer that drops below zero is zeroed and stopped, and TimerComplete is
 * raised. The text is redrawn roughly once a second from elapsedTime, and also on every resume.
 * StartTimer zeroes and resumes; StopTimer zeroes and pauses.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Runtime.CompilerServices;
using UserInterface.Utilities;

namespace UserInterface.Components
{
	public class TimerText : Control
	{
		public delegate void TimerEventDelegate(object sender, object param);

		private readonly Time oneSecond = Time.FromSeconds(1f);

		public string Delimiter
		{
			get;
			set;
		}

		public float TimeModifier
		{
			get;
			set;
		} = 1f;

		public bool UseAbbr
		{
			get;
			set;
		} = true;

		public bool IsPaused
		{
			get;
			private set;
		}

		public Time Timer
		{
			get;
			set;
		}

		/// <summary>
		/// Setting flips the sign of TimeModifier and keeps its size, so 2 becomes -2. A zero
		/// modifier never counts as rewinding, because -0 is not less than 0.
		/// </summary>
		public bool IsRewinding
		{
			get
			{
				return TimeModifier < 0f;
			}
			set
			{
				if (value != IsRewinding)
				{
					TimeModifier *= -1f;
				}
			}
		}

		public TextBase Textfield
		{
			get
			{
				return tf_timer;
			}
		}

		public string Prefix
		{
			get;
			set;
		} = "";


		public bool StopsAtZero
		{
			get;
			set;
		} = true;


		private TextBase tf_timer;

		private Time elapsedTime;

		public event TimerEventDelegate TimerComplete;

		/// <summary>
		/// IsPaused starts false, so counting begins at once from zero, and the placeholder text
		/// stays until the first refresh.
		/// </summary>
		public TimerText()
		{

			tf_timer = new TextBase();
			tf_timer.Name = "tf_timer";
			tf_timer.Text = "00:00:00";
			tf_timer.Height = 34f;
			tf_timer.AntiSpillType = AntiSpillType.ForRtl;
			AddChild(tf_timer);
			Timer = Time.Zero;
			elapsedTime = Time.Zero;
			NeedsAdvance = true;
		}

		public override Rectangle UpdateLocalBounds()
		{
			return tf_timer.GetBounds(this);
		}

		public override void Advance(ref TimeSpan dt)
		{
			base.Advance(ref dt);

			if (!IsPaused)
			{
				// With a modifier of -1 and a 16 ms frame, this subtracts 16 ms.
				Timer += Time.FromMilliseconds((float)(dt.TotalMilliseconds * TimeModifier));

				// The absolute value keeps the refresh throttle running while rewinding. This
				// needs Stage to be non-null.
				var _dt = Stage.World.DeltaTime * System.Math.Abs(TimeModifier);
				elapsedTime += _dt;

				float timerInMS = Timer.Milliseconds;

				// Only a rewinding timer stops here; counting up runs without limit.
				if (IsRewinding && StopsAtZero && timerInMS < 0f)
				{
					Timer = Time.Zero;
					StopTimer();
					TimerComplete?.Invoke(this, null);
				}

				// The test is strictly greater than one second, and the counter then resets to
				// zero rather than subtracting, so any overshoot is dropped.
				if (elapsedTime > oneSecond)
				{
					// A null Delimiter selects FormatTime with abbreviations; otherwise fields are
					// joined by the delimiter and padded with "D2".
					RefreshText(Delimiter == null ? TextUtilities.FormatTime(Timer, true, UseAbbr) : TextUtilities.FormatTimeWithDelemiter(Timer, Delimiter, true, "D2"));
					elapsedTime = Time.Zero;
				}
			}
		}


		/// <summary>
		/// Keeps NeedsAdvance true so Advance still runs while paused.
		/// </summary>
		protected override void UpdateNeedsAdvance()
		{
			NeedsAdvance = true;
		}

		private void RefreshText(string text)
		{
			tf_timer.Text = Prefix + text;
		}

		public void StartTimer()
		{
			Timer = Time.Zero;
			elapsedTime = Time.Zero;
			ResumeTimer();
		}

		/// <summary>Whether the timer runs (not paused).</summary>
		public bool IsPlaying => !IsPaused;

		public void Stop() => StopTimer();

		/// <summary>
		/// This does not redraw the text, so the last shown value remains.
		/// </summary>
		public void StopTimer()
		{
			Timer = Time.Zero;
			elapsedTime = Time.Zero;
			PauseTimer();
		}

		public void PauseTimer()
		{
			if (IsPaused)
			{
				return;
			}
			IsPaused = true;
		}

		public void ResumeTimer()
		{
			// The text is redrawn before the pause check, so calling this on a running timer still
			// updates the display.
			RefreshText(Delimiter == null ? TextUtilities.FormatTime(Timer, true, UseAbbr) : TextUtilities.FormatTimeWithDelemiter(Timer, Delimiter, true, "D2"));
			if (!IsPaused)
			{
				return;
			}
			IsPaused = false;
		}
	}
}
