/*
 * Shows a tutorial tip: a nine-slice speech background, a glow strip, a portrait, the tip text and
 * an optional continue prompt, faded in and out with alpha tweens of duration 350. Setting
 * StringID sizes the background to the text and moves the glow under it. Show parses
 * TextPositionParams into a vertical band and offsets, places the control and the prompt, then
 * fades in. Hide clears the parsed values and fades out. GetOppositePosition answers from the band
 * Show stored, so its result depends on whether Show or Hide ran last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Components;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Aspects;
using Game;

namespace UserInterface.Controls.Tutorial
{
    public class TutorialTip : Ixtarex.Engine.UI.Controls.Control
    {
///////////////////////////////////////////////////////////////////////////////
////////////////////////// PROPERTIES /////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
        #region Properties
        public string StringID
        {
            get { return tf_tip.StringID; }
            set 
            { 
                tf_tip.StringID = value;
                // Height is the text height plus 130, and Y centres the background on 164; a text
                // height of 100 gives height 230 and Y = -115 + 164 = 49.
                this.mc_background.ResizedHeight = (float)tf_tip.TextHeight + 130;
                this.mc_background.Y = this.mc_background.ResizedHeight * -0.5f + 164;
                // Keeps the glow 50 above the background's bottom edge after each resize.
                this.mc_glow.Y = this.mc_background.Y + mc_background.Height - 50f;
            }
        }

        public string[] TextPositionParams { get; set; }
        public bool IsHUDStep { get; set; }

        public bool ShowClickAnywhere
        {
            get { return tf_clickAnywhere.Visible; }
            set { tf_clickAnywhere.Visible = value; }
        }
        #endregion

        private string _textPosition;
        private int _textOffsetX;
        private int _textOffsetY;
        /// <summary>
        /// Entries in TextPositionParams that match these select the band; other entries are
        /// checked for X: and Y: offsets.
        /// </summary>
        private string[] _positionValues = { "Top", "Middle", "Bottom" };

        [FastAccess]
        private TextBase tf_clickAnywhere;
        [FastAccess]
        private TextBase tf_tip;
        [FastAccess]
        private BitmapBase mc_portrait;
        [FastAccess]
        private NineSliceBase mc_background;
        [FastAccess]
        private BitmapBase mc_glow;

///////////////////////////////////////////////////////////////////////////////
////////////////////////// INIT ///////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
        public TutorialTip()
        {
            Visible = true;
            // Starts fully transparent; Show tweens Alpha to 1.
            Alpha = 0;

            // Tooltip background
            this.mc_background = new NineSliceBase(menuTutorial.tutorial_bark, 1100, 220, 2);
            this.mc_background.Name = "mc_background";
            this.mc_background.X = 50;
            this.mc_background.Y = -55;
            this.AddChild(this.mc_background);

            //Glow fx
            this.mc_glow = new BitmapBase(menuTutorial.tutorial_glow);
            this.mc_glow.Name = "mc_glow";
            this.mc_glow.X = 0f;
            this.mc_glow.Y = 115;
            this.mc_glow.Width = this.mc_background.Width;
            this.AddChild(this.mc_glow);

            //Portrait (Boon)
            this.mc_portrait = new BitmapBase(menuTutorial.tutorial_boonSister);
            this.mc_portrait.Name = "mc_portrait";
            this.mc_portrait.X = -120f;
            this.mc_portrait.Y = -100f;
            this.AddChild(this.mc_portrait);

            // Tooltip text
            this.tf_tip = new TextBase();
            this.tf_tip.Name = "tf_tip";
            this.tf_tip.X = 180f;
            this.tf_tip.Y = 160f;

            this.tf_tip.FontName = "Roboto";
            this.tf_tip.FontSize = 40;
            this.tf_tip.TextColor = 10600446;
            this.tf_tip.Width = 900f;
            this.tf_tip.UseDefaultShadow = false;
            this.tf_tip.Multiline = true; 
            this.tf_tip.AntiSpillType = AntiSpillType.AA_NORMAL;

            AddChild(this.tf_tip);

            //Click anywhere
            this.tf_clickAnywhere = new TextBase();
            this.tf_clickAnywhere.Name = "tf_clickAnywhere";
            this.tf_clickAnywhere.X = 180f;
            this.tf_clickAnywhere.Y = 480;
            this.tf_clickAnywhere.Width = 900f;
            this.tf_clickAnywhere.FontName = "BebasNeue";
            this.tf_clickAnywhere.FontSize = 60;

            this.tf_clickAnywhere.TextColor = 0xEAECF6;

            // The prompt follows the input device: a gamepad at index 0 takes priority over
            // keyboard support, and the tap prompt is the fallback. This is chosen once, at
            // construction.
            if (Ixtarex.Engine.InputManager.IsGamepadConnected(0))
            {
                this.tf_clickAnywhere.StringID = "tutorialwin.moba_tap_to_continue_Ctrl";
            }
            else if (RootManager.IsKeyboardSupport)
            {
                this.tf_clickAnywhere.StringID = "tutorialwin.moba_tap_to_continue_win";
            }
            else
            {
                this.tf_clickAnywhere.StringID = "tutorial.tap_to_continue";
            }
            
            // The 2x2 hit rectangle sits far from where the text is drawn, so the prompt is not
            // hit at its visible position.
            this.tf_clickAnywhere.HitRect = new Rectangle(-10000, -10000, 2, 2);
            this.tf_clickAnywhere.UseDefaultShadow = true;
            this.tf_clickAnywhere.Visible = false;
            AddChild(this.tf_clickAnywhere);

            this.HitRect = new Rectangle(-10000, -10000, 2, 2);

            // The portrait swap waits until the control is added to the stage, because the region
            // check needs Stage.World.
            this.AddedToStage += OnAdded;
        }

        void OnAdded(object sender, EventArgs e)
        {
            if (PlayerProfileWorldExt.IsChina(Stage.World, false))
            {
                // Chinese
                this.mc_portrait.Img = menuTutorial.tutorial_boonSister_chinese;
            }
        }
///////////////////////////////////////////////////////////////////////////////
////////////////////////// METHODS ////////////////////////////////////////////
///////////////////////////////////////////////////////////////////////////////
#region public methods
        public override void Show()
        {
            // Offsets and band are reset on every Show, so values from an earlier params list do
            // not carry over.
            _textOffsetX = 0;
            _textOffsetY = 0;
            _textPosition = "";
                            
            //Parse positional parameters from level data if any
            if (TextPositionParams != null)
            {
                foreach (var parameter in TextPositionParams)
                {
                    if (_positionValues.Contains(parameter))
                    {
                        // If several band keywords appear, the last one wins.
                        _textPosition = parameter;
                    }
                    else if (parameter.IndexOf("X:") >= 0)
                    {
                        // Remove(0, 2) strips the first two characters, so "X:-40" gives -40. A
                        // remainder that is not a number makes Convert.ToInt32 throw.
                        _textOffsetX = Convert.ToInt32(parameter.Remove(0, 2));
                    }
                    else if (parameter.IndexOf("Y:") >= 0)
                    {
                        _textOffsetY = Convert.ToInt32(parameter.Remove(0, 2));
                    }
                }
            }
                            
            // X is 530 plus the offset; with params {"Bottom", "X:20", "Y:-30"} the tip lands at
            // (550, 820).
            this.X = 530 + _textOffsetX;
            switch (_textPosition)
            {
                case "Top":
                    this.Y = 120 + _textOffsetY;
                    // For Top and Middle, the prompt goes 10 below the background's bottom edge.
                    this.tf_clickAnywhere.Y = this.mc_background.Y + mc_background.Height + 10;
                    break;
                case "Middle":
                    this.Y = 380 + _textOffsetY;
                    this.tf_clickAnywhere.Y = this.mc_background.Y + mc_background.Height + 10;
                    break;
                case "Bottom":
                    this.Y = 850 + _textOffsetY;
                    // For Bottom, the prompt's Y is 10 above the background's top edge.
                    this.tf_clickAnywhere.Y = this.mc_background.Y - 10;
                    break;
                default:
                    // With no band given, HUD steps use Bottom and others use Top, but
                    // _textPosition stays empty.
                    if (IsHUDStep)
                    {
                        goto case "Bottom";
                    }
                    goto case "Top";
            }
            Tween.To(this, 350f, new { Alpha = 1 });
        }
        public override void Hide()
        {
            _textOffsetX = 0;
            _textOffsetY = 0;
            _textPosition = "";
            
            // Hide clears the band, so a later GetOppositePosition falls back to the IsHUDStep
            // rule.
            Tween.To(this, 350f, new { Alpha = 0 });
        }
        public string GetOppositePosition()
        {
            // Bottom maps to Top. Every other case, including Top, Middle and empty, gives Top for
            // HUD steps and Bottom otherwise.
            if (_textPosition == "Bottom")
            {
                return "Top";
            }
            return IsHUDStep ? "Top" : "Bottom";
        }
#endregion
    }
}
