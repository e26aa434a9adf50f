/*
 * A display event that carries one Show flag and passes false for both base-constructor flags.
 */
using Ixtarex.Aspects;

using UserInterface.Managers;


namespace UserInterface.Menus.HUD.Controls {
	public class HUDSkillDetailEventArgs : Ixtarex.Engine.UI.Flash.Events.Event {
		public bool Show;

		public HUDSkillDetailEventArgs(bool show) : base(false, false) {
			this.Show = show;
		}
	}
}
