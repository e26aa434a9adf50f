using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	public class HudComponent : Component
	{
		public delegate void ShowThrobberDelegate(bool isVisible, string key, bool alwaysVisible);

		/// <summary>
		/// Set by the UI: shows or hides the throbber registered under a key.
		/// </summary>
		public ShowThrobberDelegate OnShowThrobber;
	}
}
