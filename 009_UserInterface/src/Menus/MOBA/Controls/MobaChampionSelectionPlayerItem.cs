/*
 * Turns the lobby friend row into a narrower champion-selection row by removing the league icon,
 * separator and score and pulling the remaining parts 130 units left.
 */
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Managers;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.MOBA.Controls
{
	public class MobaChampionSelectionPlayerItem : MobaLobbyPlayerItem
	{
		public MobaChampionSelectionPlayerItem()
		{

		}

        /// <summary>
        /// This override runs from the base constructor, before that constructor measures HitBounds
        /// from mc_background, so the reduced width also becomes the hit area.
        /// </summary>
        protected override void InstanciateChildren()
        {
            base.InstanciateChildren();

            //Removed MOBA league icon and score
            int offset = 130; 
            RemoveChild(mc_mobaLeagueIcon);
            RemoveChild(mc_separator);
            RemoveChild(tf_mobaScore);

            //Correct widths and X
            mc_background.ResizedWidth -= offset;
            // The overlay was drawn from the background's earlier bounds, so it needs its own
            // resize.
            mc_darkOverlay.Width -= offset;

            // For example, the name moves from X 280 to 150 and the invite button from 557 to 427.
            tf_playerLevel.X -= offset;
            tf_playerName.X -= offset;

            btn_invite.X -= offset;
            tf_online.X -= offset;
        }
    }
}
