using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	public partial class HudComponent : Component
	{
		public delegate void ShowThrobberDelegate(bool isVisible, string key, bool alwaysVisible);

		/// <summary>
		/// Set by the UI: shows or hides the throbber registered under a key.
		/// </summary>
		public ShowThrobberDelegate OnShowThrobber;

		/// <summary>
		/// A button of a popup: its text and what pressing it does (it gets the button's text id).
		/// </summary>
		public class ButtonAction
		{
			public string TextId { get; set; }

			public Action<string> Callback { get; set; }
		}

		/// <summary>
		/// The end of a fight, shown by the HUD's result screen.
		/// </summary>
		public partial class ResultScreenEventArgs : EventArgs
		{
			public enum Result
			{
				VICTORY,
				Victory = VICTORY,
				WIN = VICTORY,
				DEFEAT,
			}

			public Result GameResult { get; set; }

			public bool IsTimeout { get; set; }

			public bool PlayAnimation { get; set; }
		}

		/// <summary>
		/// The name under which the UI records the frame rate of the current fight.
		/// </summary>
		public static string recordFpsName;

		/// <summary>
		/// Set by the UI: shows an error popup (title, text, whether the text scrolls, buttons).
		/// </summary>
		/// <summary>
		/// The UI's error popup: title, message, whether the player may close it, its buttons,
		/// an icon and whether it goes away by itself.
		/// </summary>
		public delegate void ShowErrorPopupDelegate(string title, string message, bool allowClose, List<ButtonAction> actions, string icon = null, bool dismissAfter = false);

		public ShowErrorPopupDelegate OnShowErrorPopup;

		/// <summary>
		/// Set by the UI: a developer's popup, as the error popup takes it.
		/// </summary>
		public ShowErrorPopupDelegate OnShowDebugPopup;

		public ShowErrorPopupDelegate OnShowErrorScrollablePopup;

		/// <summary>
		/// Set by the UI: tells that a handover code linked the profiles.
		/// </summary>
		public Action OnShowHandoverCodeSuccess;

		string delayedLevel;
		bool delayedLevelUnloadsCurrent;

		/// <summary>
		/// Keeps the level that a popup's button asks for; StartDelayedLoadLevel loads it.
		/// </summary>
		public void RequestDelayedLoadLevel(string levelPath, bool unloadCurrent)
		{
			delayedLevel = levelPath;
			delayedLevelUnloadsCurrent = unloadCurrent;
		}

		public void StartDelayedLoadLevel(float delaySeconds)
		{
			if (delayedLevel == null)
				return;
			World.StartDelayedLoadLevel(delayedLevel, delaySeconds, delayedLevelUnloadsCurrent).FireAndForgetTask();
			delayedLevel = null;
		}
	}
}
