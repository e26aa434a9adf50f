using System;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	public partial class HudComponent
	{
		/// <summary>
		/// A key the player pressed, as the HUD hands it to the UI.
		/// </summary>
		public class KeyPressEventArgs : EventArgs
		{
			public Keyboard.Key key;

			public KeyPressEventArgs(Keyboard.Key key)
			{
				this.key = key;
			}
		}

		public event EventHandler<KeyPressEventArgs> KeyPressedEvent;

		/// <summary>
		/// Set by the UI: drops every throbber it shows.
		/// </summary>
		public Action OnClearThrobber;

		/// <summary>
		/// The UI asks whether to play with the gamepad (show) or drops that question (hide).
		/// </summary>
		public event EventHandler ShowGamepadPopUpEvent;

		public event EventHandler HideGamepadPopUpEvent;

		/// <summary>Whether the gamepad question was shown since the last gamepad went away.</summary>
		public static bool IsGamepadPopUpShowed { get; set; }

		/// <summary>How many bitmaps the menus' stage keeps as textures.</summary>
		public static int MenuBitmapTextureCacheSize { get; set; } = 64;

		public void KeyPressed(Keyboard.Key key) => KeyPressedEvent?.Invoke(this, new KeyPressEventArgs(key));

		public void ShowGamepadPopUp() => ShowGamepadPopUpEvent?.Invoke(this, EventArgs.Empty);

		public void HideGamepadPopUp() => HideGamepadPopUpEvent?.Invoke(this, EventArgs.Empty);

		/// <summary>
		/// The character the player plays: the first living one of the player's in the world, or null.
		/// </summary>
		public CharacterComponent GetPlayerCharacter()
		{
			return World.EnumerateActiveComponents<CharacterComponent>().FirstOrDefault(c => c.IsPlayer && !c.IsDead);
		}
	}
}
