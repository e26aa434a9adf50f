using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The HUD's gamepad: it tells when the player switches to another of its characters.
	/// </summary>
	public partial class HudGamepadComponent : Component
	{
		public class SwitchCharacterEventArgs : EventArgs
		{
			public CharacterSpawnInfo CharacterSpawnInfo { get; set; }
		}

		public event EventHandler<SwitchCharacterEventArgs> SwitchCharacterEvent;

		public void OnSwitchCharacter(CharacterSpawnInfo characterSpawnInfo)
		{
			SwitchCharacterEvent?.Invoke(this, new SwitchCharacterEventArgs { CharacterSpawnInfo = characterSpawnInfo });
		}
	}
}
