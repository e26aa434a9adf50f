/*
 * Invitation row built on the lobby player row. The constructor replaces the lobby background with
 * the invitation frame, repositions the avatar, league icon, name, level, score and separator, and
 * hides the invite button. DisplayAsCoopInvitation can be called afterwards to move the name and
 * level left into the space freed by hiding the score, separator and league icon.
 */
using UserInterface.Assets;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Aspects;

namespace UserInterface.Menus.MOBA.Controls
{
    public class MobaInvitationPlayerItem : MobaLobbyPlayerItem, IFastAccess
    {
        public MobaInvitationPlayerItem()
        {
            // The old background is removed, and the new one is inserted at child index 0 so it
            // stays behind every other part of the row.
            RemoveChild(mc_background);
            mc_background = null;
            mc_background = new NineSliceBase(menuMoba.moba_frame_friendInvitation);
            mc_background.Name = "mc_background";
            AddChildAt(mc_background, 0);
            // The hit bounds and the overlay were taken from the lobby row's background, so they
            // are taken again from the invitation frame.
            HitBounds = mc_background.GetBounds(this);
            mc_darkOverlay.Width = HitBounds.Width;
            mc_darkOverlay.Height = HitBounds.Height;

            mc_playerAvatar.Bounds = new Rectangle(0, 0, 153, 153);
            mc_playerAvatar.X = 14;
            mc_playerAvatar.Y = 14;
            mc_mobaLeagueIcon.ScaleX = 0.55f;
            mc_mobaLeagueIcon.ScaleY = 0.55f;
            mc_mobaLeagueIcon.X = 180;
            mc_mobaLeagueIcon.Y = 27;
            tf_playerName.X = 360;
            tf_playerName.Y = 75;
            tf_playerLevel.X = 361;
            tf_playerLevel.Y = 120;
            // Level and score share the same position, so only one of them is meant to be visible
            // at a time.
            tf_mobaScore.X = 361;
            tf_mobaScore.Y = 120;
            tf_playerLevel.FontName = "Roboto";
            tf_mobaScore.FontName = "Roboto";
            mc_separator.ScaleY = 1.4f;
            mc_separator.X = 333;
            mc_separator.Y = 55;

            btn_invite.Visible = false;
        }

        public void DisplayAsCoopInvitation()
        {
            tf_playerName.X = 200;
            tf_playerName.Y = 70;
            tf_playerLevel.X = 201;
            tf_playerLevel.Y = 115;
            tf_mobaScore.Visible = false;
            mc_separator.Visible = false;
            mc_mobaLeagueIcon.Visible = false;
        }
    }
}
