/*
 * A tab button that adds a small icon and a separator next to its label. Selecting the tab tints
 * the icon, and locking it hides both the icon and the separator. PlayVFX runs an unlock reveal:
 * it hides every part, fades and scales each one back in after a delay, and adds a one-shot
 * effect. That effect is swapped out if PlayVFX runs again, and it is detached by ReleaseVFX,
 * which Dispose calls after the base cleanup.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.CommonButtons
{
    class CommonButtonTabWithIcon : CommonTabButton
    {
        BitmapBase mc_icon;
        BitmapBase mc_separator;

        VFXBase mc_vfx;

        /// <summary>
        /// Reading this always gives false, and assigning any value, true or false, replays the
        /// unlock reveal.
        /// </summary>
        public bool DerbugShowUnlockVfx
        {
            get { return false; }
            set { PlayVFX(); }
        }

        public VFXBase VFXAsset { get { return mc_vfx; } }

        public override bool IsSelected
        {
            get { return base.IsSelected; }
            set
            {
                base.IsSelected = value;
                if (mc_icon != null)
                    Colorize.Tint(mc_icon, value ? 0xeaecf6 : (uint)0xa1bffe, 100);
            }
        }

        public BitmapBase AssetIcon { get { return mc_icon; } }

        public override bool IsUnlocked
        {
            get { return base.IsUnlocked; }
            set
            {
                base.IsUnlocked = value;
                // There is no null check here, so this setter relies on the constructor having
                // already created the icon and the separator.
                mc_icon.Visible = mc_separator.Visible = value;
            }
        }

        public CommonButtonTabWithIcon()
            : base()
        {
            mc_icon = new BitmapBase("_loaded/gear/runes/Rune_Energy.png");
            mc_icon.Name = "Icon";
            mc_icon.X = 68;
            mc_icon.Y = 52;
            // A scale of 0.4 is the resting size that PlayVFX tweens the icon back to.
            mc_icon.ScaleX = mc_icon.ScaleY = 0.4f;
            mc_icon.Center(0.5f);

            mc_content.AddChild(mc_icon);

            mc_separator = new BitmapBase(menuWorldMap_v2.worldmap_set_separator_button);
            mc_separator.Name = "separator";
            mc_separator.X = 112;
            mc_separator.Y = 54;

            mc_separator.Center(0.5f);

            mc_content.AddChild(mc_separator);

            Textfield.X = 130;
            // For Modern Standard Arabic the label is right-aligned; every other language is
            // left-aligned.
            Textfield.Align = LocalizationManager.CurrentLanguage == LanguageInfo.ArabicModernStandard ? TextFormatAlign.RIGHT : TextFormatAlign.LEFT;
        }

        public override void Dispose()
        {
            base.Dispose();

            ReleaseVFX();
        }
        
        public void PlayVFX()
        {
            // All four parts start invisible so that the delayed tweens below are the only thing
            // that reveals them.
            AssetSelected.Alpha = 0f;
            mc_icon.Alpha = 0f;
            Textfield.Alpha = 0f;
            mc_separator.Alpha = 0f;

            mc_icon.ScaleX = mc_icon.ScaleY = 0.6f;
            Textfield.ScaleX = Textfield.ScaleY = 1.2f;
            mc_separator.ScaleX = mc_separator.ScaleY = 1.2f;

            // The highlight starts 100 earlier than the rest, so it appears first. The icon then
            // shrinks from 0.6 back to 0.4, while the label and separator shrink from 1.2 to 1,
            // all fading in over 500.
            TweenLite.To(AssetSelected, 500, new TweenLiteArgs(alpha: 1f, delay: 1500, owner: this));
            TweenLite.To(mc_icon, 500, new TweenLiteArgs(scaleX: 0.4f, scaleY: 0.4f, alpha: 1f, delay: 1600, owner: this));
            TweenLite.To(Textfield, 500, new TweenLiteArgs(scaleX: 1f, scaleY: 1f, alpha: 1f, delay: 1600, owner: this));
            TweenLite.To(mc_separator, 500, new TweenLiteArgs(scaleX: 1f, scaleY: 1f, alpha: 1f, delay: 1600, owner: this));

            // Any earlier effect is detached before a new one is made, so replaying never stacks
            // effects.
            mc_vfx?.Parent?.RemoveChild(mc_vfx);

            mc_vfx = new VFXBase("3d/VFX/menus/worldmap/vfx_menus_worldmap_board_unlock_button.bdae");
            mc_vfx.Loop = false;
            mc_vfx.ReleaseMode = VFXManager.ReleaseMode.DELETE;
            mc_vfx.Name = "mc_vfx";
            mc_vfx.X = 163;
            mc_vfx.Y = 45;

            mc_content.AddChild(mc_vfx);
        }

        public void ReleaseVFX()
        {
            // Calling this with no effect present, or twice in a row, does nothing.
            if (mc_vfx == null)
                return;

            mc_vfx?.Parent?.RemoveChild(mc_vfx);
            mc_vfx = null;
        }
    }
}
