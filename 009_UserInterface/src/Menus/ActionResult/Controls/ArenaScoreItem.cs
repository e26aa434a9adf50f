/*
 * Draws one side of an arena result: a background, a champion portrait on a colored square, the
 * player name, a level line, and a trophy count with the score change. The constructor builds and
 * positions every child once, and data then arrives through properties. Setting AsyncPvpVo
 * refreshes the portrait, name and level. ScoreDifference writes the trophy line from that same
 * object, so the object has to be assigned first or the difference is ignored.
 */
using System;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Components;
using UserInterface;
using UserInterface.Controls.CommonMisc;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Config;

namespace UserInterface.Menus.ActionResult.Controls
{
    public class ArenaScoreItem : Sprite
    {
        #region Members

        private int _scoreDifference;
        /// <summary>
        /// While this is null, RefreshDisplay and the ScoreDifference setter both change nothing.
        /// </summary>
        private AsyncOpponentVO _asyncPvpVO;

        private AssetBase mc_background;
        private ImageLoaderBase mc_repChampion;
        private TextBase tf_playerName;
        private TextBase tf_level;
        private CurrencyIcon mc_trophies;
        private TextBase tf_trophies;


        #endregion

        #region implementation

        public AsyncOpponentVO AsyncPvpVo
        {
            get { return _asyncPvpVO; }
            set
            {
                _asyncPvpVO = value;
                RefreshDisplay();
            }
        }
        

        public int ScoreDifference
        {
            get
            {
                return _scoreDifference;
            }
            set
            {
                // Without an opponent object the value is dropped entirely, including the stored
                // field, so the getter keeps returning the previous difference.
                if (_asyncPvpVO != null)
                {
                    _scoreDifference = value;

                    // Positive values get an explicit plus sign. Zero and negatives use plain
                    // ToString, so 0 shows as 0 and -5 shows as -5.
                    string difference = _scoreDifference > 0 ? "+" + _scoreDifference : _scoreDifference.ToString();
                    // Only gains are green. Zero counts as a loss and is shown red.
                    uint differenceColor = (uint)(_scoreDifference > 0 ? 0x65FA23 : 0xF63535);

                    // X6 writes the color as six uppercase hex digits for the HTML font tag. For
                    // example, Score 340 and difference 12 give 340 <font
                    // color='#65FA23'>(+12)</font>. This text is built only here, and
                    // RefreshDisplay never rewrites it.
                    tf_trophies.Text = string.Format("{0} <font color='#{1}'>({2})</font>", _asyncPvpVO.Score, differenceColor.ToString("X6"), difference);
                }
            }
        }

        /// <summary>
        /// Reading returns the loader's current image path, and writing starts a load through
        /// LoadPortrait.
        /// </summary>
        public string AvatarPath
        {
            get
            {
                return mc_repChampion.ImagePath;
            }
            set
            {
                LoadPortrait(value);
            }
        }

        public AssetBase AssetBackground
        {
            get
            {
                return mc_background;
            }
            set
            {
            }
        }

        /// <summary>
        /// This is async void, so the setter returns before the image arrives and cannot await the
        /// load.
        /// </summary>
        private async void LoadPortrait(string value)
        {
            await mc_repChampion.Load(value);
        }

        #endregion

        public ArenaScoreItem()
        {
            #region init background

            // Added first, so it sits beneath every child added later.
            mc_background = new AssetBase(UserInterface.Assets.menuVictory.victory_bg_02);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            #endregion

            #region init trophies amount

            tf_trophies = new TextBase();
            tf_trophies.Name = "tf_trophies";
            tf_trophies.X = 350;
            tf_trophies.Y = 275;
            tf_trophies.FontName = "BebasNeue";
            tf_trophies.FontSize = 50;
            tf_trophies.TextColor = 0xEAECF6;
            tf_trophies.UseDefaultShadow = false;
            tf_trophies.Filters = TextColors.BasicShadow;
            tf_trophies.Align = TextFormatAlign.Left;

            AddChild(tf_trophies);

            #endregion

            #region init trophies icon

            // The bounds run from -75 to 75 on both axes, centred on the icon's own origin.
            mc_trophies = new CurrencyIcon(new Rectangle(-75, -75, 150, 150));
            mc_trophies.Name = "mc_trophies";
            mc_trophies.X = 310;
            mc_trophies.Y = 270;
            mc_trophies.IconPath = "currencies/Pvp/AsyncPVPTrophy.png";
            AddChild(mc_trophies);

            #endregion

            #region init level

            tf_level = new TextBase();
            tf_level.Name = "tf_level";
            tf_level.X = 270;
            tf_level.Y = 195;
            tf_level.FontName = "Roboto";
            tf_level.FontSize = 30;
            tf_level.TextColor = 0x9698F4;
            tf_level.Width = 280;
            tf_level.Align = TextFormatAlign.Left;
            tf_level.UseDefaultShadow = false;
            tf_level.Filters = TextColors.BasicShadow;
            // Unlike the name field, the level text keeps its case.
            tf_level.IsUpperCase = false;

            AddChild(tf_level);

            #endregion

            #region init playerName

            tf_playerName = new TextBase();
            tf_playerName.Name = "tf_playerName";
            tf_playerName.X = 270;
            tf_playerName.Y = 160;
            tf_playerName.FontName = "BebasNeue";
            tf_playerName.FontSize = 50;
            tf_playerName.TextColor = 0xEAECF6;
            tf_playerName.Width = 280;
            tf_playerName.Align = TextFormatAlign.Left;
            tf_playerName.UseDefaultShadow = false;
            tf_playerName.Filters = TextColors.LightBlueShadow;
            tf_playerName.IsUpperCase = true;

            AddChild(tf_playerName);

            #endregion

            #region init portrait and portrait background

            // The 180 square at (60,140) frames the 172 image at (64,144), leaving a 4-unit border
            // on each side: 60+4=64 and 180-172=8.
            Sprite mc_repChampionBg = Draw.DrawRectangle(0, 0, 180, 180, 0x657DC1);
            mc_repChampionBg.Name = "mc_repChampionBg";
            mc_repChampionBg.X = 60;
            mc_repChampionBg.Y = 140;
            AddChild(mc_repChampionBg);

            mc_repChampion = new ImageLoaderBase(172, 172);
            mc_repChampion.Name = "mc_repChampion";
            mc_repChampion.X = 64;
            mc_repChampion.Y = 144;
            AddChild(mc_repChampion);

            #endregion
        }

        private void RefreshDisplay()
        {
            // With a null object, the previous name, level and portrait stay as they were.
            if (_asyncPvpVO != null)
            {
                // Goes through the property so that the portrait load starts here.
                this.AvatarPath = _asyncPvpVO.AvatarPath;
                this.tf_playerName.Text = LocalizationManager.ApplyFontAsLengthEncode(_asyncPvpVO.PlayerName);
                this.tf_level.Text = LocalizationManager.FromStringID("menu.common_level_lower") + " " + _asyncPvpVO.Level;
            }
        }
    }
}
