/*
 * Portrait slot in a group lobby that holds the player shown in it and, when touched and held,
 * opens that player's profile unless the player is a bot.
 */
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Managers;
using UserInterface.Assets;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Aspects;

namespace UserInterface.Menus.MOBA.Controls
{
	public class GroupLobbyChampionPortraitItem : ChampionPortraitItem, IFastAccess
    {
        private bool isLobbyReady;
        public bool IsReady { get; set; }

        public PlayerVO PlayerVo { get; set; }

        /// <summary>
        /// Setting this also writes the same value to the inherited IsSelected, so ready and
        /// selected change together. Reading returns only the stored field.
        /// </summary>
        public bool IsLobbyReady { get { return isLobbyReady; } set { IsSelected = isLobbyReady = value; } }

        public GroupLobbyChampionPortraitItem() : base()
		{
 			
		}

		protected override void TouchHoldHandler (object sender, TouchEventArgs touchEvent)
		{
			RootManager rootMenu = (RootManager)Stage.GetChildByName (Config.Global.RootName);

			// A hold does nothing before a player is assigned, or when no root menu is found on
			// the stage.
			if (rootMenu == null || PlayerVo == null)
				return;

			if (!PlayerVo.IsBot)
			{
				rootMenu.GetBridge<UserInterface.Bridges.PlayerProfile.PlayerProfileBridge> ().ShowPlayerProfile (PlayerVo.FedId, false, null);
			}
		}
	}
}
