/*
 * Builds one profile card for an account conflict choice: a stretched popup background, title,
 * days played, avatar, name, level number with progress bar, soft and hard currency rows, battle
 * rating and an action button. The constructor's isSnsProfile flag picks the title and button
 * strings once, at build time. Most public properties forward to child controls, so the children
 * hold the state and the card keeps only the level number, the show-percent flag and the SNS flag.
 * ButtonAction exposes the button to callers. A token-keyed get/set pair and a lazily filled
 * static map give integer access to members and pass unknown or inherited ones up to Sprite.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Setting.Controls
{
    public class AccountConflictItem : Sprite, IFastAccess
    {
        /// <summary>
        /// Read by the constructor to choose the title and button strings; changing it later,
        /// directly or through token 13, does not relabel either.
        /// </summary>
        public bool IsSnsProfile { get; set; }

        /// <summary>
        /// Has no local copy: it reads and writes the avatar loader's ImagePath.
        /// </summary>
        public string Avatar
        {
            get { return mc_avatar.ImagePath; }
            set { mc_avatar.ImagePath = value; }
        }

        /// <summary>
        /// Backed by the name text field itself, so the getter returns whatever text is currently
        /// displayed.
        /// </summary>
        public string PlayerName
        {
            get { return tf_playerName.Text; }
            set { tf_playerName.Text = value; }
        }

        /// <summary>
        /// Stores the number and writes its decimal string to tf_playerLevel; the bar's fill is
        /// separate and set through PlayerLevelPercent.
        /// </summary>
        public int PlayerLevel
        {
            get { return _playerLevel; }
            set 
            {
                _playerLevel = value;
                tf_playerLevel.Text = _playerLevel.ToString();
            }
        }

        /// <summary>
        /// Reads and writes the progress bar's Percent directly. Setting ShowLevelPercent to false
        /// forces the bar to 1 and replaces any earlier value, and this getter then returns 1.
        /// </summary>
        public float PlayerLevelPercent
        {
            get { return cmp_playerLevel.Percent; }
            set { cmp_playerLevel.Percent = value; }
        }

        /// <summary>
        /// Order matters, because RefreshPercentDisplay either rewrites the bar with its own
        /// current value or forces it to 1, and nothing keeps the earlier percent. For example,
        /// PlayerLevelPercent = 0.4 and then ShowLevelPercent = false leaves the bar at 1, and
        /// setting the flag back to true keeps 1. A percent written after the flag is shown as
        /// given, even while the flag is false.
        /// </summary>
        public bool ShowLevelPercent
        {
            get { return _showLevelPercent; }
            set
            {
                _showLevelPercent = value;
                RefreshPercentDisplay();
            }
        }

        /// <summary>
        /// Forwarded to the hard-currency row, whose setter reformats its text; Soft works the same
        /// way on the soft row.
        /// </summary>
        public int Hard
        {
            get { return mc_hardCurrency.CurrencyValue; }
            set { mc_hardCurrency.CurrencyValue = value; }
        }

        public int Soft
        {
            get { return mc_softCurrency.CurrencyValue; }
            set { mc_softCurrency.CurrencyValue = value; }
        }

        public int BattleRating
        {
            get { return mc_battleRating.BattleRatingAmount; }
            set { mc_battleRating.BattleRatingAmount = value; }
        }

        /// <summary>
        /// Write-only: LocalizationManager.ParseStringID formats the count into the localized
        /// menu.common_days_played string, and the number itself is not stored, so token 22 reads
        /// back null.
        /// </summary>
        public int DaysOfPlayed
        {
            set { this.tf_played.StringID = LocalizationManager.ParseStringID("menu.common_days_played", value); }
        }

        /// <summary>
        /// Read-only access to the action button; there is no setter, so a write through token 23
        /// does nothing.
        /// </summary>
        public SimpleButton ButtonAction
        {
            get { return this.btn_action; }
        }

        #region _membres

        /// <summary>
        /// Kept only to serve the PlayerLevel getter; the display itself is tf_playerLevel's text.
        /// </summary>
        private int _playerLevel;
        /// <summary>
        /// Last value given to ShowLevelPercent; it is read only when RefreshPercentDisplay runs.
        /// </summary>
        private bool _showLevelPercent;

        //client attributes
        private TextBase tf_itemName;
        private ImageLoaderBase mc_avatar;
        private TextBase tf_playerName;
        private TextBase tf_playerLevel;
        private TextBase tf_played;
        private ProgressBar cmp_playerLevel;
        private SimpleButton btn_action;
        private AccountConflictCurrencyItem mc_softCurrency;
        private AccountConflictCurrencyItem mc_hardCurrency;
        private BattleRating mc_battleRating;
        /// <summary>
        /// Built on the first GetFastAccessToken call and shared by all instances.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        #endregion

        public AccountConflictItem(bool isSnsProfile)
        {
            // Set first because the button label and title below branch on it.
            IsSnsProfile = isSnsProfile;

            // Stays a local, like the separators and the two drawn rectangles, so none of these
            // decorative parts has a field or a fast-access token.
            NineSliceBase mc_background             = new NineSliceBase(Assets.menuPopup.popup_strechable_02, 556, 528, 2);
            mc_background.Name                      = "mc_background";
            AddChild(mc_background);

            BitmapBase mc_separatorBottom           = new BitmapBase(Assets.menuMoba.moba_partyRoom_leftFrame_separator);
            mc_separatorBottom.Name                 = "mc_separatorBottom";
            // Both separators use X 61 and width 436, spanning 61 to 497 across the 556-wide
            // background, the same band tf_itemName uses for the title.
            mc_separatorBottom.X                    = 61;
            mc_separatorBottom.Y                    = 372;
            mc_separatorBottom.Width                = 436;
            AddChild(mc_separatorBottom);

            BitmapBase mc_separatorTop              = new BitmapBase(Assets.menuMoba.moba_partyRoom_leftFrame_separator);
            mc_separatorTop.Name                    = "mc_separatorTop";
            mc_separatorTop.X                       = 61;
            mc_separatorTop.Y                       = 104;
            mc_separatorTop.Width                   = 436;
            AddChild(mc_separatorTop);

            btn_action                              = new SimpleButton(Assets.commonButton.btn_large);
            btn_action.Name                         = "btn_action";
            // With X 130 and width 298, the button spans 130 to 428, centered within one unit of
            // the card's middle at 278.
            btn_action.X                            = 130;
            btn_action.Y                            = 405;
            btn_action.Width                        = 298;
            // Copies the horizontal scale onto the vertical one after the width is set, so if the
            // Width setter scales the art, the height follows in proportion.
            btn_action.ScaleY                       = btn_action.ScaleX;
            if (IsSnsProfile)
                btn_action.LabelID                  = "menu.settings_facebook_conflict_btn_new_profile";
            else
                btn_action.LabelID                  = "menu.settings_facebook_conflict_btn_old_profile";
            AddChild(btn_action);

            cmp_playerLevel                         = new ProgressBar(Assets.uiFreemiumBar.main_xpBar_empty, Assets.uiFreemiumBar.main_xpBar_full, 0);
            cmp_playerLevel.Name                    = "cmp_level";
            cmp_playerLevel.X                       = 94;
            cmp_playerLevel.Y                       = 313;
            cmp_playerLevel.SetSize(189, 29);
            AddChild(cmp_playerLevel);

            // The 48 by 49 block spans x 53 to 101 and y 303 to 352, overlapping the start of the
            // bar at x 94; it is added after the bar and before the level text.
            Sprite mc_levelBg                       = Draw.DrawRectangle(48, 49, 0x2B3771);
            mc_levelBg.Name                         = "mc_levelBg";
            mc_levelBg.X                            = 53;
            mc_levelBg.Y                            = 303;
            AddChild(mc_levelBg);

            tf_playerLevel                          = new TextBase();
            tf_playerLevel.Name                     = "tf_level";
            tf_playerLevel.X                        = 27;
            tf_playerLevel.Y                        = 326;
            tf_playerLevel.FontName                 = "LatinTitle";
            tf_playerLevel.FontSize                 = 45;
            tf_playerLevel.TextColor                = 0xEAECF6;
            tf_playerLevel.Width                    = 100;
            tf_playerLevel.IsUpperCase              = true;
            AddChild(tf_playerLevel);

            tf_playerName                           = new TextBase();
            tf_playerName.Name                      = "tf_playerName";
            tf_playerName.X                         = 27;
            tf_playerName.Y                         = 288;
            tf_playerName.Width                     = 300;
            tf_playerName.FontName                  = "BebasNeue";
            tf_playerName.FontSize                  = 40;
            tf_playerName.TextColor                 = 0xEAECF6;
            tf_playerName.Filters                   = TextColors.LightBlueShadowLarge;
            AddChild(tf_playerName);

            tf_played                               = new TextBase();
            tf_played.Name                          = "tf_played";
            tf_played.X                             = 27;
            // Placed just below the top separator at Y 104; its text comes only from the
            // DaysOfPlayed setter.
            tf_played.Y                             = 128;
            tf_played.Width                         = 300;
            tf_played.FontName                      = "Roboto";
            tf_played.FontSize                      = 26;
            tf_played.TextColor                     = 0x9898F4;
            AddChild(tf_played);
            
            // The 107 by 108 rectangle at (124, 157) frames the 101 by 102 avatar at (127, 160)
            // with a 3-unit border on every side: 124 + 107 = 231 against 127 + 101 = 228, and 157
            // + 108 = 265 against 160 + 102 = 262.
            Sprite mc_avatarBg                      = Draw.DrawRectangle(107, 108, 0x657DC1);
            mc_avatarBg.Name                        = "mc_avatarBg";
            mc_avatarBg.X                           = 124;
            mc_avatarBg.Y                           = 157;
            AddChild(mc_avatarBg);

            mc_avatar                               = new ImageLoaderBase(101, 102);
            mc_avatar.Name                          = "mc_avatar";
            mc_avatar.X                             = 127;
            mc_avatar.Y                             = 160;
            AddChild(mc_avatar);

            tf_itemName                             = new TextBase();
            tf_itemName.Name                        = "tf_itemName";
            tf_itemName.X                           = 61;
            tf_itemName.Y                           = 69;
            tf_itemName.Width                       = 436;
            tf_itemName.FontName                    = "BebasNeue";
            tf_itemName.FontSize                    = 80;
            tf_itemName.TextColor                   = 0xEAECF6;
            tf_itemName.Filters                     = TextColors.LightBlueShadowLarge;
            // Same flag as for the button: the SNS card gets the new-profile title and the other
            // card the old-profile one.
            if (IsSnsProfile)
                tf_itemName.StringID                = "menu.settings_facebook_conflict_label_new_profile";
            else
                tf_itemName.StringID                = "menu.settings_facebook_conflict_label_old_profile";
            AddChild(tf_itemName);

            // Each row uses the parameterless constructor and gets its icon through IconPath,
            // looked up in CurrencyData by the names Soft and Hard; its Currency property is not
            // set here.
            mc_softCurrency                         = new AccountConflictCurrencyItem();
            mc_softCurrency.Name                    = "mc_softCurrency";
            // At 0.8 scale the two currency rows sit 65 units apart, at Y 150 and 215, and the
            // battle rating follows at 290 with a 0.65 scale.
            mc_softCurrency.ScaleX                  = 0.8f;
            mc_softCurrency.ScaleY                  = 0.8f;
            mc_softCurrency.X                       = 340;
            mc_softCurrency.Y                       = 150;
            mc_softCurrency.IconPath                = CurrencyData.GetCurrencyIconPath("Soft");
            AddChild(mc_softCurrency);

            mc_hardCurrency                         = new AccountConflictCurrencyItem();
            mc_hardCurrency.Name                    = "mc_hardCurrency";
            mc_hardCurrency.ScaleX                  = 0.8f;
            mc_hardCurrency.ScaleY                  = 0.8f;
            mc_hardCurrency.X                       = 340;
            mc_hardCurrency.Y                       = 215;
            mc_hardCurrency.IconPath                = CurrencyData.GetCurrencyIconPath("Hard");
            AddChild(mc_hardCurrency);

            mc_battleRating                         = new BattleRating();
            mc_battleRating.Name                    = "mc_battleRating";
            mc_battleRating.ScaleX                  = 0.65f;
            mc_battleRating.ScaleY                  = 0.65f;
            mc_battleRating.X                       = 340;
            mc_battleRating.Y                       = 290;
            AddChild(mc_battleRating);


        }

        #region _private
        /// <summary>
        /// When the flag is set, it writes the bar's own Percent back, since PlayerLevelPercent
        /// reads cmp_playerLevel.Percent, so nothing changes. When the flag is clear, it forces a
        /// full bar of 1. The earlier percent is not kept anywhere, so it cannot be restored.
        /// </summary>
        private void RefreshPercentDisplay()
        {
            cmp_playerLevel.Percent = _showLevelPercent ? PlayerLevelPercent : 1;
        }
        #endregion

        #region _fast

        /// <summary>
        /// Uses the same scheme as the currency row. Tokens 1 to 12 write fields with no side
        /// effects, so token 1 changes _playerLevel without updating tf_playerLevel and token 2
        /// changes the flag without redrawing the bar. Tokens 13 to 22 go through the properties
        /// and their refreshes. Token 23 names the get-only ButtonAction and is accepted as a
        /// no-op.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A non-zero level targets an ancestor's member, so the call goes to the base method
            // with one level used up.
            if (level != 0)
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            else
                switch (token)
                {
                    case 1: _playerLevel                        = (int)value; break;
                    case 2: _showLevelPercent                   = (bool)value; break;
                    case 3: tf_itemName                         = (TextBase)value; break;
                    case 4: mc_avatar                           = (ImageLoaderBase)value; break;
                    case 5: tf_playerName                       = (TextBase)value; break;
                    case 6: tf_playerLevel                      = (TextBase)value; break;
                    case 7: tf_played                           = (TextBase)value; break;
                    case 8: cmp_playerLevel                     = (ProgressBar)value; break;
                    case 9: btn_action                          = (SimpleButton)value; break;
                    case 10: mc_softCurrency                    = (AccountConflictCurrencyItem)value; break;
                    case 11: mc_hardCurrency                    = (AccountConflictCurrencyItem)value; break;
                    case 12: mc_battleRating                    = (BattleRating)value; break;
                    case 13: IsSnsProfile                       = (bool)value; break;
                    case 14: Avatar                             = (string)value; break;
                    case 15: PlayerName                         = (string)value; break;
                    case 16: PlayerLevel                        = (int)value; break;
                    case 17: PlayerLevelPercent                 = (float)value; break;
                    case 18: ShowLevelPercent                   = (bool)value; break;
                    case 19: Hard                               = (int)value; break;
                    case 20: Soft                               = (int)value; break;
                    case 21: BattleRating                       = (int)value; break;
                    case 22: DaysOfPlayed                       = (int)value; break;
                    case 23: break;
                    default: throw new FastAccessException(token);
                }
        }
        /// <summary>
        /// Uses the same numbering as SetFastValue. Token 22 returns null because DaysOfPlayed has
        /// no getter, and token 23 returns the button through ButtonAction, so tokens 9 and 23
        /// return the same SimpleButton.
        /// </summary>
        Object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            else
                switch (token)
                {
                    case 1: return _playerLevel;
                    case 2: return _showLevelPercent;
                    case 3: return tf_itemName;
                    case 4: return mc_avatar;
                    case 5: return tf_playerName;
                    case 6: return tf_playerLevel;
                    case 7: return tf_played;
                    case 8: return cmp_playerLevel;
                    case 9: return btn_action;
                    case 10: return mc_softCurrency;
                    case 11: return mc_hardCurrency;
                    case 12: return mc_battleRating;
                    case 13: return IsSnsProfile;
                    case 14: return Avatar;
                    case 15: return PlayerName;
                    case 16: return PlayerLevel;
                    case 17: return PlayerLevelPercent;
                    case 18: return ShowLevelPercent;
                    case 19: return Hard;
                    case 20: return Soft;
                    case 21: return BattleRating;
                    case 22: return null;
                    case 23: return ButtonAction;
                    default: throw new FastAccessException(token);
                }
        }
        /// <summary>
        /// Locks on the type so the 23-entry map, whose numbers 1 to 23 match the switches above,
        /// is created only once.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int GetFastAccessToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
                __FastAccessMap = new Dictionary<FastTokenKey, int>(23)
                {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","_playerLevel"),1},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","_showLevelPercent"),2},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","tf_itemName"),3},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","mc_avatar"),4},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","tf_playerName"),5},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","tf_playerLevel"),6},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","tf_played"),7},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","cmp_playerLevel"),8},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","btn_action"),9},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","mc_softCurrency"),10},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","mc_hardCurrency"),11},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","mc_battleRating"),12},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","IsSnsProfile"),13},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","Avatar"),14},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","PlayerName"),15},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","PlayerLevel"),16},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","PlayerLevelPercent"),17},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","ShowLevelPercent"),18},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","Hard"),19},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","Soft"),20},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","BattleRating"),21},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","DaysOfPlayed"),22},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.AccountConflictItem","ButtonAction"),23}
                };
            int ret;
            // On a miss it asks Sprite with level plus one; on a hit it combines token and level,
            // so ButtonAction found at level 1 gives 23 | (1 << 24) = 16777239.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out ret))
                ret = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            else
                ret |= (level << 24);
            return ret;
        }
        #endregion
    }
}
