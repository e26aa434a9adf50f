using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Managers
{
	/// <summary>The tutorial's control (on the tutorial layer), with its debug button.</summary>
	public class TutorialManager : Control
	{
		private readonly Sprite btn_debug;

		public TutorialManager()
		{
			btn_debug = new Sprite();
			btn_debug.Name = "btn_debug";
			btn_debug.Visible = false;
			AddChild(btn_debug);
		}

		public void ShowDebugButton(bool show)
		{
			btn_debug.Visible = show;
		}
	}
}
