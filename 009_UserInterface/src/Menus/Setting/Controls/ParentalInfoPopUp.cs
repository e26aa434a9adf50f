using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Utilities;

namespace UserInterface.Menus.Setting.Controls
{
	/// <summary>
	/// An information pop-up laid straight on the pop-up layer (a sync error, the debug reports):
	/// its title over its text lines, which scroll, on a blocker over the whole screen. It shows
	/// once Show is called; a touch on its close mark takes it off its layer.
	/// </summary>
	public class ParentalInfoPopUp : Control
	{
		private const float WIDTH = 1400f;
		private const float HEIGHT = 900f;

		private Sprite mc_blocker;
		private Sprite mc_background;
		private Textfield tf_title;
		private TextPaneBase list_text;
		private Sprite btn_close;

		public string[] TextLines
		{
			get { return list_text.Lines; }
			set { list_text.Lines = value; }
		}

		public ParentalInfoPopUp(string title)
		{
			Name = "parentalInfoPopUp";
			Visible = false;

			mc_blocker = Draw.DrawRectangle(Global.Master, 0x000000, null);
			mc_blocker.Name = "mc_blocker";
			mc_blocker.Alpha = 0.8f;
			AddChild(mc_blocker);

			float x = (Global.Master.Width - WIDTH) * 0.5f;
			float y = (Global.Master.Height - HEIGHT) * 0.5f;
			mc_background = Draw.DrawRectangle(x, y, WIDTH, HEIGHT, 0x192347, null);
			mc_background.Name = "mc_background";
			AddChild(mc_background);

			tf_title = new Textfield();
			tf_title.Name = "tf_title";
			tf_title.X = x + 40f;
			tf_title.Y = y + 30f;
			tf_title.Width = WIDTH - 160f;
			tf_title.FontSize = 50;
			tf_title.TextColor = 0xEAECF6;
			tf_title.Text = title;
			AddChild(tf_title);

			Rectangle textBounds = new Rectangle(x + 40f, y + 120f, WIDTH - 80f, HEIGHT - 160f);
			list_text = new TextPaneBase(new ListSettings(new TopAlignedList(), typeof(Textfield), textBounds, textBounds));
			list_text.Name = "list_text";
			list_text.DefaultAlign = TextFormatAlign.LEFT;
			list_text.LineSpacing = 10;
			AddChild(list_text);

			btn_close = Draw.DrawRectangle(x + WIDTH - 100f, y + 20f, 80f, 80f, 0xEAECF6, null);
			btn_close.Name = "btn_close";
			btn_close.TouchEnd += CloseTouchEndHandler;
			AddChild(btn_close);
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Hide();
			Parent?.RemoveChild(this);
		}
	}
}
