/*
 * Handles the root UI's input: gamepad connect and disconnect, gamepad input on the click-anywhere
 * screen, and the back and menu keys. A gamepad connection asks the HUD, once per connection, to
 * show its gamepad popup; the HUD's hide event stores the choice and pops the detect popup. The
 * back key goes through a fixed priority chain: ads component, popups component, system alerts,
 * generic alerts, popup menus, the popup layer, and finally the focused menu or the freemium bar.
 */
using System;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Gamepad;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Menus.Debug;
using UserInterface.Menus.Setting.Controls;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Managers
{
    public partial class RootManager : MovieClip, IFastAccess
    {
        /// <summary>
        /// Acts only while the gamepad detect popup is on top of the menu stack, so a stray hide
        /// event changes nothing.
        /// </summary>
        private void HuComponent_HideGamepadPopUpEvent(object sender, EventArgs e)
        {
            if (MenuStack?.Top is GamepadDetectPopUp)
            {
                // Storing true here makes later ShowGamepadPopUp calls switch straight to gamepad
                // mode without pushing the popup.
                LocalStorageManager.SetData("HISTORY.KEY_USE_GAMEPAD_DEFAULT", true);
                InputManager.ShowCursor(true);
                Game.ControlModeManager.ControlMode_Gamepad();
                MenuStack?.Pop();
            }
        }

        private void InputManager_OnGamepadConnection(bool isConnected)
        {
            if (!isConnected)
            {
                // On disconnect the flag is cleared, so the next connection can prompt again, and
                // control returns to default mode with the cursor hidden.
                MenuManager.ShowToastMessage(LocalizationManager.FromStringID("android.CONTROLLER_DISCONNECT"), 300);
                InputManager.ShowCursor(false);
                Game.HudComponent.IsGamepadPopUpShowed = false;
                Game.ControlModeManager.ControlMode_Default();
            }
            else if (!Game.HudComponent.IsGamepadPopUpShowed)
            {
                // A gamepad plugged in: the HUD asks once whether to play with it, until it goes away.
                Game.HudComponent.IsGamepadPopUpShowed = true;
                hudComponent.ShowGamepadPopUp();
            }
        }

        private void InputManager_OnGamepadInputReceived(InputSource src, float value)
        {
            // Any gamepad input with value zero on the click-anywhere screen injects a press then
            // a release at the stage centre, e.g. (640, 360) on a 1280x720 stage.
            if (value == 0 && IsShowClickAnywhere)
            {
                InputManager.TouchPressEvent(true, 1048576, Stage.StageWidth / 2, Stage.StageHeight / 2);
                InputManager.TouchPressEvent(false, 1048576, Stage.StageWidth / 2, Stage.StageHeight / 2);
            }
        }

        private void ShowGamepadPopUp()
        {
            // The saved gamepad default is checked before do-not-ask-again, so it wins when both
            // are set; the popup is pushed only when neither is set.
            var useGamepad = LocalStorageManager.GetData("HISTORY.KEY_USE_GAMEPAD_DEFAULT", false);
            var doNotAskAgain = LocalStorageManager.GetData("HISTORY.KEY_USE_GAMEPAD_DO_NOT_ASK_AGAIN", false);
            if (useGamepad)
            {
                InputManager.ShowCursor(true);
                Game.ControlModeManager.ControlMode_Gamepad();
                return;
            }
            if (doNotAskAgain)
            {
                Game.ControlModeManager.ControlMode_Default();
                return;
            }

            // During the first loading the world is resumed rather than paused before the popup is
            // pushed.
            if (Loading.FirstLoading.IsLoading)
                Stage.World.ResumeGame();
            else
                Stage.World.PauseGame();

            MenuStack.Push(typeof(GamepadDetectPopUp), null);
        }

        private bool IsPopup(string titleId, PopUpArgs popup)
        {
            string titleStr = Stage.World.Localization.FormatString(new LocId(titleId, false));
            // A popup matches if its TitleStrID equals either the localized title or the raw title
            // id; a null popup never matches.
            return popup?.TitleStrID.Equals(titleStr) != true ? popup?.TitleStrID.Equals(titleId) ?? false : true;
        }

        public void OnBackKeyPress()
        {
            // An ads component or the popups component that consumes the key ends all further
            // handling.
            if (Profile != null && Profile.FedId.IsValid && Stage.World.CRM?.GetUserComponent<GameAdsComponent>(Profile.FedId) is GameAdsComponent adsComponent && adsComponent.HandleBackKey())
                return;

            if (Stage.World.GetGlobalComponent<PopUpsComponent>() is PopUpsComponent popupsComponent && popupsComponent.ClosePopup())
                return;

            MenuBase focusedMenu = GetFocusedMenu();
            var systemAlert = this.GetControl<SystemAlert>()?.CurrentGenericAlert;
            var genericAlert = this.GetControl<GenericAlert>()?.CurrentGenericAlert;
            // Computed up front but consulted only after system alerts and the profanity alert, so
            // those take precedence over it.
            var shouldShowCannotGoBack = this.GetBridge<Bridges.Tutorial.TutorialBridge>()?.IsTutorialRunning == true
                || this.GetControl<Controls.Throbber.Throbber>()?.Shown == true
                || this.GetControl<Controls.Throbber.SystemThrobber>()?.Shown == true
                || (focusedMenu?.Children[focusedMenu.NumChildren - 1] is Controls.Throbber.Throbber)
                || IsPopup("windows.POPUP_APPLY_LINK_CODE_SUCCESS_TITLE", genericAlert)
                || IsPopup("tech.AccountReload_title", genericAlert);
            // A system alert decides the outcome by title: banned opens customer care without
            // awaiting it, some titles close, a required update minimizes the app, and any other
            // shows cannot-go-back.
            if (systemAlert != null)
            {
                if (IsPopup("tech.error_banned_title", systemAlert))
                {
                    var browser = Stage.World.Browser;
                    if (browser != null)
                        MoreAsync.FireAndForgetTask(browser.ShowCustomerCareWithBanType(Stage.World.Browser.CancellationToken));
                }
                else if (IsPopup("tech.message_update_optional_title", systemAlert)
                    || IsPopup("menu.common_alert_title_warning", systemAlert)
                    || IsPopup("hud.mobahud_character_selection_no_duplicate_title", systemAlert))
                {
                    CloseAlertPopup(true);
                }
                else if (IsPopup("tech.error_required_update_title", systemAlert))
                {
                    MenuManager.MinimizeAppAndroid();
                }
                else
                {
                    MenuManager.ShowCannotGoBack();
                }
            }
            else if (IsPopup("menu.error_changeName_profanity_title", genericAlert))
            {
                // The profanity alert closes even when the cannot-go-back conditions hold, because
                // it is checked first.
                CloseAlertPopup(false);
            }
            else if (shouldShowCannotGoBack)
            {
                MenuManager.ShowCannotGoBack();
            }
            else if (genericAlert != null)
            {
                CloseAlertPopup(false);
            }
            else if (focusedMenu is PopUpMenu)
            {
                focusedMenu.OnBackKeyPress();
            }
            else if (LayerPopUps.NumChildren > 1 && LayerPopUps.Children[LayerPopUps.NumChildren - 1] is PopUp && !(LayerPopUps.Children[LayerPopUps.NumChildren - 1] is Controls.GenericAlert.GenericAlert))
            {
                // Removes the topmost child only when the layer has more than one child and that
                // child is a PopUp other than a GenericAlert.
                LayerPopUps.RemoveChildAt(LayerPopUps.NumChildren - 1);
            }
            else
            {
                var backgroundType = this.GetControl<Controls.Background.Background>()?.BackgroundType ?? Controls.Background.BackgroundType.None;

                // Chat or a player profile on top of the popup stack takes the back press itself
                // instead of the focused menu.
                if (PopUpStack?.Top is Menus.Chat.Chat || PopUpStack?.Top is Controls.Social.PlayerProfilePopUp)
                {
                    (PopUpStack.Top as MenuBase).OnBackKeyPress();
                    return;
                }
                // With a matched lobby shown over the social hub background, back is routed to the
                // freemium bar.
                if (this.GetBridge<Bridges.Multiplayer.MultiplayerBridge>()?.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.Matched && backgroundType == Controls.Background.BackgroundType.SocialHub)
                {
                    this.GetControl<FreemiumBar>().OnBackKeyPress();
                }
                else
                {
                    focusedMenu.OnBackKeyPress();
                }
            }
        }

        /// <summary>
        /// Does nothing unless the HUD is focused; then it closes an open generic alert, or
        /// otherwise acts as a back press on the HUD.
        /// </summary>
        public void OnMenuKeyPress()
        {
            if (GetFocusedMenu() is Menus.HUD.HUD)
            {
                GenericAlert genericAlert = this.GetControl<GenericAlert>();
                if (genericAlert?.CurrentGenericAlert == null)
                {
                    // Simulate BackKey Press
                    GetFocusedMenu().OnBackKeyPress();
                }
                else
                {
                    CloseAlertPopup(false);
                }
            }
        }

        public void PushDebugMenu(string category = null)
        {
            // Non-developer profiles get no menu; the default category is set before the push.
            if (Profile.IsDeveloper)
            {
                DHDebugMenu.DefaultSelectedCategory = category;
                MenuStack.Push(typeof(DHDebugMenu), null);
            }
        }
    }
}
