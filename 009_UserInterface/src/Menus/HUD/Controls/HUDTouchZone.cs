using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// A zone of the HUD's touch map laid over a control (Target): the HUD forwards the touches it
	/// takes to the target. IgnoreBlocker lets them through while the HUD's blocker is shown.
	/// </summary>
	public class HUDTouchZone : Sprite
	{
		public InteractiveObject Target { get; set; }

		public bool IgnoreBlocker { get; set; }

		/// <summary>The hit rectangle in the stage's space, as of the last UpdateWorldHitRect.</summary>
		public Rectangle WorldHitRect { get; private set; }

		public void UpdateWorldHitRect()
		{
			WorldHitRect = LocalToGlobal(HitRect);
		}
	}
}
