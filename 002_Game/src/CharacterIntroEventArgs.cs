using System;

namespace Game
{
	/// <summary>
	/// A character's intro begins (the HUD shows its name and may let the player skip it).
	/// </summary>
	public class CharacterIntroEventArgs : EventArgs
	{
		public string CharacterName { get; set; }

		// The intro's transition, when it has one.
		public string TransitionID { get; set; }

		public bool CanBeSkipped { get; set; }
	}
}
