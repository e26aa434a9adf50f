using System;
using System.Linq;

namespace Game
{
	/// <summary>
	/// The fight's side of the HUD: the level's timer, the skills the AI uses, and the automatic
	/// mode (the AI plays the player's characters) with its availability.
	/// </summary>
	public partial class HudComponent
	{
		public class ChangeAutomodeAvailabilityEventArgs : EventArgs
		{
			public bool IsAvailable { get; set; }
		}

		bool automodeEnabled;

		/// <summary>
		/// The UI's timer, set to the seconds left.
		/// </summary>
		public event Action<float> OnShowTimer;

		public event EventHandler<SkillComponent> SkillUsedByAI;

		public event EventHandler<ChangeAutomodeAvailabilityEventArgs> ChangeAutomodeAvailabilityEvent;

		/// <summary>
		/// Whether the level lets the automatic mode be used now.
		/// </summary>
		public bool IsAutomodeAvailable { get; private set; } = true;

		/// <summary>
		/// Whether the player has earned the automatic mode.
		/// </summary>
		public bool AutomodeUnlocked { get; set; }

		public void ShowTimer(float seconds)
		{
			OnShowTimer?.Invoke(seconds);
		}

		public void OnSkillUsedByAI(SkillComponent skill)
		{
			SkillUsedByAI?.Invoke(this, skill);
			SkillUsedByAIEvent?.Invoke(this, new SkillUsedByAIEventArgs { HudPosition = skill.SkillHudPosition });
		}

		public bool IsAutomodeUnlocked() => AutomodeUnlocked;

		public bool IsAutomodeEnabled() => automodeEnabled;

		public void SetAutomodeAvailable(bool available)
		{
			if (IsAutomodeAvailable == available)
				return;
			IsAutomodeAvailable = available;
			ChangeAutomodeAvailabilityEvent?.Invoke(this, new ChangeAutomodeAvailabilityEventArgs { IsAvailable = available });
		}

		/// <summary>
		/// Turns the automatic mode on or off: the AI drives the player's characters while it is on.
		/// </summary>
		public event EventHandler<bool> AutoModeActivatedEvent;

		public void ToggleAutomode()
		{
			automodeEnabled = !automodeEnabled;
			foreach (CharacterComponent character in World.EnumerateActiveComponents<CharacterComponent>().Where(c => c.IsPlayer).ToList())
				character.HasAI = automodeEnabled;
			AutoModeActivatedEvent?.Invoke(this, automodeEnabled);
		}
	}
}
