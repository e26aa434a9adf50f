/*
 * Builds a champion portrait on top of HUDChampionPortrait. The constructor rearranges the
 * inherited display objects. LoadPortrait later draws the loaded picture, its outline and the
 * death backdrop as the same slanted parallelogram. Health bar colour follows three health bands,
 * and SetAsOpponent mirrors the portrait and hides its bars. The IFastAccess members and buj map
 * field names to integer tokens, handle level 0 here, and pass higher levels to the base class
 * with the level lowered or raised by one.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Newtonsoft.Json;
using System;
using System.Runtime.CompilerServices;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls {
    public partial class MobaHUDChampionPortrait : HUDChampionPortrait, IFastAccess
    {
        /// <summary>
        /// Created in the constructor. LoadPortrait fills its Graphics with the portrait bitmap, so
        /// the picture shows through this shape rather than as a plain bitmap.
        /// </summary>
        [FastAccess(Name = "mc_portraitCanvas")] private Sprite mc_portraitCanvas;
        [FastAccess(Name = "mc_borderCanvas")] private Sprite mc_borderCanvas;
        [FastAccess(Name = "mc_deathBg")] private Sprite mc_deathBg;

        [FastAccess(Name = "tf_timer")] private TextBase tf_timer;

        /// <summary>
        /// Built lazily by buj on its first call. It maps each field key to its local token,
        /// numbered 1 to 6.
        /// </summary>
        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The getter exposes the timer text created in the constructor.
        /// </summary>
        [JsonIgnore, FastAccess(Name = "AssetTimer")]
        public TextBase AssetTimer {
            get => tf_timer;
            private set { }
        }

        /// <summary>
        /// The getter exposes the inherited mc_portrait sprite, which holds the canvases added in
        /// the constructor.
        /// </summary>
        [JsonIgnore, FastAccess(Name = "AssetPortrait")]
        public Sprite AssetPortrait {
            get => mc_portrait;
            private set { }
        }
    }
}
#region Template Methods
namespace UserInterface.Menus.HUD.Controls
{
	partial class MobaHUDChampionPortrait
    {
		/// <summary>
		/// The order matters: the canvases must exist before LoadPortrait draws into them, and the
		/// old death sprite must be detached before its replacement is added to mc_content.
		/// </summary>
		public MobaHUDChampionPortrait() 
		{


			SfxTouchEnd = "";

            mc_sagaBorder.Parent?.RemoveChild(mc_sagaBorder);
            mc_sagaBorder = null;

            mc_portraitCanvas = new Sprite { Name = "mc_portraitCanvas"};
            mc_portrait.AddChild(mc_portraitCanvas);

		    // The bitmap leaves the display list but stays the source that LoadPortrait reads
		    // through mc_portrait.Bitmap.BitmapData for the bitmap fill.
		    mc_portrait.RemoveChild(mc_portrait.Bitmap);
		    mc_portrait.MouseChildren = false;
		    mc_portrait.MouseEnabled = false;


            mc_borderCanvas = new Sprite { Name = "mc_borderCanvas" };
            mc_portrait.AddChild(mc_borderCanvas);


            // The inherited death sprite is swapped for an empty one, so only the backdrop and
            // icon added below appear in it.
            mc_death.Parent.RemoveChild(mc_death);
            mc_death = new Sprite { Name = "mc_death"};
            mc_death.MouseChildren = false;
            mc_death.MouseEnabled = false;
            mc_content.AddChild(mc_death);

            // At scale 0.75 the 312 by 217.5 shape drawn later covers 234 by 163.125, starting at
            // 12, 14.
            mc_deathBg = new Sprite { Name = "mc_deathBg", X = 12, Y=14, ScaleX = 0.75f, ScaleY= 0.75f};
            mc_death.AddChild(mc_deathBg);



            tf_timer = new TextBase {
                Name = "tf_timer", 
                FontName = "Roboto", 
                FontSize = 50,
                Width = 208f,
                X = 68,
                Y = 220,
                SupportsEmbeddedImage = false
            };
            AddChild(tf_timer);



		    var icon = new BitmapBase(menuHUD.hud_icon_death);
            icon.Name = "mc_icon";
		    icon.Center(0.5f);
		    icon.ScaleX = 1.5f;
		    icon.ScaleY = 1.5f;
		    icon.X = 130;
		    icon.Y = 100;
		    mc_death.AddChild(icon);






		    mc_pulse.Visible = false;
		    mc_border.Visible = false;

		    // Shadow and bar move by the same 80, 20 offset, so the shadow stays aligned under the
		    // bar.
		    mc_hpBarShadow.X += 80;
		    mc_hpBarShadow.Y += 20;
		    mc_healthBar.X += 80;
		    mc_healthBar.Y += 20;
            


            tf_timer.Text = "";

                
		}

	}
}
#endregion
#region Inheritance
namespace UserInterface.Menus.HUD.Controls
{
    partial class MobaHUDChampionPortrait
    {
        protected override void RefreshDeathDisplay()
        {
            // Runs after the base call so mc_border ends hidden whatever the base did.
            base.RefreshDeathDisplay();
            mc_border.Visible = false;
        }
        public override void RefreshHealthBarDisplay(bool isHalfSpeed = false)
        {
            // Thresholds: 0.66 or more is green, between 0.33 and 0.66 exclusive is yellow, 0.33
            // or less is red. For example, 0.5 gives yellow and exactly 0.33 gives red. Each test
            // also requires a different current image, so a bar already in the right colour is
            // left untouched.
            if (mc_healthBar.Img != menuHUD.hud_bar_life_green && HealthPercent >= 0.66f)
            {
                mc_healthBar.Img = menuHUD.hud_bar_life_green;
            }
            else if (mc_healthBar.Img != menuHUD.hud_bar_life_yellow && HealthPercent < 0.66f && HealthPercent > 0.33f)
            {
                mc_healthBar.Img = menuHUD.hud_bar_life_yellow;
            }
            else if (mc_healthBar.Img != menuHUD.hud_bar_life_red && HealthPercent <= 0.33f)
            {
                mc_healthBar.Img = menuHUD.hud_bar_life_red;
            }
            mc_pulse.Visible = false;
        }
        /// <summary>
        /// The empty body means the base buff handling never runs for this portrait.
        /// </summary>
        public override void RefreshBuffs(Game.BuffComponent buffs)
        {

        }


        public void SetAsOpponent()
        {//if opponent, portrait should be mirrored
            // The sign flips on every call. The block below runs only when the result is negative,
            // and nothing here restores the hidden bars or moved positions.
            mc_portrait.ScaleX = -mc_portrait.ScaleX;
	        mc_death.ScaleX = -mc_death.ScaleX;

            if (mc_portrait.ScaleX<0)
            {

                mc_hpBarShadow.Visible = false;
                mc_healthBar.Visible = false;

                mc_death.X = 25f;


                // tf_timer is a child of this control, not of mc_portrait, so it is not mirrored
                // and is placed directly.
                tf_timer.X = -248;
                tf_timer.Y = 205f;

            }
        }



        protected async override void LoadPortrait()
        {

            var res = await mc_portrait.Load(_portrait);
            
            if (!res.Success)
            {
                tf_debug.Visible = true;

                // With an Element that prints as Fire, this loads
                // heroPortraits/placeholder/default_fire.png. The result of this second load is
                // not checked.
                await mc_portrait.Load(string.Format("{0}placeholder/default_{1}.png", "heroPortraits/", Element.ToString().ToLower()));
            }
            else
            {
                tf_debug.Visible = false;
            }



            //round borders
            var graph = mc_portraitCanvas.Graphics;
            const float scale = 1.65f;

            const float width = 312;
            const float height = 217.5f;

            // Top edge runs from 0 to width minus shape, 197. Bottom edge runs from 115 to 312.
            // Both are 197 long, so the outline is a parallelogram leaning right.
            const float shape = 115;


            // The matrix scales the bitmap by 1.65 and shifts it by -15, -60, so a cropped,
            // enlarged region fills the shape. The fourth argument turns repeating off.
            graph.BeginBitmapFill(mc_portrait.Bitmap.BitmapData, Matrix.ScaleTranslationMatrix(new Vector3(scale, scale, 1f), new Vector3(-15, -60, 0)), false);
            graph.MoveTo(0f, 0f);
            graph.LineTo(width - shape, 0f);
            graph.LineTo(width, height);
            graph.LineTo(shape, height);
            graph.LineTo(0f, 0f);
            graph.EndFill();



            var graphBorder = mc_borderCanvas.Graphics;
            graphBorder.Clear();
            graphBorder.BeginFill(Color32.FromARGB(0x00000000));
            graphBorder.LineStyle(Color32.FromARGB(0xff000000), 3.5f); // alpha 0 does not work, it just won't draw a color 
            graphBorder.EnableAntiAliasing = true;
            graphBorder.MoveTo(0, 0f);
            graphBorder.LineTo(width - shape, 0f);
            graphBorder.LineTo(width, height);
            graphBorder.LineTo(shape, height);
            graphBorder.LineTo(0, 0f);
            graphBorder.EndFill();


            //make border shape
            var graphDeathBg = mc_deathBg.Graphics;
            graphDeathBg.Clear();
            // The 0xaa alpha gives a partly transparent grey backdrop behind the death icon.
            graphDeathBg.BeginFill(Color32.FromARGB(0xaa333333));
            graphDeathBg.MoveTo(0f, 0f);
            graphDeathBg.LineTo(width - shape, 0f);
            graphDeathBg.LineTo(width, height);
            graphDeathBg.LineTo(shape, height);
            graphDeathBg.LineTo(0f, 0f);
            graphDeathBg.EndFill();
        }



        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Level counts steps up the class chain. Level 0 is this class, and anything else is
            // passed to the base with the level lowered by one.
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            switch (token)
            {
                case 1:
                    mc_portraitCanvas = (Sprite)value;
                    break;
                case 2:
                    mc_borderCanvas = (Sprite)value;
                    break;
                case 3:
                    mc_deathBg = (Sprite)value;
                    break;
                case 4:
                    tf_timer = (TextBase)value;
                    break;
                case 5:
                    // Tokens 5 and 6 go to the base members, not to the properties declared here.
                    base.AssetTimer = (TextBase)value;
                    break;
                case 6:
                    base.AssetPortrait = (Sprite)value;
                    break;
                default:
                    throw new FastAccessException(token);
            }
        }
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                // Mirrors SetFastValue: a nonzero level is resolved by the base with the level
                // lowered by one.
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            switch (token)
            {
                case 1:
                    return mc_portraitCanvas;
                case 2:
                    return mc_borderCanvas;
                case 3:
                    return mc_deathBg;
                case 4:
                    return tf_timer;
                case 5:
                    return base.AssetTimer;
                case 6:
                    return base.AssetPortrait;
                default:
                    throw new FastAccessException(token);
            }
        }
        /// <summary>
        /// Synchronized on a static method locks the type, so two threads cannot both build the
        /// map.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int buj(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(6)
                {
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.MobaHUDChampionPortrait", "mc_portraitCanvas"), 1 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.MobaHUDChampionPortrait", "mc_borderCanvas"), 2 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.MobaHUDChampionPortrait", "mc_deathBg"), 3 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.MobaHUDChampionPortrait", "tf_timer"), 4 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.MobaHUDChampionPortrait", "AssetTimer"), 5 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.MobaHUDChampionPortrait", "AssetPortrait"), 6 }
                };
            }
            int num;
            // A key not in this class is looked up through HUDChampionPortrait.byg with the level
            // raised by one.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out num))
            {
                num = HUDChampionPortrait.byg(fastTokenKey, level + 1);
            }
            else
            {
                // A local hit packs the level into the top byte. For example, tf_timer at level 2
                // gives 4 | (2 << 24), which is 33554436.
                num |= level << 24;
            }
            return num;
        }
    }
}
#endregion
