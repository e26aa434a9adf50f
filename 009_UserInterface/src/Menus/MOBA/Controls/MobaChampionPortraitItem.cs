/*
 * Adapts the inherited team-selection champion portrait for a MOBA party slot. It swaps in an
 * empty-slot frame and icon, and lays a PortraitThrobber over the portrait border. The ready state
 * is stored only as the inverse of the throbber's visibility. Becoming not ready shows the
 * throbber and starts its blinking dots. Becoming ready hides the throbber and plays a brightness
 * flash and a scale bounce. The refresh override keeps the inherited MOBA icon hidden.
 */
namespace UserInterface.Menus.MOBA.Controls
{
    using Ixtarex.Engine.UI.Animation;
    using Ixtarex.Engine.UI.Flash;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI.Flash.Filters;

    using Game.Util;

    using UserInterface.Bridges.PlayerProfile.VO;
    using UserInterface.Menus.TeamSelection.Controls;
    using UserInterface.Components;
    using UserInterface.Utilities;
    using UserInterface.Assets;

    public class MobaChampionPortraitItem : TeamSelectionChampionPortrait
    {
        private PortraitThrobber mc_throbber;
        private AssetBase mc_emptyIcon;

        PlayerVO playerVo;

        public bool IsReady
        {
            get
            {
                return !mc_throbber.Visible;
            }
            set
            {
                // Returns early when the requested state already holds, so repeated sets do not
                // restart animations. For example, if the throbber is visible and value is false,
                // then Visible == !false is true and nothing happens.
                if (mc_throbber.Visible == !value)
                {
                    return;
                }

                mc_throbber.Visible = !value;

                // Any running dot tweens are killed before the throbber is shown or hidden, so a
                // replayed animation does not stack on top of an old one.
                mc_throbber.ReleaseAnimation();

                // In the ready branch, the brightness tween runs once and yoyos back, and the From
                // tween grows the item from 0.95 scale to its current scale with a back ease-out.
                if (!mc_throbber.Visible)
                {
                    // Do bounce animation here.
                    TweenMax.To(this, 60, new { startBrightness = 0.2f, brightness = 0.15f, repeat = 1, yoyo = true, overwrite = true });
                    TweenMax.From(this, 30, new { scaleX = 0.95f, scaleY = 0.95f, ease = new EaseDelegate(Easing.Back.EaseOut) });
                }
                else
                {
                    mc_throbber.PlayAnimation();
                }
            }
        }

        public PlayerVO PlayerVo
        {
            get
            {
                return playerVo;
            }
            set
            {
                playerVo = value;
            }
        }

        public PortraitThrobber AssetThrobber
        {
            get
            {
                return mc_throbber;
            }
            set
            {
            }
        }      

        public AssetBase AssetEmptyIcon
        {
            get
            {
                return mc_emptyIcon;
            }
            set
            {

            }
        }

        /// <summary>
        /// Exposes the inherited empty-slot frame that the constructor fills with the party-room
        /// image.
        /// </summary>
        public BitmapBase AssetEmptyBG
        {
            get
            {
                return mc_emptyBackground;
            }
            set
            {

            }
        }
    
        public MobaChampionPortraitItem()
        {
            mc_emptyBackground.Img = menuMoba.moba_partyRoom_emptyFrame;
            mc_emptyBackground.X = -142;
            mc_emptyBackground.Y = -149;

            mc_emptyIcon = new AssetBase(menuMoba.moba_partyRoom_emptyFrame_icon);
            mc_emptyIcon.Name = "mc_emptyIcon";
            mc_emptyIcon.X = 75;
            mc_emptyIcon.Y = 75;
            mc_emptyBackground.AddChild(mc_emptyIcon);

            // The bounds are measured in this item's own coordinates. The throbber's background is
            // centred on its origin, so adding half the throbber's size moves it onto the border's
            // top-left corner. For example, bounds.X of -150 with a width of 300 gives an X of 0.
            Rectangle bounds = mc_border.GetBounds(this);
            mc_throbber = new PortraitThrobber(bounds.Width, bounds.Height);
            mc_throbber.Name = "mc_throbber";
            mc_throbber.X = bounds.X + mc_throbber.Width * 0.5f;
            mc_throbber.Y = bounds.Y + mc_throbber.Height * 0.5f;
            mc_throbber.Visible = false;
            // Added last so it draws above every other part of the portrait. It starts hidden, so
            // IsReady reads true at first.
            this.AddChild(mc_throbber);

            BitmapHeight = 225;
            mc_starComponentGradient.Visible = false;
            // The constructor hides the icon here, and RefreshData hides it again after the base
            // refresh, whatever that refresh sets.
            MobaIconVisible = false;

            UseBitmapBase = true;
        }

        /// <summary>
        /// Stops the dots and hides the overlay without the ready flash that setting IsReady to
        /// true plays. IsReady reads true afterwards.
        /// </summary>
        public void ReleaseThrobber()
        {
            mc_throbber.ReleaseAnimation();
            mc_throbber.Visible = false;
        }

        protected override void RefreshData()
        {
            base.RefreshData();

            MobaIconVisible = false;
        }

        protected override void RefreshEmptyDisplay()
        {
            base.RefreshEmptyDisplay();
        }
    }
}
