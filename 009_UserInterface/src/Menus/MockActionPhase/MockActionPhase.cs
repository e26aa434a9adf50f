using System;

using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Bridges;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Components;

using UserInterface.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Background;

using UserInterface.DataManagers;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult;
using UserInterface.Menus.MockActionPhase;
using UserInterface.Utilities;

using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Game;
using UserInterface.Controls.Throbber;
using Ixtarex.Aspects;
namespace UserInterface.Menus.MockActionPhase
{
    public class MockActionPhase : MenuBase
    {
        private TextBase tf_actionPhase;
        private PlaceholderButton btn_lose;
        private PlaceholderButton btn_play;
        private PlaceholderButton btn_win;
        private Sprite mc_background;
        private TextBase _timerText;
        private TextBase _timeLeftText;
        /// <summary>
        /// The pending countdown tick, or null when none is scheduled; handlers check for null
        /// before calling Kill.
        /// </summary>
        private Tween _delayedCall;
        /// <summary>
        /// Seconds left, set to 40 in Init; the "40" first shown in _timeLeftText has to agree with
        /// it.
        /// </summary>
        private int _currentSeconds;



        public MockActionPhase()
        {
            Name = "menu_actionPhase";
            ShowFreemiumBar = false;
            BackgroundType = global::UserInterface.Controls.Background.BackgroundType.None;
        }

        protected override void Init()
        {
            base.Init();

            // Drawn at a fixed 2048x1154; OnFocusIn stretches it to the stage each time the menu
            // gains focus.
            mc_background = global::UserInterface.Utilities.Draw.DrawRectangle(0, 0, 2048, 1154, 0x333333, null);
            mc_background.Name = "mc_background";
            AddChild(mc_background);


            _timerText = new TextBase();
            _timerText.Name = "timerText";
            _timerText.X = 50;
            _timerText.Y = 550;
            _timerText.FontSize = 80;
            _timerText.TextColor = 0xD5CCB2;
            _timerText.Width = 2048 - 100;
            _timerText.Text = "You will automatically win in:";
            AddChild(_timerText);


            _timeLeftText = new TextBase();
            _timeLeftText.Name = "timeLeftText";
            _timeLeftText.X = 50;
            _timeLeftText.Y = 750;
            _timeLeftText.FontSize = 80;
            _timeLeftText.TextColor = 0xD5CCB2;
            _timeLeftText.Width = 2048 - 100;
            _timeLeftText.Text = "40";
            AddChild(_timeLeftText);

            btn_win = new PlaceholderButton(300, 200);
            btn_win.Name = "btn_win";
            btn_win.Anchor(Control.HAnchorType.LEFT, 25);
            btn_win.Anchor(Control.VAnchorType.BOTTOM, 10);
            btn_win.Label = "Win";
            AddChild(btn_win);

            btn_play = new PlaceholderButton(300, 200);
            btn_play.Name = "btn_play";
            btn_play.Anchor(Control.HAnchorType.RIGHT, 0);
            btn_play.Anchor(Control.VAnchorType.BOTTOM, 10);
            btn_play.Label = "Play";
            AddChild(btn_play);

            btn_lose = new PlaceholderButton(300, 200);
            btn_lose.Name = "btn_lose";
            btn_lose.Anchor(Control.HAnchorType.CENTER, 25);
            btn_lose.Anchor(Control.VAnchorType.BOTTOM, 10);
            btn_lose.Label = "Lose";
            AddChild(btn_lose);


            tf_actionPhase = new TextBase();
            tf_actionPhase.Name = "tf_actionPhase";
            tf_actionPhase.X = 50;
            tf_actionPhase.Y = 350;
            tf_actionPhase.FontSize = 102;
            tf_actionPhase.TextColor = 0xD5CCB2;
            tf_actionPhase.Width = 2048 - 100;
            tf_actionPhase.Text = "Action Phase";
            AddChild(tf_actionPhase);


            // The countdown starts when the menu is built, not when it gains focus.
            _currentSeconds = 40;
            _delayedCall = Tween.DelayedCall(1000, ReduceSeconds, null, null);
            
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            btn_lose.TouchEnd += LoseTouchEndHandler;
            btn_play.TouchEnd += PlayTouchEndHandler;
            btn_win.TouchEnd += WinTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_lose.TouchEnd -= LoseTouchEndHandler;
            btn_play.TouchEnd -= PlayTouchEndHandler;
            btn_win.TouchEnd -= WinTouchEndHandler;
        }


        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            Utilities.PositionUtilities.SetFullScreen(mc_background, Stage, true);
            Root.GetBridge<NotificationBridge>().SuspendNotifications("KEY_ROOT");

            // Play is shown only in scenario mode, the only mode PlayTouchEndHandler acts on.
            btn_play.Visible = (Root.ActiveGameMode == RootManager.MenuGameMode.Scenario);
            
        }

        #region Handlers
        protected virtual void LoseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Stopping the tick here keeps the countdown from later requesting a win and pushing
            // Victory over Defeat.
            if (_delayedCall != null) {
                _delayedCall.Kill();
                _delayedCall = null;
            }

            MenuStack.Push(typeof(Defeat));
        }

        private void PlayTouchEndHandler(object sender, TouchEventArgs touchEvent) {
            if (_delayedCall != null) {
                _delayedCall.Kill();
                _delayedCall = null;
            }

            // In any other mode nothing happens, but the timer is already stopped, so the screen
            // stays without a countdown.
            switch (Root.ActiveGameMode) {
                case RootManager.MenuGameMode.Scenario:


                    // This key must match the TransactionEnd call in PlayLevelCallback.
                    Root.GetControl<Throbber>().TransactionBegin("MockActionPhasePlayLevel");
                    Root.GetBridge<GameplayBridge>().PlayLevel(PlayLevelCallback);
                    break;
            }
        }

        private void PlayLevelCallback(StartMissionResult obj) {
            // Root is null once the menu is detached; the callback then does nothing.
            if (Root == null) return;
            Root.GetControl<Throbber>().TransactionEnd("MockActionPhasePlayLevel");

            // On success nothing is done here; on failure an alert shows the server message, or a
            // default text when it is empty.
            if (obj.SubStatus != StartMissionStatus.Success) {
                Root.GetControl<GenericAlert>().Alert(string.IsNullOrEmpty(obj.ErrorMessage) ? "Unspecified error" : obj.ErrorMessage);
            }
        }

        protected virtual void WinTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_delayedCall != null) {
                _delayedCall.Kill();
                _delayedCall = null;
            }

            // This key must match the TransactionEnd call in DebugBeatLevelCallback.
            Root.GetControl<Throbber>().TransactionBegin("MockActionPhaseBeatLevel");
            Root.GetBridge<GameplayBridge>().DebugBeatLevel(DebugBeatLevelCallback);
        }
        #endregion END handlers

        private void ReduceSeconds(object param)
        {
            // Without a Stage or Root the chain ends here, because no further tick is scheduled.
            if (Stage == null || Root == null) return;

            // The tick that called this has already fired, so clearing the field keeps handlers
            // from killing a finished tween.
            _delayedCall = null;

            // Each tick decrements first and then displays, so starting from 40 the label shows 39
            // down to 0, and the win request goes out on the 40th tick, about 40 seconds after
            // Init.
            _currentSeconds -= 1;
            _timeLeftText.Text = _currentSeconds.ToString();

            if (_currentSeconds == 0) {
                Root.GetControl<Throbber>().TransactionBegin("MockActionPhaseBeatLevel");
                Root.GetBridge<GameplayBridge>().DebugBeatLevel(DebugBeatLevelCallback);
            }
            else {
                _delayedCall = Tween.DelayedCall(1000, ReduceSeconds, null, null);
            }

        }

        private void DebugBeatLevelCallback(MissionResult result) {
            Root.GetControl<Throbber>().TransactionEnd("MockActionPhaseBeatLevel");

            // Only an OK status pushes Victory; any other status shows an alert, using a default
            // text when the error message is empty.
            if (result.StatusCode == MissionResult.Status.OK) {
                MenuStack.Push(typeof(Victory));
            }
            else {
                Root.GetControl<GenericAlert>().Alert(string.IsNullOrEmpty(result.ErrorMessage) ? "Error connecting to the server" : result.ErrorMessage);
            }
        }

    }
}
