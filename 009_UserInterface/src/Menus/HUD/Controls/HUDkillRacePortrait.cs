/*
 * Adapts the inherited champion portrait for the kill-race score frame. It draws the hero image
 * through a slanted four-sided canvas instead of the plain bitmap, and swaps in its own death
 * overlay with a centred icon. The pulse, border, selection and health bar are hidden, and the
 * buff and health refresh overrides keep them that way. LoadPortrait fills the canvas once the
 * image, or a placeholder, has loaded. SetAsOpponent mirrors the image and the death overlay.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Components;
using UserInterface.Assets;
using UserInterface.Managers;
using Ixtarex.Aspects;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDkillRacePortrait : HUDChampionPortrait
    {
        #region Public
        public Sprite AssetPortrait
        {
            get { return this.mc_portrait; }
            private set { }
        }
        #endregion

        #region Constructor
        public HUDkillRacePortrait()
        {
            this.mc_portraitCanvas = new Sprite();
            this.mc_portraitCanvas.Name = "mc_portraitCanvas";
            this.mc_portrait.AddChild(this.mc_portraitCanvas);
            // The bitmap leaves the display list but stays the fill source, so only the clipped
            // canvas shows it.
            this.mc_portrait.RemoveChild(this.mc_portrait.Bitmap);
            this.mc_portrait.MouseChildren = false;
            this.mc_portrait.MouseEnabled = false;

            this.mc_borderCanvas = new Sprite();
            this.mc_borderCanvas.Name = "mc_borderCanvas";
            this.mc_portrait.AddChild(this.mc_borderCanvas);
            // The inherited death overlay is detached from its parent and replaced by a new sprite
            // in mc_content.
            this.mc_death.Parent.RemoveChild(this.mc_death);
            this.mc_death = new Sprite();
            this.mc_death.Name = "mc_death";
            this.mc_death.MouseChildren = false;
            this.mc_death.MouseEnabled = false;
            this.mc_content.AddChild(this.mc_death);
            this.mc_deathBg = new Sprite();
            this.mc_deathBg.Name = "mc_deathBg";
            this.mc_deathBg.X = 12;
            this.mc_deathBg.Y = 14;
            this.mc_deathBg.ScaleX = 0.75f;
            this.mc_deathBg.ScaleY = 0.75f;
            this.mc_death.AddChild(this.mc_deathBg);
            this.mc_selected.Visible = false;

            BitmapBase mc_icon = new BitmapBase(menuHUD.hud_icon_death);
            mc_icon.Name = "mc_icon";
            // The icon is centred on its own midpoint before scaling, so the 1.5 scale grows it
            // around the point 130, 100.
            mc_icon.Center(0.5f);
            mc_icon.ScaleX = 1.5f;
            mc_icon.ScaleY = 1.5f;
            mc_icon.X = 130;
            mc_icon.Y = 100;
            this.mc_death.AddChild(mc_icon);

            this.mc_pulse.Visible = false;
            this.mc_border.Visible = false;
            // The bar and its shadow move by the same 80, 20 offset so they stay aligned, though
            // both start hidden.
            this.mc_hpBarShadow.X += 80;
            this.mc_hpBarShadow.Y += 20;
            this.mc_healthBar.X += 80;
            this.mc_healthBar.Y += 20;
            this.mc_pulse.Visible = false;
            this.mc_healthBar.Visible = false;
            this.mc_hpBarShadow.Visible = false;
            this.mc_death.Visible = false;
        }
        #endregion

        #region Overrides
        protected override void RefreshDeathDisplay()
        {
            // The base refresh runs first, then the border is hidden, so it stays hidden whatever
            // the base set.
            base.RefreshDeathDisplay();
            this.mc_border.Visible = false;
        }

        /// <summary>
        /// Does not call the base, so the health bar is never refreshed here; only the pulse is
        /// hidden.
        /// </summary>
        public override void RefreshHealthBarDisplay(bool isHalfSpeed = false)
        {
            this.mc_pulse.Visible = false;
        }

        /// <summary>
        /// Left empty so that no buffs are shown on this portrait.
        /// </summary>
        public override void RefreshBuffs(BuffComponent buffs)
        {
        }

        /// <summary>
        /// Negating ScaleX mirrors both sprites. Calling this twice flips them back, but the death
        /// X of 25 set below remains.
        /// </summary>
        public void SetAsOpponent()
        {
            this.mc_portrait.ScaleX = -this.mc_portrait.ScaleX;
            this.mc_death.ScaleX = -this.mc_death.ScaleX;

            // After one call from a default positive scale, ScaleX is negative, so the death
            // overlay shifts to X 25.
            if(this.mc_portrait.ScaleX < 0)
            {
                this.mc_death.X = 25; 
            }
        }

        protected override async void LoadPortrait()
        {
            // If this load fails, the debug text is shown and an element-based placeholder is
            // loaded instead. The path has the form heroPortraits/placeholder/default_ followed by
            // the lower-case element name and .png.
            var result = await this.mc_portrait.Load(this._portrait);
            if (result.Success)
            {
                tf_debug.Visible = false;
            }
            else
            {
                tf_debug.Visible = true;
                await this.mc_portrait.Load(string.Format("{0}placeholder/default_{1}.png", "heroPortraits/", Element.ToString().ToLower()));
            }

            int scale = 150;
            float canvasWidth = 291.2f;
            float canvasHeight = 161f;
            float canvasBottomTrim = 97f;
            // The bitmap is scaled to 150 percent and offset by 10, -70, without repeating, before
            // the outline is traced.
            this.mc_portraitCanvas.Graphics.BeginBitmapFill(this.mc_portrait.Bitmap.BitmapData, Matrix.ScaleTranslationMatrix(new Vector3(scale / 100f, scale / 100f, 1f), new Vector3(10f, -70f, 0f)), false);
            this.mc_portraitCanvas.Graphics.MoveTo(0, 0);
            // The outline runs (0,0), (194.2,0), (291.2,161), (97,161). This is a parallelogram
            // whose sides slant right by the 97 trim.
            this.mc_portraitCanvas.Graphics.LineTo(canvasWidth - canvasBottomTrim, 0);
            this.mc_portraitCanvas.Graphics.LineTo(canvasWidth, canvasHeight);
            this.mc_portraitCanvas.Graphics.LineTo(canvasBottomTrim, canvasHeight);
            this.mc_portraitCanvas.Graphics.LineTo(0, 0);
            this.mc_portraitCanvas.Graphics.EndFill();
        }
        #endregion

        #region Members
        private Sprite mc_portraitCanvas;
        private Sprite mc_borderCanvas;
        private Sprite mc_deathBg;
        #endregion
    }
}
