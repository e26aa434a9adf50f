using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.MOBA.Controls
{
	/// <summary>
	/// The host's menu on a custom lobby's slot: kick the player of PlayerVO or switch them to the
	/// other team. TouchBlocker covers the screen behind it so that a tap elsewhere closes it.
	/// </summary>
	public class MobaCustomLobbySubMenu : Sprite
	{
		private Sprite mc_touchBlocker;
		private SimpleButton btn_kick;
		private SimpleButton btn_switch;

		public PlayerVO PlayerVO { get; set; }

		public Sprite TouchBlocker
		{
			get { return mc_touchBlocker; }
		}

		public SimpleButton KickButton
		{
			get { return btn_kick; }
		}

		public SimpleButton SwitchButton
		{
			get { return btn_switch; }
		}

		public MobaCustomLobbySubMenu()
		{
			mc_touchBlocker = new Sprite();
			mc_touchBlocker.Name = "mc_touchBlocker";
			AddChild(mc_touchBlocker);
			btn_kick = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_kick.Name = "btn_kick";
			btn_kick.LabelID = "menu.moba_custom_kick";
			AddChild(btn_kick);
			btn_switch = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_switch.Name = "btn_switch";
			btn_switch.Y = 130f;
			btn_switch.LabelID = "menu.moba_custom_switch";
			AddChild(btn_switch);
		}

		/// <summary>
		/// The host is never kicked; a player moves only when the other team has a free slot.
		/// </summary>
		public void RefreshDisplay(bool isHost, bool isBlueTeam, bool isBot, bool isOtherTeamFull)
		{
			btn_kick.Visible = !isHost;
			btn_switch.MouseEnabled = !isOtherTeamFull;
		}
	}
}
