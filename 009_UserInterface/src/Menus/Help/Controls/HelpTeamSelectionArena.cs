/*
 * Builds a single help page for the arena variant of team selection: an element-wheel image and a
 * multiline localized description, each placed at fixed coordinates inside the page. With
 * PageCount 1 the hosting Help menu shows "1/1" and hides its arrows, so this page never needs to
 * switch content.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;



namespace UserInterface.Menus.Help.Controls
{
	internal class HelpTeamSelectionArena : HelpPage
	{
		private BitmapBase mc_img;
		private TextBase tf_desc;

		public HelpTeamSelectionArena()
		{
			Name = "mc_teamSelection";
			
			Group = HelpGroups.TeamSelection;
			Page = 0;
			// One page only, so Help's next arrow stays disabled and ChangePage is only ever asked
			// for page 0.
			PageCount = 1;
			
			TitleStrId = "menu.help_elemental_advantages_title";

			// image type wheel
			mc_img = new BitmapBase(menuHelp.help_img_elementWheelArena);
			mc_img.Name = "mc_img";
			mc_img.X = 522;
			mc_img.Y = 228;
			AddChild(mc_img);
			
			tf_desc = new TextBase();
			tf_desc.Name = "tf_desc";
			tf_desc.X = 276;
			tf_desc.Y = 680;
			tf_desc.Multiline = true;
			tf_desc.Width = 800;
			tf_desc.Height = 120;
			tf_desc.TextColor = 0x9698F4;
			tf_desc.FontName = "Roboto";
			tf_desc.FontSize = 30;
			tf_desc.AntiSpillType = AntiSpillType.KEEP_SCALE;
			tf_desc.Leading = 0;
			tf_desc.StringID = "menu.help_elemental_advantages_body";
			AddChild(tf_desc);
		}

		/// <summary>
		/// Help calls ChangePage on every display refresh, but a one-page help has nothing to swap,
		/// so the body is empty.
		/// </summary>
		public override void ChangePage(int page)
		{
		}
	}
}
