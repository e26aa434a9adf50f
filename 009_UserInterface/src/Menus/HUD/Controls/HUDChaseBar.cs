/*
 * Draws the chase-mode progress track: an empty bar with a filled bar over it, a glow at the
 * fill's leading edge, a boss icon riding that edge, a crystal icon and barricade markers. The
 * constructor builds every part inside one sprite and records the native widths that later layout
 * relies on. Percent then rescales the fill and moves the glow and boss icon with it, while
 * AddBarricade places markers along the native fill width. Background, objective text and content
 * container come from HUDObjectives.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using System.Runtime.CompilerServices;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
    /// <summary>
    /// This is the chase mode objective - pivot, destination and barricades
    /// </summary>
    [FastAccessFields]
    public class HUDChaseBar : HUDObjectives, IFastAccess
    {
        #region variables & properties

        protected float _barWidth;
        protected float _barFullWidth;

        protected float _percent;
        protected float _glowWidth;

        protected int _barricades;

        protected Sprite mc_bar;
        protected AssetBase mc_pivot;
        protected AssetBase mc_dest;
        protected Sprite mc_barricadeHolder;
        protected AssetBase mc_glow;
        protected AssetBase mc_barFull;
        protected AssetBase mc_barEmpty;

        public virtual float Percent
        {
            get { return _percent; }
            set
            {
                // Unchanged values return early, so repeated assignments skip the relayout.
                if (_percent == value)
                    return;

                _percent = value;
                mc_barFull.ScaleX = _percent;
                // Centres the boss icon horizontally on the end of the scaled fill.
                mc_pivot.X = mc_barFull.Width + mc_pivot.Width * -0.5f;

                // When the fill is narrower than the glow's native width, the glow shrinks to the
                // fill's width; otherwise it returns to native scale. Example: a native glow of 40
                // and a fill of 25 give a glow width of 25 at X 0.
                if (mc_barFull.Width <= _glowWidth)
                    mc_glow.Width = mc_barFull.Width;
                else
                    mc_glow.ScaleX = 1.0f;

                // Right-aligns the glow with the end of the fill.
                mc_glow.X = mc_barFull.Width - mc_glow.Width;
            }
        }

        public int Barricades
        {
            get { return _barricades; }
            set
            {
                _barricades = value;
            }
        }
        #endregion

        public HUDChaseBar()
            : base()
        {
            mc_background.ResizedHeight = 220;
            tf_objectives.Y = 35f;

            mc_bar = new Sprite();
            mc_bar.Name = "mc_bar";
            mc_content.AddChild(mc_bar);

            mc_barEmpty = new AssetBase(menuHUD.hud_chase_bar_empty, 0.5f);
            mc_barEmpty.Name = "mc_barEmpty";
            mc_barEmpty.ScaleX = 2f;
            mc_barEmpty.ScaleY = 2f;
            // A Y of minus half the height centres each part vertically on mc_bar's origin.
            mc_barEmpty.Y = mc_barEmpty.Height * -0.5f;
            mc_bar.AddChild(mc_barEmpty);

            mc_barFull = new AssetBase(menuHUD.hud_chase_bar_full);
            mc_barFull.Name = "mc_barFull";
            // Taken from the filled bar at native scale, which is the track AddBarricade positions
            // against.
            _barWidth = mc_barFull.Width;
            mc_barFull.Y = mc_barFull.Height * -0.5f;
            // Shifts the doubled empty bar left so that its right end lines up with the filled
            // bar's right end.
            mc_barEmpty.X = -(mc_barEmpty.Width - mc_barFull.Width);
            mc_bar.AddChild(mc_barFull);
            _barFullWidth = mc_barFull.Width;

            mc_glow = new AssetBase(menuHUD.hud_chase_bar_progress);
            mc_glow.Name = "mc_glow";
            mc_glow.Y = mc_glow.Height * -0.5f;
            mc_glow.X = mc_barFull.Width - mc_glow.Width;
            // Native glow width, the threshold that Percent compares the fill width against.
            _glowWidth = mc_glow.Width;
            mc_bar.AddChild(mc_glow);

            mc_dest = new AssetBase(menuHUD.hud_chase_icon_crystal);
            mc_dest.Name = "mc_dest";
            mc_dest.Y = mc_dest.Height * -0.5f;
            mc_dest.X = 298.0f;
            mc_bar.AddChild(mc_dest);

            mc_barricadeHolder = new Sprite();
            mc_barricadeHolder.Name = "mc_barricadeHolder";
            // Added before the boss icon, so the icon draws over the barricade markers.
            mc_bar.AddChild(mc_barricadeHolder);

            mc_pivot = new AssetBase(menuHUD.hud_chase_icon_boss);
            mc_pivot.Name = "mc_pivot";
            // Puts the icon's bottom on the bar's centre line, so it stands above the track.
            mc_pivot.Y = -mc_pivot.Height;
            mc_pivot.X = mc_barFull.Width + mc_pivot.Width * -0.5f;
            mc_bar.AddChild(mc_pivot);


            mc_bar.X = -40;
            mc_bar.Y = 130;
        }

        public virtual void AddBarricade(float ratio)
        {
            var block = new AssetBase(menuHUD.hud_chase_icon_block);
            block.Name = "mc_barricade";
            block.Y = -block.Height * 0.5f;
            // The ratio is a fraction of the native fill width, and the marker is centred on that
            // point: a width of 300, a ratio of 0.5 and a marker width of 20 give X 140.
            block.X = _barWidth * ratio - block.Width * 0.5f;
            mc_barricadeHolder.AddChild(block);

            _barricades++;
        }
    }
}
