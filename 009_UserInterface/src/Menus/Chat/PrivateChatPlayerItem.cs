/*
 * A friend row for the private chat list. It builds its child display objects in code and fills
 * them from a FriendVO. It also shows the friend's online state and whether they can be invited.
 * Assigning FriendVO or IsAvailable redraws the matching parts at once, while the online label
 * changes only when RefreshOnlineStatus is called. A press on the invite button, or an invite made
 * from the profile popup opened by the avatar, is re-sent as a tap from the row itself. The
 * IFastAccess members map numbered tokens to this class's fields and properties and pass other
 * levels to ButtonBase.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Social.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.Social;
using UserInterface.Managers;
using UserInterface.Utilities;

#endregion

namespace UserInterface.Menus.Chat
{
    /// <summary>
    /// A button-like row whose own tap stands for "invite this friend"; callers listen on the row
    /// rather than on its inner button.
    /// </summary>
    internal class PrivateChatPlayerItem : ButtonBase, IFastAccess
    {
        /// <summary>
        /// Backing field for FriendVO; stays null until assigned, and every refresh method then
        /// does nothing player-specific.
        /// </summary>
        private FriendVO _friendVO;
        private bool _isAvailable;

        /// <summary>
        /// Shared by all instances and built lazily on the first GetFastToken call.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Setting a value redraws name, level, portrait, league icon and rating. Setting null
        /// changes nothing on screen, so the previous friend's texts remain.
        /// </summary>
        public FriendVO FriendVO
        {
            get { return _friendVO; }
            set
            {
                _friendVO = value;
                RefreshPlayerDisplay();
            }
        }

        /// <summary>
        /// Setting a value toggles the invite button against the dark overlay. Unlike FriendVO,
        /// null is not possible here, so every assignment redraws.
        /// </summary>
        public bool IsAvailable
        {
            get { return _isAvailable; }
            set
            {
                _isAvailable = value;
                RefreshAvailableDisplay();
            }
        }

        /// <summary>
        /// Captured from the background frame in the constructor and returned by UpdateLocalBounds.
        /// </summary>
        public Rectangle HitBounds { get; set; }

        public SimpleButton BtnInvite
        {
            get { return btn_invite; }
        }

        #region UIElements

        // Children Variables -- Used to store children of this nested MC in an easy-access variable
        protected SimpleButton btn_invite;
        protected Sprite mc_darkOverlay;
        protected ImageLoaderBase mc_playerAvatar;
        protected ImageLoaderBase mc_mobaLeagueIcon;
        protected TextBase tf_playerName;
        protected TextBase tf_playerLevel;
        protected TextBase tf_online;

        protected BattleRating mc_battleRating;
        protected NineSliceBase mc_background;

        #endregion

        /// <summary>
        /// Children must be created first, because the next two lines read mc_background and the
        /// hit area.
        /// </summary>
        public PrivateChatPlayerItem()
        {
            InstanciateChildren();
            HitRect = mc_content.HitRect;
            // Bounds of the 650 by 125 nine-slice frame in the row's own space, so later child
            // changes do not alter the reported size.
            HitBounds = mc_background.GetBounds(this);
            MouseChildren = true;
            // Clears the row's own touch-end sound setting; the invite button has its own
            // SfxTouchEnd set separately.
            SfxTouchEnd = null;
        }

        /// <summary>
        /// Instantiate all children elements
        /// </summary>
        protected void InstanciateChildren()
        {
            // Children are added in draw order: the frame first, then the texts and images, then
            // the overlay, then the button. The overlay therefore dims everything except the
            // button.
            mc_background = new NineSliceBase(menuChat.private_chat_player_frame, 650, 125, 2);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            tf_playerLevel = new TextBase();
            tf_playerLevel.Name = "tf_playerLevel";
            tf_playerLevel.X = 281;
            tf_playerLevel.Y = 92;
            tf_playerLevel.Width = 300;
            tf_playerLevel.FontName = "BebasNeue";
            tf_playerLevel.FontSize = 30;
            tf_playerLevel.TextColor = 0xA1BFFE;
            // Name and level are right-aligned for Arabic so they read from the avatar side. The
            // online label below uses the opposite alignment, so it hugs the row's right edge in
            // other languages.
            tf_playerLevel.Align = LocalizationManager.CurrentLanguage == LanguageInfo.ArabicModernStandard
                ? TextFormatAlign.Right
                : TextFormatAlign.Left;
            AddChild(tf_playerLevel);

            tf_playerName = new TextBase();
            tf_playerName.Name = "tf_playerName";
            tf_playerName.X = 280;
            tf_playerName.Y = 45;
            tf_playerName.Width = 265;
            tf_playerName.FontName = "BebasNeue";
            tf_playerName.FontSize = 50;
            tf_playerName.TextColor = 0xEAECF6;
            tf_playerName.Align = LocalizationManager.CurrentLanguage == LanguageInfo.ArabicModernStandard
                ? TextFormatAlign.Right
                : TextFormatAlign.Left;
            AddChild(tf_playerName);

            tf_online = new TextBase();
            tf_online.Name = "tf_online";
            tf_online.X = 480;
            tf_online.Y = 98;
            tf_online.Width = 150;
            tf_online.FontName = "BebasNeue";
            tf_online.FontSize = 30;
            tf_online.TextColor = 0x6FFEA8;
            // Compared by language code here, while the two fields above compare the language
            // objects themselves.
            tf_online.Align = LocalizationManager.CurrentLanguage.LanguageCode ==
                              LanguageInfo.ArabicModernStandard.LanguageCode
                ? TextFormatAlign.Left
                : TextFormatAlign.Right;
            tf_online.AntiSpillType = AntiSpillType.AntiSpill_NONE;
            tf_online.StringID = "coop.grouplobby_friendlist_online_adj";
            // Hidden until RefreshOnlineStatus has run at least once.
            tf_online.Visible = false;
            AddChild(tf_online);

            mc_mobaLeagueIcon = new ImageLoaderBase();
            mc_mobaLeagueIcon.Name = "mc_mobaLeagueIcon";
            mc_mobaLeagueIcon.MouseChildren = false;
            mc_mobaLeagueIcon.MouseEnabled = false;
            mc_mobaLeagueIcon.ScaleX = 0.43f;
            mc_mobaLeagueIcon.ScaleY = 0.43f;
            mc_mobaLeagueIcon.X = 140;
            mc_mobaLeagueIcon.Y = 10;
            AddChild(mc_mobaLeagueIcon);

            mc_playerAvatar = new ImageLoaderBase(118, 117.5f);
            mc_playerAvatar.Name = "mc_playerAvatar";
            mc_playerAvatar.X = 4;
            mc_playerAvatar.Y = 4;
            // Clears any drawing on the loader's Graphics, so only the loaded portrait shows.
            mc_playerAvatar.Graphics.Clear();
            AddChild(mc_playerAvatar);

            mc_battleRating = new BattleRating();
            mc_battleRating.Name = "mc_battleRating";
            mc_battleRating.ScaleX = 0.5f;
            mc_battleRating.ScaleY = 0.5f;
            // X is not set here; RefreshPlayerDisplay places the rating after the level text.
            mc_battleRating.Y = 70;
            AddChild(mc_battleRating);

            // Uses the frame's bounds, so it must follow the creation of mc_background. Alpha 0.6
            // lets the row show through dimmed.
            mc_darkOverlay = Draw.DrawRectangle(mc_background.GetBounds(this), 0x1C1F34, null);
            mc_darkOverlay.Name = "mc_darkOverlay";
            mc_darkOverlay.Alpha = 0.6f;
            mc_darkOverlay.Visible = false;
            AddChild(mc_darkOverlay);

            btn_invite = new SimpleButton(menuMoba.moba_partyRoom_friendFrame_button);
            btn_invite.Name = "btn_available";
            btn_invite.ScaleX = 0.8f;
            btn_invite.ScaleY = 0.8f;
            btn_invite.X = 557;
            btn_invite.Y = 10;

            btn_invite.SfxTouchEnd = "";

            AddChild(btn_invite);
        }

        protected override void Init()
        {
            base.Init();

            // Removing before adding keeps one subscription per handler if Init runs more than
            // once on the same row.
            btn_invite.TouchEnd -= InviteTouchEndHandler;
            btn_invite.TouchEnd += InviteTouchEndHandler;

            mc_playerAvatar.TouchEnd -= PlayerAvatarTouchEndHandler;
            mc_playerAvatar.TouchEnd += PlayerAvatarTouchEndHandler;

            // The row's own capture-phase tap handler, which filters events below.
            CaptureTouchTap += TouchTapHandler;
        }

        protected override void Destroy()
        {
            base.Destroy();

            // Detaches the same handlers Init attached, so a destroyed row no longer reacts to its
            // children.
            btn_invite.TouchEnd -= InviteTouchEndHandler;
            mc_playerAvatar.TouchEnd -= PlayerAvatarTouchEndHandler;
            CaptureTouchTap -= TouchTapHandler;
        }

        private void InviteTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Re-sends the button's touch end as a tap from the row, so the row's listeners treat
            // pressing the button as an invite.
            DispatchTouchTap(touchEvent);
        }

        protected override void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            // Only genuine tap events continue past the capture phase; any other type reaching
            // this handler is stopped at once.
            if (touchEvent.Type != TouchEventArgs.TouchType.TOUCH_TAP)
            {
                touchEvent.StopImmediatePropaggation();
            }
        }

        private void PlayerAvatarTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The profile popup needs FedID; without it, or without a Root, a touch on the avatar
            // does nothing.
            if (_friendVO != null && _friendVO.FedID != null)
            {
                // Passes OnGroupInvite as the callback, so an invite chosen inside the profile
                // routes back through this row.
                Root?.GetBridge<Bridges.PlayerProfile.PlayerProfileBridge>().ShowPlayerProfile(_friendVO.FedID, false, OnGroupInvite);
            }
        }

        private void OnGroupInvite(string fedId)
        {
            // Closes the profile popup only when it is the top menu, so an unrelated menu on top
            // is left alone.
            if (Root?.MenuStack.Top as PlayerProfilePopUp != null)
            {
                Root?.MenuStack.Pop();
            }

            // Builds a synthetic tap with zero positions, the same path InviteTouchEndHandler
            // uses, so listeners cannot tell which source invited.
            DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_TAP, true, true, 0, false,
                default(Vector2), default(Vector2)));
        }

        public override Rectangle UpdateLocalBounds()
        {
            // Reports the stored rectangle instead of measuring children, so hidden or scaled
            // children do not change the row's size.
            return HitBounds;
        }

        private void RefreshPlayerDisplay()
        {
            if (_friendVO != null)
            {
                // Set first to the raw portrait, then overwritten in both branches below.
                mc_playerAvatar.ImagePath = _friendVO.Portrait;

                if (string.IsNullOrEmpty(_friendVO.Portrait))
                {
                    // Fallback image used when the friend has no portrait.
                    mc_playerAvatar.ImagePath = "heroPortraits/" + "allytower_neutral.png";
                }
                else
                {
                    // The hero id is the portrait with any "heroPortraits/" prefix and ".png"
                    // removed, used to look up saga data.
                    string idhero = _friendVO.Portrait.Replace("heroPortraits/", "").Replace(".png", "");

                    HeroData hDat = RootManager.RootInstance.GameDataBase.GetHeroData(idhero);

                    string sReplace = _friendVO.Portrait;

                    // For a hero with a saga, every occurrence of the lowercased saga name is
                    // removed and the result is wrapped as a portrait path. For example, a
                    // Portrait of "ninjaalpha" with saga Alpha gives "heroPortraits/ninja.png".
                    // Without hero data or a saga, the portrait string is used unchanged.
                    if (hDat != null && hDat.Saga != Saga.None)
                    {
                        sReplace = String.Format("heroPortraits/{0}.png",
                            sReplace.Replace(hDat.Saga.ToString().ToLower(), ""));
                    }

                    mc_playerAvatar.ImagePath = sReplace;
                }

                tf_playerName.Text = _friendVO.Name;
                // The level number is wrapped in font markup, so only the number uses the
                // LatinTitle face.
                tf_playerLevel.Text = string.Format("{0} <Font face='LatinTitle'>{1}</font>",
                    LocalizationManager.FromStringID("menu.common_level_lower"), _friendVO.Level);

                mc_mobaLeagueIcon.ImagePath = _friendVO.MobaLeagueImagePath;
                // Depends on the level text set just above. For example, a TextWidth of 120 puts
                // the rating at 281 + 120 + 30 = 431.
                mc_battleRating.X = tf_playerLevel.X + tf_playerLevel.TextWidth + 30;
                mc_battleRating.BattleRatingAmount = _friendVO.BattleRating;
            }
        }

        /// <summary>
        /// Must be called separately from setting FriendVO; nothing in this class calls it.
        /// </summary>
        public void RefreshOnlineStatus()
        {
            if (_friendVO != null)
            {
                // Check for early online status
                RootManager.RootInstance.GetBridge<Bridges.Social.SocialBridge>().RefreshOnlineStatus(_friendVO);

                // Shown from the first call onward, even while FriendVO still holds its earlier
                // status.
                tf_online.Visible = true;

                // Toggle online indicator about player's status
                if (_friendVO.IsOnline)
                {
                    tf_online.TextColor = 0x6FFEA8;

                    tf_online.StringID = "coop.grouplobby_friendlist_online_adj";
                }
                else
                {
                    tf_online.TextColor = 0xF63535;

                    tf_online.StringID = "coop.grouplobby_friendlist_offline_adj";
                }
            }
        }

        private void RefreshAvailableDisplay()
        {
            // The button and the overlay are mutually exclusive: an available friend shows the
            // button and no dimming.
            btn_invite.Visible = _isAvailable;
            mc_darkOverlay.Visible = !_isAvailable;

            // When the friend becomes unavailable, any loading throbber on the hidden button is
            // turned off. Becoming available leaves ShowThrobber as it was.
            if (!_isAvailable)
            {
                btn_invite.ShowThrobber = _isAvailable;
            }
        }

        #region IFastAccess Interface

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Level 0 means this class; higher levels are passed to ButtonBase with the level
            // reduced by one.
            if (level == 0)
            {
                switch (token)
                {
                    // BtnInvite is read-only, so writing token 15 is accepted but ignored.
                    case 15: // BtnInvite
                        break;

                    case 1: // _friendVO
                        // Tokens 1 to 11 write fields directly and skip the refresh methods. Only
                        // tokens 12 and 13 go through the property setters and redraw.
                        _friendVO = (FriendVO)value;
                        break;

                    case 2: // _isAvailable
                        _isAvailable = (bool)value;
                        break;

                    case 3: // btn_invite
                        btn_invite = (SimpleButton)value;
                        break;

                    case 4: // mc_darkOverlay
                        mc_darkOverlay = (Sprite)value;
                        break;

                    case 5: // mc_playerAvatar
                        mc_playerAvatar = (ImageLoaderBase)value;
                        break;

                    case 6: // mc_mobaLeagueIcon
                        mc_mobaLeagueIcon = (ImageLoaderBase)value;
                        break;

                    case 7: // tf_playerName
                        tf_playerName = (TextBase)value;
                        break;

                    case 8: // tf_playerLevel
                        tf_playerLevel = (TextBase)value;
                        break;

                    case 9: // tf_online
                        tf_online = (TextBase)value;
                        break;

                    case 10: // mc_battleRating
                        mc_battleRating = (BattleRating)value;
                        break;

                    case 11: // mc_background
                        mc_background = (NineSliceBase)value;
                        break;

                    case 12: // FriendVO
                        FriendVO = (FriendVO)value;
                        break;

                    case 13: // IsAvailable
                        IsAvailable = (bool)value;
                        break;

                    case 14: // HitBounds
                        HitBounds = (Rectangle)value;
                        break;

                    default:
                        // A token outside 1 to 15 at this level is rejected.
                        throw new FastAccessException(token);
                }
            }
            else
            {
                base.SetFastValue(token, level - 1, value);
            }
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            // Uses the same numbering as SetFastValue. Tokens 12 and 13 read through the
            // properties, which return the same values as tokens 1 and 2.
            if (level == 0)
            {
                switch (token)
                {
                    case 1: // _friendVO
                        return _friendVO;

                    case 2: // _isAvailable
                        return _isAvailable;

                    case 3: // btn_invite
                        return btn_invite;

                    case 4: // mc_darkOverlay
                        return mc_darkOverlay;

                    case 5: // mc_playerAvatar
                        return mc_playerAvatar;

                    case 6: // mc_mobaLeagueIcon
                        return mc_mobaLeagueIcon;

                    case 7: // tf_playerName
                        return tf_playerName;

                    case 8: // tf_playerLevel
                        return tf_playerLevel;

                    case 9: // tf_online
                        return tf_online;

                    case 10: // mc_battleRating
                        return mc_battleRating;

                    case 11: // mc_background
                        return mc_background;

                    case 12: // FriendVO
                        return FriendVO;

                    case 13: // IsAvailable
                        return IsAvailable;

                    case 14: // HitBounds
                        return HitBounds;

                    case 15: // BtnInvite
                        return BtnInvite;

                    default:
                        throw new FastAccessException(token);
                }
            }
            else
            {
                return base.GetFastValue(token, level - 1);
            }
        }

        /// <summary>
        /// Synchronized so that concurrent first calls do not build the shared map twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static new int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                // Each key pairs the assembly-qualified class name with a member name, matching
                // the numbers used in the two switch statements above.
                __FastAccessMap = new Dictionary<FastTokenKey, int>(15)
                {
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "_friendVO")] = 1,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "_isAvailable")] = 2,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "btn_invite")] = 3,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "mc_darkOverlay")] = 4,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "mc_playerAvatar")] = 5,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "mc_mobaLeagueIcon")] = 6,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "tf_playerName")] = 7,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "tf_playerLevel")] = 8,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "tf_online")] = 9,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "mc_battleRating")] = 10,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "mc_background")] = 11,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "FriendVO")] = 12,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "IsAvailable")] = 13,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "HitBounds")] = 14,
                    [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Chat.PrivateChatPlayerItem",
                        "BtnInvite")] = 15
                };
            }

            // Members not found here are looked up in ButtonBase with the level increased by one.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out var token))
            {
                token = ButtonBase.GetFastToken(fastTokenKey, level + 1);
            }
            else
            {
                // The level goes into bits 24 and up while the low bits keep the member number.
                // For example, "_isAvailable" at level 1 gives 2 | (1 << 24) = 16777218.
                token |= level << 24;
            }

            return token;
        }

        #endregion
    }
}
