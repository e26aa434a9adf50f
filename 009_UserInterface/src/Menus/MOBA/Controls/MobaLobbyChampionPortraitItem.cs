/*
 * Lobby portrait that hides the element indicator and the star and adds a trophy label, which the
 * party list fills with the player's score. mc_selected is added again after the label so the
 * selection mark draws above it.
 */
using UserInterface.Components;
using UserInterface.Assets;
using Ixtarex.Aspects;

namespace UserInterface.Menus.MOBA.Controls
{
    public class MobaLobbyChampionPortraitItem : GroupLobbyChampionPortraitItem, IFastAccess
    {
        public TextBase TrophyAsset;

        public MobaLobbyChampionPortraitItem()
        {
            mc_elementIndicator.Visible = false;
            StarAsset.Visible = false;

            TrophyAsset = new TextBase();
            TrophyAsset.Name = "tf_trophy";
            TrophyAsset.FontName = "LatinTitle";
            TrophyAsset.FontSize = 50;
            TrophyAsset.X = 5;
            TrophyAsset.Y = 215;
            mc_holder.AddChild(TrophyAsset);
            mc_holder.AddChild(mc_selected);
        }
    }
}
