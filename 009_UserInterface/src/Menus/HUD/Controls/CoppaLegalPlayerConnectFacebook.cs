/*
 * Shows a modal popup where the player links or unlinks Facebook, Twitch and, on Android, Google
 * Play Games accounts through SettingBridge. Init builds the controls and reads each network's
 * login state into its button. Each touch handler begins a "snsConnect" throbber transaction and
 * calls Login or Logout on the bridge according to that state. The matching callback re-reads the
 * state, ends the transaction and shows an alert whose body string key ends with the SnsResult
 * name. Touch and conflict listeners are attached only while the popup has focus, and the
 * IFastAccess members read and replace the six control fields by integer token, passing other
 * tokens to PopUpMenu.
 */
using Ixtarex.Aspects;

namespace UserInterface.Menus.HUD.Controls
{
    using UserInterface.Assets;
    using UserInterface.Bridges.Setting;
    using UserInterface.Components;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Controls.GenericAlert;
    using UserInterface.Controls.Throbber;
    using UserInterface.Menus.Setting.Controls;
    using UserInterface.Utilities;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Flash.Display;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal class CoppaLegalPlayerConnectFacebook : PopUpMenu, IFastAccess
    {
        private NineSliceBase mc_background;
        private TextBase tf_title;
        private CloseButton btn_cancel;
        private SocialNetworkButton btn_facebook;
        private SocialNetworkButton btn_twitch;
        private SocialNetworkButton btn_google;
        /// <summary>
        /// Built on the first GetFastToken call. Each key pairs the assembly-qualified class name
        /// with a field name, and each value from 1 to 6 matches a case in SetFastValue and
        /// GetFastValue.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public CoppaLegalPlayerConnectFacebook()
        {
            this.TitleStrId = "";
            base.Name = "menu_connect_facebook";
            base.ViewId = "ui_connect_facebook";
        }

        /// <summary>
        /// Closes the popup by popping the top of the menu stack, which is this popup while its
        /// listeners are registered.
        /// </summary>
        private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            base.MenuStack.Pop();
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// The button state is read back from the bridge rather than taken from obj, so the button
        /// shows the real login state whether the attempt succeeded or failed. It ends the
        /// transaction that FacebookTouchEndHander began.
        /// </summary>
        private void FacebookLoginCallback(SnsResult obj)
        {
            this.btn_facebook.IsLoggedIn = new bool?(Root.GetBridge<SettingBridge>().IsSocialNetworkLoggedIn(Sns.Facebook));
            Root.GetControl<Throbber>().TransactionEnd("snsConnect");

            // Only a session error on Android uses the android-prefixed key. For example,
            // SessionError on Android gives "android.settings_facebook_connect_body_SessionError",
            // while every other result or platform builds a "menu.settings_facebook_connect_body_"
            // key.
            if ((PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android) && (obj == SnsResult.SessionError))
            {
                Root.GetControl<GenericAlert>().Alert("android.settings_facebook_connect_body_" + obj.ToString(), "menu.settings_facebook_connect_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false, false);
            }
            else
            {
                Root.GetControl<GenericAlert>().Alert("menu.settings_facebook_connect_body_" + obj.ToString(), "menu.settings_facebook_connect_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false, false);
            }
        }

        /// <summary>
        /// Mirrors FacebookLoginCallback for logout but has no Android-specific branch. The body
        /// key is the disconnect prefix plus the result name.
        /// </summary>
        private void FacebookLogoutCallback(SnsResult obj)
        {
            this.btn_facebook.IsLoggedIn = new bool?(Root.GetBridge<SettingBridge>().IsSocialNetworkLoggedIn(Sns.Facebook));
            Root.GetControl<Throbber>().TransactionEnd("snsConnect");
            Root.GetControl<GenericAlert>().Alert("menu.settings_facebook_disconnect_body_" + obj.ToString(), "menu.settings_facebook_disconnect_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false, false);
        }

        /// <summary>
        /// The throbber transaction starts before the bridge call. Only a callback or
        /// SnsConflictHandler ends it, and both pass the same "snsConnect" key, so that key must
        /// stay identical in all of them.
        /// </summary>
        private void FacebookTouchEndHander(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("snsConnect", null, true);

            // Logs in only when the stored state is known to be false. A state of true, or no
            // value at all, takes the logout branch.
            if (this.btn_facebook.IsLoggedIn.HasValue && !this.btn_facebook.IsLoggedIn.Value)
            {
                Root.GetBridge<SettingBridge>().Login(Sns.Facebook, new Action<SnsResult>(this.FacebookLoginCallback));
            }
            else
            {
                Root.GetBridge<SettingBridge>().Logout(Sns.Facebook, new Action<SnsResult>(this.FacebookLogoutCallback));
            }
        }

        /// <summary>
        /// Refreshes the Google button from the bridge and ends the throbber transaction. It then
        /// shows an alert whose android-prefixed body key ends with the result name.
        /// </summary>
        private void GooglePlayGamesLoginCallback(SnsResult obj)
        {
            this.btn_google.IsLoggedIn = new bool?(Root.GetBridge<SettingBridge>().IsSocialNetworkLoggedIn(Sns.GooglePlayGames));
            Root.GetControl<Throbber>().TransactionEnd("snsConnect");
            Root.GetControl<GenericAlert>().Alert("android.settings_googleplaygames_connect_body_" + obj.ToString(), "android.settings_googleplaygames_connect_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false, false);
        }

        /// <summary>
        /// Uses the same title key as the login callback. Only the body prefix differs.
        /// </summary>
        private void GooglePlayGamesLogoutCallback(SnsResult obj)
        {
            this.btn_google.IsLoggedIn = new bool?(Root.GetBridge<SettingBridge>().IsSocialNetworkLoggedIn(Sns.GooglePlayGames));
            Root.GetControl<Throbber>().TransactionEnd("snsConnect");
            Root.GetControl<GenericAlert>().Alert("android.settings_googleplaygames_disconnect_body_" + obj.ToString(), "android.settings_googleplaygames_connect_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false, false);
        }

        private void GooglePlayGamesTouchEndHander(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("snsConnect", null, true);

            // This test runs the opposite way to the Facebook and Twitch handlers. Logout runs
            // only when the state is known to be true, and false or no value leads to login.
            if (this.btn_google.IsLoggedIn.HasValue && this.btn_google.IsLoggedIn.Value)
            {
                Root.GetBridge<SettingBridge>().Logout(Sns.GooglePlayGames, new Action<SnsResult>(this.GooglePlayGamesLogoutCallback));
            }
            else
            {
                Root.GetBridge<SettingBridge>().Login(Sns.GooglePlayGames, new Action<SnsResult>(this.GooglePlayGamesLoginCallback));
            }
        }

        /// <summary>
        /// Builds every child into mc_content in order: background, title, close button, then the
        /// three network buttons. Later children draw over earlier ones, so the background must
        /// stay first.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            // The blocker behind the popup gets a dark tint and 0.9 alpha, so the screen under it
            // stays dimly visible.
            Colorize.Tint(base.mc_blocker, 0x1e2136u, 100);
            base.BlockerAlpha = 0.9f;

            // The stretchable background is 1200 by 700. Disabling mouse input on it and its
            // children means it never takes the touches itself.
            this.mc_background = new NineSliceBase(menuPopup.popup_strechable, 1200f, 700f, 2f);
            this.mc_background.MouseChildren = false;
            this.mc_background.MouseEnabled = false;
            this.mc_background.Name = "mc_background";
            this.mc_content.AddChild(this.mc_background);

            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.X = 80f;
            this.tf_title.Y = 78f;
            this.tf_title.Width = 1050f;
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 80;
            this.tf_title.TextColor = 0xeaecf6;
            this.tf_title.StringID = "menu.ageGating_coppa_popup_anniversary_2_title";
            this.mc_content.AddChild(this.tf_title);

            this.btn_cancel = new CloseButton();
            this.btn_cancel.Name = "btn_cancel";
            // Puts the close button against the right edge of the background, shifted down by its
            // own height. This depends on the background being created and sized first.
            this.btn_cancel.X = this.mc_background.Width - this.btn_cancel.Width;
            this.btn_cancel.Y = this.btn_cancel.Height;
            this.mc_content.AddChild(this.btn_cancel);

            // The three network buttons share X = 400 at 0.9 scale and stack at Y = 270, 410 and
            // 500.
            this.btn_facebook = new SocialNetworkButton(menuSettings.settings_icon_facebook);
            this.btn_facebook.Name = "btn_facebook";
            this.btn_facebook.ScaleX = 0.9f;
            this.btn_facebook.ScaleY = 0.9f;
            this.btn_facebook.X = 400f;
            this.btn_facebook.Y = 270f;
            this.btn_facebook.OnBackgroundImage = menuSettings.settings_btn_facebook_on;
            this.btn_facebook.OffBackgroundImage = menuSettings.settings_btn_facebook_off;
            this.btn_facebook.ConnectedStrId = "menu.settings_facebook_btn_already_connected";
            this.btn_facebook.DisconnectedStrId = "menu.settings_facebook_btn_connect";
            this.mc_content.AddChild(this.btn_facebook);

            this.btn_twitch = new SocialNetworkButton(menuSettings.settings_icon_twitch);
            this.btn_twitch.OnBackgroundImage = menuSettings.settings_btn_twitch_on;
            this.btn_twitch.OffBackgroundImage = menuSettings.settings_btn_twitch_off;
            this.btn_twitch.ConnectedStrId = "menu.settings_twitch_btn_unlink";
            this.btn_twitch.DisconnectedStrId = "menu.settings_twitch_btn_connect";
            this.btn_twitch.ScaleX = 0.9f;
            this.btn_twitch.ScaleY = 0.9f;
            this.btn_twitch.X = 400f;
            this.btn_twitch.Y = 410f;
            this.mc_content.AddChild(this.btn_twitch);

            // Login state is read when the popup is built and after each login or logout result,
            // and stored as a known value.
            this.btn_facebook.IsLoggedIn = new bool?(Root.GetBridge<SettingBridge>().IsSocialNetworkLoggedIn(Sns.Facebook));
            this.btn_twitch.IsLoggedIn = new bool?(Root.GetBridge<SettingBridge>().IsSocialNetworkLoggedIn(Sns.Twitch));

            this.btn_google = new SocialNetworkButton(menuSettings.settings_icon_googleplaygames);
            this.btn_google.Name = "btn_google";
            this.btn_google.ScaleX = 0.9f;
            this.btn_google.ScaleY = 0.9f;
            this.btn_google.X = 400f;
            this.btn_google.Y = 500f;
            this.btn_google.OnBackgroundImage = menuSettings.settings_btn_facebook_on;
            this.btn_google.OffBackgroundImage = menuSettings.settings_btn_facebook_off;
            this.btn_google.ConnectedStrId = "android.settings_googleplaygames_btn_already_connected";
            this.btn_google.DisconnectedStrId = "android.settings_googleplaygames_btn_connect";
            this.mc_content.AddChild(this.btn_google);

            // The Google state is read the same way as the other two, even on platforms where the
            // button is hidden.
            this.btn_google.IsLoggedIn = new bool?(Root.GetBridge<SettingBridge>().IsSocialNetworkLoggedIn(Sns.GooglePlayGames)); 
            this.btn_google.MouseEnabled = true;
            // The button is created and subscribed on every platform, so btn_google is never left
            // unset for the handlers or for fast access. It is only shown when the application's
            // platform id is Android.
            this.btn_google.Visible = PlatformId.Android == GameApplication.Instance.PlatformId;

            // Centering runs last, after all children are added and placed.
            this.Center();
        }

        /// <summary>
        /// Every subscription here has a matching removal in UnregisterFocusedListeners, so events
        /// reach this popup only while it has focus.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            this.btn_cancel.TouchEnd += new TouchEventHandler(this.CancelTouchEndHandler);
            this.btn_facebook.TouchEnd += new TouchEventHandler(this.FacebookTouchEndHander);
            this.btn_twitch.TouchEnd += new TouchEventHandler(this.TwitchTouchEndHander);
            // The bridge outlives the popup, so this subscription must be removed again or the
            // bridge would keep calling SnsConflictHandler.
            Root.GetBridge<SettingBridge>().SnsConflict += new SettingBridge.SettingsEventDelegate(this.SnsConflictHandler);
            this.btn_google.TouchEnd += new TouchEventHandler(this.GooglePlayGamesTouchEndHander);

        }

        /// <summary>
        /// Removal uses new delegate instances. These still detach the earlier handlers, because
        /// delegate equality compares the target object and the method.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            this.btn_cancel.TouchEnd -= new TouchEventHandler(this.CancelTouchEndHandler);
            this.btn_facebook.TouchEnd -= new TouchEventHandler(this.FacebookTouchEndHander);
            this.btn_twitch.TouchEnd -= new TouchEventHandler(this.TwitchTouchEndHander);
            Root.GetBridge<SettingBridge>().SnsConflict -= new SettingBridge.SettingsEventDelegate(this.SnsConflictHandler);
            this.btn_google.TouchEnd -= new TouchEventHandler(this.GooglePlayGamesTouchEndHander);
        }

        /// <summary>
        /// Only ends the throbber transaction. It shows no alert and does not refresh any button
        /// state.
        /// </summary>
        private void SnsConflictHandler(object sender, object args)
        {
            Root.GetControl<Throbber>().TransactionEnd("snsConnect");
        }

        /// <summary>
        /// Same pattern as the Facebook callbacks, with Twitch string keys and no platform branch.
        /// </summary>
        private void TwitchLoginCallback(SnsResult obj)
        {
            this.btn_twitch.IsLoggedIn = new bool?(Root.GetBridge<SettingBridge>().IsSocialNetworkLoggedIn(Sns.Twitch));
            Root.GetControl<Throbber>().TransactionEnd("snsConnect");
            Root.GetControl<GenericAlert>().Alert("menu.settings_twitch_connect_body_" + obj.ToString(), "menu.settings_twitch_connect_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false, false);
        }

        private void TwitchLogoutCallback(SnsResult obj)
        {
            this.btn_twitch.IsLoggedIn = new bool?(Root.GetBridge<SettingBridge>().IsSocialNetworkLoggedIn(Sns.Twitch));
            Root.GetControl<Throbber>().TransactionEnd("snsConnect");
            Root.GetControl<GenericAlert>().Alert("menu.settings_twitch_disconnect_body_" + obj.ToString(), "menu.settings_twitch_disconnect_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false, false);
        }

        /// <summary>
        /// Same decision as FacebookTouchEndHander: login only when the state is known false,
        /// otherwise logout.
        /// </summary>
        private void TwitchTouchEndHander(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("snsConnect", null, true);

            if (this.btn_twitch.IsLoggedIn.HasValue && !this.btn_twitch.IsLoggedIn.Value)
            {
                Root.GetBridge<SettingBridge>().Login(Sns.Twitch, new Action<SnsResult>(this.TwitchLoginCallback));
            }
            else
            {
                Root.GetBridge<SettingBridge>().Logout(Sns.Twitch, new Action<SnsResult>(this.TwitchLogoutCallback));
            }
        }

        /// <summary>
        /// Level 0 means a field declared in this class. Any higher level is passed to the base
        /// class one level down, so level 1 reaches the fields resolved by PopUpMenu.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.SetFastValueAtLevel(token, level - 1, value);
                return;
            }

            // The cases must keep the same numbers as __FastAccessMap. A changed number would
            // assign a value to the wrong field or fail the cast.
            switch (token)
            {
                case 1:
                    this.mc_background = (NineSliceBase) value;
                    break;
                case 2:
                    this.tf_title = (TextBase) value;
                    break;
                case 3:
                    this.btn_cancel = (CloseButton) value;
                    break;
                case 4:
                    this.btn_facebook = (SocialNetworkButton) value;
                    break;
                case 5:
                    this.btn_twitch = (SocialNetworkButton) value;
                    break;
                case 6:
                    this.btn_google = (SocialNetworkButton) value;
                    break;
                default:
                    // A token outside 1 to 6 at this level throws instead of being ignored.
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Reverses SetFastValue: level 0 returns one of this class's fields, and higher levels are
        /// resolved by the base class at level - 1.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.GetFastValueAtLevel(token, level - 1);
            }

            switch (token)
            {
                case 1:
                    return this.mc_background;
                case 2:
                    return this.tf_title;
                case 3:
                    return this.btn_cancel;
                case 4:
                    return this.btn_facebook;
                case 5:
                    return this.btn_twitch;
                case 6:
                    return this.btn_google;
                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so the lazy map is built only once,
        /// even when called from several threads at the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static new int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(6)
                {
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.CoppaLegalPlayerConnectFacebook", "mc_background"), 1 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.CoppaLegalPlayerConnectFacebook", "tf_title"), 2 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.CoppaLegalPlayerConnectFacebook", "btn_cancel"), 3 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.CoppaLegalPlayerConnectFacebook", "btn_facebook"), 4 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.CoppaLegalPlayerConnectFacebook", "btn_twitch"), 5 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.CoppaLegalPlayerConnectFacebook", "btn_google"), 6 }
                };
            }

            int token;
            // When this class has no such field, the lookup goes to PopUpMenu with level + 1. A
            // field found one class up therefore comes back tagged with level 1.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = PopUpMenu.GetFastToken(fastTokenKey, level + 1);
            }
            else
            {
                // The level goes into the bits above bit 23, and the field number stays in the low
                // bits. For example, btn_twitch (5) at level 2 gives 5 | (2 << 24) = 33554437.
                token |= level << 24;
            }

            return token;
        }
    }
}
