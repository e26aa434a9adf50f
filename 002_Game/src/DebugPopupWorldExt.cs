using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	public static class DebugPopupWorldExt
	{
		/// <summary>
		/// Shows a developer's popup through the HUD, when the UI has set one.
		/// </summary>
		public static void ShowDebugPopup(this World world, string title, string message, bool allowClose = true, List<HudComponent.ButtonAction> actions = null, string icon = null, bool dismissAfter = false)
		{
			world.GetGlobalComponent<HudComponent>()?.OnShowDebugPopup?.Invoke(title, message, allowClose, actions, icon, dismissAfter);
		}
	}
}
