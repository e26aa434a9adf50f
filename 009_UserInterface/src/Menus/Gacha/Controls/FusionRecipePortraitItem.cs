/*
 * Gives the champion portrait a fusion-recipe look. The constructor replaces the selection layer's
 * content with a scaled glow, inserts a translucent gray overlay and adds a hidden news icon to
 * the holder. IsGrayedOut shows or hides the overlay, and ShowRedDot shows or hides the icon while
 * starting or releasing its animation.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.CommonMisc;
using UserInterface.Utilities;

namespace UserInterface.Menus.Gacha.Controls
{
    public class FusionRecipePortraitItem : UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem, UserInterface.Components.Interfaces.IHasRedDot
    {
        public bool IsGrayedOut
        {
            set
            {
                // The backing field and the overlay's visibility change together, so the getter
                // matches what is drawn.
                _isGrayedOut = value;
                this.mc_grayedOut.Visible = value;
            }
            get
            {
                return _isGrayedOut;
            }
        }

        public UserInterface.Controls.CommonMisc.NewsIcon AssetRedDot
        {
            set
            {
                // Only the reference changes; the new icon is not added to the holder, so
                // ShowRedDot then acts on whichever object was assigned.
                this.mc_newsIcons = value;
            }
            get
            {
                return this.mc_newsIcons;
            }
        }

        public bool ShowRedDot
        {
            set
            {
                this.mc_newsIcons.Visible = value;
                // The animation starts only when the dot is shown and is released when it is
                // hidden; the getter reads visibility alone.
                if (value)
                {
                    this.mc_newsIcons.PlayAnimation();
                }
                else
                {
                    this.mc_newsIcons.ReleaseAnimation();
                }
            }
            get
            {
                return this.mc_newsIcons.Visible;
            }
        }

        public FusionRecipePortraitItem()
        {
            // Empties the selection layer so the fusion glow added below is its only child.
            mc_selected.RemoveAllChildren();
            mc_selectedIcon.Img = UserInterface.Assets.menuFusion.fusion_selectionGlow;
            mc_selectedIcon.ScaleX = 1.45f;
            mc_selectedIcon.ScaleY = 1.45f;
            mc_selectedIcon.X = 54f;
            mc_selectedIcon.Y = 53f;
            mc_selected.AddChild(mc_selectedIcon);

            mc_grayedOut = Draw.DrawRectangle(241, 255, 0x282A35, null);
            mc_grayedOut.Name = "mc_grayedOut";
            mc_grayedOut.Alpha = 0.85f;
            // Inserting at the selection layer's index puts the overlay just beneath it, so the
            // selection glow stays visible over a grayed-out portrait.
            mc_holder.AddChildAt(mc_grayedOut, mc_holder.GetChildIndex(mc_selected));

            mc_newsIcons = new NewsIcon(NewsIconType.New);
            mc_newsIcons.Name = "icon_news";
            mc_newsIcons.X = 230.0f;
            mc_newsIcons.Y = 10.0f;
            mc_newsIcons.ScaleX =  1.8f;
            mc_newsIcons.ScaleY = 1.8f;
            mc_newsIcons.MouseChildren = false;
            mc_newsIcons.MouseEnabled = false;
            // Starts hidden, so ShowRedDot reads false until it is set.
            mc_newsIcons.Visible = false;
            mc_holder.AddChild(mc_newsIcons);
            SfxTouchEnd = null;
        }

        private Sprite mc_grayedOut;
        private UserInterface.Controls.CommonMisc.NewsIcon mc_newsIcons;
    }
}
