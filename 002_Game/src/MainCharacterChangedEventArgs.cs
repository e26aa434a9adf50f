using System;

namespace Game
{
	/// <summary>
	/// Raised by MainCharacterManagerComponent when the character the camera follows changes.
	/// </summary>
	public class MainCharacterChangedEventArgs : EventArgs
	{
		public CharacterComponent CharacterFollowed { get; set; }
	}
}
