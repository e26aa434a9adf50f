/*
 * Shows a modal prompt asking whether to switch to gamepad control, with a checkbox for not asking
 * again. Init lays out the background, buttons, texts and checkbox inside mc_content, then centres
 * the popup. While the popup has focus, the Yes and No handlers write two stored flags, record
 * which button was used in isConfirmPressed and pop the menu. OnPop reads that flag to choose
 * whether to switch control mode and push the gamepad tutorial, restores the tutorial layer when
 * needed, and always resumes the world.
 */
using System;
using Game;
using Ixtarex.Aspects;
using UserInterface.Components;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Tutorial;
using UserInterface.Managers;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Menus.Setting.Controls
{
    public class GamepadDetectPopUp : PopUpMenu, IFastAccess
	{

        /// <summary>
        /// Stays false unless Yes was pressed, so the back key or No makes OnPop take the cancel
        /// branch.
        /// </summary>
        private bool isConfirmPressed = false;

        private TextBase tf_title;
        private TextBase tf_controllerDectected;
        private TextBase tf_askAgain;
        private AgeGatingCheckbox mc_askAgain;
        private SimpleButton btn_confirm;
        private SimpleButton btn_cancel;

        public GamepadDetectPopUp()
        {
            
        }
        
        protected override void Init()
        {
            base.Init();

            // Shows the cursor so the buttons can be clicked; the No handler hides it again, but
            // Yes leaves it shown.
            InputManager.ShowCursor(true);

            // The background's Width is used below to size the text fields, so it must exist
            // before them.
            NineSliceBase l_background = new NineSliceBase(global::UserInterface.Assets.menuPopup.popup_strechable, 950, 600, 2);
            l_background.Name = "mc_background";
            mc_content.AddChild(l_background);

            btn_cancel = new SimpleButton(global::UserInterface.Assets.commonButton.btn_large);
            btn_cancel.Name = "btn_cancel";
            btn_cancel.LabelID = "menu.common_btn_no";
            btn_cancel.X = 505f;
            btn_cancel.Y = 450f;
            btn_cancel.SfxTouchEnd = "sfx_ui_back";
            btn_cancel.MouseEnabled = true;
            mc_content.AddChild(btn_cancel);

            btn_confirm = new SimpleButton(global::UserInterface.Assets.commonButton.btn_large);
            btn_confirm.Name = "btn_confirm";
            btn_confirm.X = 75f;
            btn_confirm.Y = 450f;
            btn_confirm.LabelID = "menu.common_btn_yes";
            btn_confirm.SfxTouchEnd = "sfx_ui_confirm";
            btn_confirm.MouseEnabled = true;
            mc_content.AddChild(btn_confirm);

            tf_controllerDectected = new TextBase();
            tf_controllerDectected.Name = "tf_warning";
            tf_controllerDectected.X = 90f;
            tf_controllerDectected.Y = 200f;
            // Gives equal margins on both sides: if the background keeps its 950 width, the text
            // is 950 - 90 * 2 = 770 wide.
            tf_controllerDectected.Width = l_background.Width - tf_controllerDectected.X * 2f;
            tf_controllerDectected.FontName = "Roboto";
            tf_controllerDectected.FontSize = 35;
            tf_controllerDectected.Align = global::Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            tf_controllerDectected.VAlign = global::Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Center;
            tf_controllerDectected.Multiline = true;
            // Adds a line break after every period, so each sentence of the localized message
            // starts on a new line of the multiline field.
            tf_controllerDectected.Text = LocalizationManager.FromStringID("android.controller_detected").Replace(".", ".\n");
            mc_content.AddChild(tf_controllerDectected);

            mc_askAgain = new AgeGatingCheckbox();
            mc_askAgain.Name = "mc_askAgain";
            mc_askAgain.X = 100f;
            mc_askAgain.Y = 320f;
            // Starts unchecked, so pressing a button without ticking it stores false for the
            // do-not-ask flag.
            mc_askAgain.Checked = false;
            mc_content.AddChild(mc_askAgain);

            tf_askAgain = new TextBase();
            tf_askAgain.Name = "tf_askAgain";
            tf_askAgain.X = 200f;
            tf_askAgain.Y = 340f;
            // Fits the label between the checkbox and the right margin: background width minus
            // twice the checkbox X (100 * 2 = 200) minus the checkbox's own width.
            tf_askAgain.Width = l_background.Width - mc_askAgain.X * 2f - mc_askAgain.Width;
            tf_askAgain.FontName = "Roboto";
            tf_askAgain.FontSize = 35;
            tf_askAgain.TextColor = 0x9698F4;
            tf_askAgain.Align = global::Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            tf_askAgain.VAlign = global::Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Center;
            tf_askAgain.StringID = "android.controller_ask_again";
            mc_content.AddChild(tf_askAgain);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.X = 75f;
            tf_title.Y = 75f;
            tf_title.Width = 850f;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 60;
            tf_title.TextColor = 0xeaecf6;
            tf_title.Align = global::Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Right;
            tf_title.StringID = "android.CONTROLLER_CONNECTED";
            mc_content.AddChild(tf_title);

            BlockerAlpha = 0.95f;

            // Runs last so the centring uses the size of all the children added above.
            Center();
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // Button handlers are attached only while the popup has focus;
            // UnregisterFocusedListeners removes exactly the same three handlers.
            btn_confirm.TouchEnd += ConfirmTouchEndHandler;
            btn_cancel.TouchEnd += CancelTouchEndHandler;

            // Keeps the blocker covering the whole stage after a resize.
            Stage.StageResized += StageResizedHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
            btn_cancel.TouchEnd -= CancelTouchEndHandler;

            Stage.StageResized -= StageResizedHandler;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
        }

        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // While a tutorial runs, this popup is registered as an exception target and the
            // tutorial layer is hidden so it does not cover the popup; OnPop shows the layer again
            // unless the controller tutorial is pushed.
            if (Root.GetBridge<TutorialBridge>().IsTutorialRunning)
            {
                Root.GetBridge<TutorialBridge>().RegisterExceptionTarget(this);

                Root.LayerTutorial.Visible = false;
            }
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);

            // Read before the branch and defaults to false when nothing is stored, so the first
            // confirmation pushes the controller tutorial.
            bool isUseGamepadTutorialShowed = LocalStorageManager.GetData<bool>(LocalStorageManager.KEY_USE_GAMEPAD_TUTORIAL_SHOWED, false);

            if (isConfirmPressed)
            {
                // Checked at close time: if gamepad 0 has disconnected, the control mode is left
                // as it was, but the tutorial push below still happens.
                if (InputManager.IsGamepadConnected(0))
                {
                    Game.ControlModeManager.ControlMode_Gamepad();
                }

                if (isUseGamepadTutorialShowed == false)
                {
                    MenuStack.Push(typeof(global::UserInterface.Menus.HUD.TutorialGamepad), null);
                }
                else if (Root.GetBridge<TutorialBridge>().IsTutorialRunning)
                {
                    Root.LayerTutorial.Visible = true;
                }
            }
            else
            {
                // On confirm the tutorial layer stays hidden only when the controller tutorial
                // is pushed instead.
                if (Root.GetBridge<TutorialBridge>().IsTutorialRunning)
                {
                    Root.LayerTutorial.Visible = true;
                }
            }

            // Runs on every pop, whichever button closed the popup.
            Stage.World.ResumeGame();
        }

        private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // With the box ticked, Yes stores true for both keys (use gamepad by default, don't
            // ask again); unticked, both become false. Save persists them at once.
            LocalStorageManager.SetData<bool>("HISTORY.KEY_USE_GAMEPAD_DEFAULT", mc_askAgain.Checked);
            LocalStorageManager.SetData<bool>("HISTORY.KEY_USE_GAMEPAD_DO_NOT_ASK_AGAIN", mc_askAgain.Checked);
            LocalStorageManager.Save();

            // Set before MenuStack.Pop so that OnPop sees the choice when the popup is removed.
            isConfirmPressed = true;

            MenuStack.Pop();
        }

        private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            InputManager.ShowCursor(false);

            // No always clears the default flag, while the do-not-ask flag still follows the
            // checkbox.
            LocalStorageManager.SetData<bool>("HISTORY.KEY_USE_GAMEPAD_DEFAULT", false);
            LocalStorageManager.SetData<bool>("HISTORY.KEY_USE_GAMEPAD_DO_NOT_ASK_AGAIN", mc_askAgain.Checked);
            LocalStorageManager.Save();

            isConfirmPressed = false;

            MenuStack.Pop();
        }

        private void OnMenuKeyPressConfirm()
        {
            ConfirmTouchEndHandler(null, null);
        }

        protected virtual void StageResizedHandler(object sender, EventArgs e)
        {
            // Stretches the blocker over the stage with zero margins on all four sides.
            PositionUtilities.SetFullScreen(mc_blocker, Stage, 0, 0, 0, 0);
        }

        /// <summary>
        /// The back key acts exactly like No: it hides the cursor, clears the default flag, saves
        /// and pops.
        /// </summary>
        public override void OnBackKeyPress()
        {
            CancelTouchEndHandler(null, null);
        }
    }
}
