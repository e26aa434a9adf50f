/*
 * Draws a health bar variant that adds a level badge with a circular XP gauge, a player name label
 * and a channeling bar on top of the inherited HUDHealthBar parts. The constructor builds the
 * level holder (frame, gauge sprite, level text), replaces the inherited name label and moves
 * several inherited children. The level, XP, channeling and name setters do nothing when the value
 * is unchanged. The channeling and name setters share the Y offset of the buff, debuff and
 * legendary buff holders: -45 while the channeling bar shows, -35 otherwise, and -18 once the name
 * is cleared. RefreshBar swaps the bar images by CharacterRole but keeps the current fill scales.
 */
using System.Collections.Generic;

using Game;

using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;

namespace UserInterface.Menus.HUD.Controls
{
    class MobaHUDHealthBar : HUDHealthBar, IFastAccess
    {
        int _characterLevel = 0;
        /// <summary>
        /// Full XP frame pixels used only as the source for the gauge arc; the BitmapBase it comes
        /// from is never added to the display list.
        /// </summary>
        BitmapData bd_xpGaugeSource;
        string _playerName = null;
        float _xpPercent = 0;

        Sprite mc_levelHolder;
        BitmapBase mc_levelBg;
        Sprite mc_xpGauge;

        TextBase tf_level;

        public override BuffComponent BuffComponent
        {
            get
            {
                return _buffComponent;
            }
            set
            {
                if (_buffComponent == value) return;
                _buffComponent = value;
            }
        }

        public Sprite AssetLevelHolder
        {
            get
            {
                return mc_levelHolder;
            }
            private set
            {
                // Assignments are ignored, so the property always returns the holder built in the
                // constructor.
                return;
            }
        }

        public int CharacterLevel
        {
            get
            {
                return _characterLevel;
            }
            set
            {
                if (_characterLevel == value) return;
                _characterLevel = value;
                // Because _characterLevel starts at 0, assigning 0 before any other level returns
                // early and leaves tf_level with its initial text.
                tf_level.Text = _characterLevel.ToString();
            }
        }

        public float XpPercent
        {
            get
            {
                return _xpPercent;
            }
            set
            {
                if (_xpPercent == value) return;
                _xpPercent = value;

                // The gauge is cleared and redrawn whole on each change so arcs do not pile up.
                // The sweep is 360 * XpPercent degrees, so 0.25 gives a 90-degree arc and 1 a full
                // circle, drawn from bd_xpGaugeSource with half its width passed as the radius
                // argument.
                mc_xpGauge.Graphics.Clear();
                Draw.DrawArc(bd_xpGaugeSource, bd_xpGaugeSource.Width * 0.5f, 0, 360 * this.XpPercent, true, 5, mc_xpGauge);
            }
        }

        public override bool MeterVisible
        {
            set
            {
                base.MeterVisible = value;
                // Puts the name label back at Y 16, the spot set in the constructor, after the
                // base setter has run.
                this.tf_playerName.Y = 16;
            }
        }

        public override float ChannelingRemainingRatio
        {
            get
            {
                return _channelingRemainingRatio;
            }

            set
            {
                if (_channelingRemainingRatio == value) return;
                _channelingRemainingRatio = value;

                // Only a Player bar with a ratio strictly between 0 and 1 shows the bar, so 0 and
                // 1 both hide it. While it shows, the buff holders move up 10 units to make room.
                if ((CharacterRole == Game.CharacterRole.Player) && (_channelingRemainingRatio < 1f) && (_channelingRemainingRatio > 0f))
                {
                    mc_channelingBarFill.Bitmap.ScaleX = _channelingRemainingRatio;

                    mc_channelingBar.Visible = true;

                    mc_buffsHolder.Y = -45;
                    mc_debuffsHolder.Y = -45;
                    mc_legendaryBuffsHolder.Y = -45;
                }
                else
                {
                    mc_channelingBar.Visible = false;

                    mc_buffsHolder.Y = -35;
                    mc_debuffsHolder.Y = -35;
                    mc_legendaryBuffsHolder.Y = -35;
                }
            }
        }

        public override string PlayerName
        {
            get
            {
                return this._playerName;
            }
            set
            {
                // Off stage the value is dropped without being stored, so setting the same name
                // again once on stage still applies it.
                if (Stage == null) return;

                if (this._playerName == value) return;

                this._playerName = value;
                // A detached label is filled and put back at index 1, and the holders are placed
                // to match the channeling bar's current state.
                if (tf_playerName.Parent == null)
                {
                    this.tf_playerName.Text = this._playerName;
                    this.mc_buffsHolder.Y = this.mc_channelingBar.Visible ? -45 : -35;
                    this.mc_debuffsHolder.Y = this.mc_channelingBar.Visible ? -45 : -35;
                    this.mc_legendaryBuffsHolder.Y = this.mc_channelingBar.Visible ? -45 : -35;
                    AddChildAt(this.tf_playerName, 1);
                }
                else
                {
                    // A null name removes the label, and the holders drop to -18 because the name
                    // row is gone.
                    if (this._playerName == null)
                    {
                        this.tf_playerName.Text = "";
                        RemoveChild(this.tf_playerName);
                        this.mc_buffsHolder.Y = -18;
                        this.mc_debuffsHolder.Y = -18;
                        this.mc_legendaryBuffsHolder.Y = -18;
                    }
                    else
                    {
                        this.tf_playerName.Text = this._playerName;
                        this.tf_playerName.Y = 16;
                        this.mc_legendaryBuffsHolder.Y = this.mc_channelingBar.Visible ? -45 : -35;
                        this.mc_buffsHolder.Y = this.mc_channelingBar.Visible ? -45 : -35;
                        this.mc_debuffsHolder.Y = this.mc_channelingBar.Visible ? -45 : -35;
                    }
                }
            }
        }

        /// <summary>
        /// Both the level holder and the name label go in at child index 1. The label is inserted
        /// second, so it pushes the level holder up to index 2.
        /// </summary>
        public MobaHUDHealthBar(List<HUDCombatText> combatTextPool)
            : base(combatTextPool)
        {
            this.mc_levelHolder = new Sprite();
            this.mc_levelHolder.Name = "mc_levelHolder";
            this.mc_levelHolder.Y = 50;
            this.mc_levelHolder.X = -152;
            this.mc_levelHolder.ScaleX = 1.3f;
            this.mc_levelHolder.ScaleY = 1.3f;

            this.AddChildAt(this.mc_levelHolder, 1);

			// Detaches any name label the base constructor made before it is replaced, so the old
			// one does not stay on screen.
			this.tf_playerName?.Parent?.RemoveChild(this.tf_playerName);

            this.tf_playerName = new TextBase();
            this.tf_playerName.Name = "tf_playerName";
            this.tf_playerName.FontName = "Roboto";
            this.tf_playerName.FontSize = 30;
            this.tf_playerName.Width = 240;
            this.tf_playerName.X = -120;
            this.tf_playerName.Y = 16;
            // Only the buff and debuff holders are placed here. The legendary holder keeps its
            // inherited Y until the channeling or name setters run.
            this.mc_buffsHolder.Y = -35;
            this.mc_debuffsHolder.Y = -35;
            this.AddChildAt(this.tf_playerName, 1);
			
            this.tf_debug.Y = -30;
            this.tf_debug.TextColor = 0xEAECF6;
            this.tf_debug.Filters = Config.TextColors.BasicShadow;

            this.mc_channelingBar.Y = -2;

            this.mc_levelBg = new BitmapBase(menuHUDmoba.hudmoba_hpBar_xpFrame_empty02);
            this.mc_levelBg.Name = "mc_levelBg";
            this.mc_levelBg.Center();
            this.mc_levelHolder.AddChild(this.mc_levelBg);

            // Only the bitmap data is kept; XpPercent draws from it into mc_xpGauge.
            this.bd_xpGaugeSource = new BitmapBase(menuHUDmoba.hudmoba_hpBar_xpFrame_full).Bitmap.BitmapData;

            this.mc_xpGauge = new Sprite();
            this.mc_xpGauge.Name = "mc_xpGauge";
            this.mc_levelHolder.AddChild(this.mc_xpGauge);

            this.tf_level = new TextBase();
            this.tf_level.Name = "tf_level";
            this.tf_level.FontSize = 30;
            this.tf_level.TextColor = 0xEAECF6;
            this.tf_level.Width = 100;
            this.tf_level.X = -50;
            this.tf_level.Y = -1.5f;
            this.mc_levelHolder.AddChild(this.tf_level);

            // Moves the inherited meter holder so that it sits under this layout's larger bar.
            this.mc_snkMeterHolder.X = -123;
            this.mc_snkMeterHolder.Y = 62;
        }

        public override void AddCombatTexts(List<CombatText> combatTexts)
        {
            // Sends every combat text through the shared base routine with the flag set to false.
            AddCombatText(combatTexts, false);
        }

        public override void RefreshBar()
        {
            // The switch and the chipped-fill reset set ScaleX to 1 when they swap images. These
            // saved scales are restored at the end, so the bar keeps showing the current health,
            // shield and chip ratios.
            var barOldScale = this.mc_barFill.Bitmap.ScaleX;
            var barShieldOldScale = this.mc_barShield.Bitmap.ScaleX;
            var barChippedFillOldScale = this.mc_barChippedFill.Bitmap.ScaleX;

            // The default 1.6 applies to Player and to unhandled roles. Enemy and Neutral bars use
            // 0.8 unless they are a WorldBoss.
            var scaledValue = 1.6f;

            this.mc_bar.Visible = true;

            this.mc_barBackground.Img = menuHUD.hud_bar_life_empty01;
            this.mc_barBackgroundNoElement.Img = menuHUD.hud_bar_life_empty01;
            this.mc_barBackground.Center();
            this.mc_barBackgroundNoElement.Center();

            switch (CharacterRole)
            {
                case Game.CharacterRole.Enemy:

                        this.mc_barFill.Img = menuHUD.hud_enemy_lifeBar_full;
                        this.mc_barFill.Bitmap.ScaleX = 1f;
                        this.mc_barFill.Center();
                        Colorize.Tint(this.mc_barChippedFill, 0x0000FF, 20);          
                        scaledValue = CharacterType == Game.HudHealthBarsComponent.HealthBarType.WorldBoss ? 1.6f : 0.8f;
                    
                    break;
                case Game.CharacterRole.Neutral:

                        this.mc_barFill.Img = menuHUD.hud_bar_life_red;
                        this.mc_barFill.Bitmap.ScaleX = 1f;
                        this.mc_barFill.Center();
                        Colorize.Tint(this.mc_barChippedFill, 0xFF0000, 20);           
                        scaledValue = CharacterType == Game.HudHealthBarsComponent.HealthBarType.WorldBoss ? 1.6f : 0.8f;
                    
                    break;
                case Game.CharacterRole.Player:

                        this.mc_barFill.Img = menuHUD.hud_bar_life_green;
                        this.mc_barFill.Bitmap.ScaleX = 1f;
                        this.mc_barFill.Center();
                        Colorize.Tint(this.mc_barChippedFill, 0x00FF00, 35);                
                    
                    break;
                default:
                    // Any other role hides the whole bar, although the scale below is still
                    // applied.
                    this.mc_bar.Visible = false;
                    break;
            }

            this.mc_bar.ScaleX = scaledValue;
            this.mc_bar.ScaleY = scaledValue;

            // The chipped fill gets the white image whatever the role, and then its saved ScaleX
            // is restored below.
            this.mc_barChippedFill.Img = menuHUD.hud_enemy_lifeBar_full_white;
            this.mc_barChippedFill.Bitmap.ScaleX = 1f;
            this.mc_barChippedFill.Center();
            
            this.mc_barFill.Bitmap.ScaleX = barOldScale;
            this.mc_barShield.Bitmap.ScaleX = barShieldOldScale;
            this.mc_barChippedFill.Bitmap.ScaleX = barChippedFillOldScale;
            
        }
    }
}
