using System;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The tactical mode of a fight: while it is on, the player's characters take the player's
	/// commands (their AI controllers are in tactical mode); entering and leaving it are told.
	/// </summary>
	[Component("Game Specific/Tactical Mode")]
	public class TacticalModeComponent : Component
	{
		public bool IsTacticalModeEnabled { get; private set; }

		/// <summary>
		/// Whether the game is paused while in tactical mode (the HUD pauses it).
		/// </summary>
		public bool IsPausedInTacticalMode { get; private set; }

		public event EventHandler TacticalModeEnterEvent;

		public event EventHandler TacticalModeDisabledEvent;

		/// <summary>
		/// The tactical mode can be used when it is on in the level and the player has a character
		/// with an AI controller.
		/// </summary>
		public bool IsAvailable() => Enabled && PlayerCharacters().Any(c => c.AIController != null);

		public void PauseInTacticalMode()
		{
			IsPausedInTacticalMode = IsTacticalModeEnabled;
		}

		public void PlayInTacticalMode()
		{
			IsPausedInTacticalMode = false;
		}

		/// <summary>Turns tactical mode on; false when it was on already or the component is disabled.</summary>
		public bool EnterTacticalMode()
		{
			if (IsTacticalModeEnabled || !Enabled)
				return false;
			IsTacticalModeEnabled = true;
			SetOnPlayerCharacters(true);
			TacticalModeEnterEvent?.Invoke(this, EventArgs.Empty);
			return true;
		}

		public void ExitTacticalMode()
		{
			if (!IsTacticalModeEnabled)
				return;
			IsTacticalModeEnabled = false;
			IsPausedInTacticalMode = false;
			SetOnPlayerCharacters(false);
			TacticalModeDisabledEvent?.Invoke(this, EventArgs.Empty);
		}

		System.Collections.Generic.IEnumerable<CharacterComponent> PlayerCharacters() => World.EnumerateActiveComponents<CharacterComponent>().Where(c => c.Faction != null && c.Faction.IsPlayerFaction);

		void SetOnPlayerCharacters(bool enabled)
		{
			foreach (CharacterComponent character in PlayerCharacters().ToList())
			{
				AIControllerComponent ai = character.AIController;
				if (ai == null)
					continue;
				if (enabled)
					ai.IsTacticalModeEnabledOnThisCharacter = true;
				else
					ai.DisableTacticalMode();
			}
		}
	}
}
