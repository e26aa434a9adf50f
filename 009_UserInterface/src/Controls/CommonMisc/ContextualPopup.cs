/*
 * A popup menu that shows one large button per dictionary entry, passing Params to the action of
 * the pressed button. Show rebuilds the buttons, fades the popup in and subscribes to the stage's
 * captured touch-begin. The popup closes when a button is pressed, when the user touches outside
 * it, on Destroy, or after a delay if AutoDispose is set. Each of these routes ends in
 * StageTouchBeginHandler. That method unsubscribes from the stage, detaches the button handlers,
 * kills any pending auto-close tween and hides the popup.
 */
using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonMisc
{
    using System;
    using System.Collections.Generic;
    using Ixtarex.Engine.UI.Animation;
    using Ixtarex.Engine.UI.Flash.Display;
    using UserInterface.Bridges.Sound;
    using UserInterface.Components;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Utilities;
    using Assets = UserInterface.Assets;

    public class ContextualPopup : ContainerBase
    {
        #region public properties
        /// <summary>
        /// Read only inside Show, so changing it while the popup is open has no effect until the
        /// next Show.
        /// </summary>
        public bool AutoDispose { get; set; }
        /// <summary>
        /// Used by Show as the delay for the auto-close call when AutoDispose is true.
        /// </summary>
        public float AutoDisposeDelay { get; set; } = 10000;
        /// <summary>
        /// Each key becomes a button's LabelID and is looked up again on press. A null action is
        /// allowed and simply closes the popup.
        /// </summary>
        public Dictionary<string, Action<ContextualParams>> Buttons { get; private set; }
        public ContextualParams Params { get; set; }
        #endregion

        #region public function
        public ContextualPopup()
        {
            this.mc_background = new NineSliceBase(Assets.menuGuild.guild_contextualMenu, 375, 150, 2);
			this.Name = "mc_background";
            this.AddChild(this.mc_background);

            this.mc_buttonHolder = new Sprite();
            this.mc_buttonHolder.Name = "mc_buttonHolder";
            // With buttons spaced 100 apart and a background height of 60 + 100 * count, this
            // offset leaves room around the buttons. For example, 3 buttons give a background
            // height of 360.
            this.mc_buttonHolder.X = 30;
            this.mc_buttonHolder.Y = 30;
            this.AddChild(this.mc_buttonHolder);
        }

        protected override void Destroy()
        {
            // Runs the close path before the base teardown, so the stage subscription and the
            // auto-close tween are released.
            this.StageTouchBeginHandler();
            base.Destroy();
        }

        public void Show(Dictionary<string, Action<ContextualParams>> buttons, ContextualParams param = null)
        {
            // Clears the buttons first, so reopening the popup with a new dictionary drops the old
            // buttons and their handlers.
            ClearButtons();
            base.Show();
            this.Buttons = buttons;
            this.Params = param;
            // A null or empty dictionary closes the popup immediately after it is shown.
            if (this.Buttons == null || this.Buttons.Count == 0)
            {
                this.Dispose();
                return;
            }

            // Resets to transparent so that the tween below starts from the same state on every
            // Show.
            this.Alpha = 0;
            int i = 0;
            foreach (KeyValuePair<string, Action<ContextualParams>> pair in this.Buttons)
            {
                var btn = new SimpleButton(Assets.commonButton.btn_large);
                btn.Name = "btn_" + i;
                btn.ScaleX = btn.ScaleY = 0.85f;
                btn.Y = 100 * i;
                btn.LabelID = pair.Key;
                btn.TouchEnd += this.ButtonTouchEndHandler;
                this.mc_buttonHolder.AddChild(btn);
                i++;
            }
            this.mc_background.ResizedHeight = 60 + 100 * this.Buttons.Count;
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_pop-up_opening");
            TweenLite.To(this,250, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 1));

            // Removes the handler before adding it, so repeated Show calls never register it
            // twice.
            this.Stage.CaptureTouchBegin -= this.StageTouchBeginHandler;
            this.Stage.CaptureTouchBegin += this.StageTouchBeginHandler;

            if (this.AutoDispose)
            {
                // Keeps the tween so that an earlier close by touch or by button can kill it
                // before it fires.
                this.AutoDisposeTween = Tween.DelayedCall(this.AutoDisposeDelay, this.Dispose, null, this._cancellationToken);
            }
        }

        /// <summary>
        /// The optional parameter makes this fit the delayed-call callback. It passes no touch
        /// event, so the inside-the-popup check is skipped and the popup always closes.
        /// </summary>
        private void Dispose(object param = null)
        {
            this.StageTouchBeginHandler();
        }

        private void ClearButtons()
        {
            foreach (var child in this.mc_buttonHolder.Children)
            {
                // stupid code T.T but it'll be easier to unregister the handler if we have a reference to the button ^^
                var btn = (SimpleButton)child;
                btn.TouchEnd -= this.ButtonTouchEndHandler;
            }

            this.mc_buttonHolder.RemoveAllChildren();
        }
        #endregion

        #region private function
        private void StageTouchBeginHandler(object sender = null, TouchEventArgs touchEvent = null)
		{
			// When the popup is not on a stage, nothing is unsubscribed and Hide is not called.
			if(this.Stage == null)
			{
                return;
			}

            // Ignores touches on the popup or its buttons, so a button press can finish and run
            // its own action.
            if (touchEvent != null && DisplayObjectUtilities.IsDisplayObjectChildOf(touchEvent.Target, this))
			{
				return;
			}

            this.Stage.CaptureTouchBegin -= this.StageTouchBeginHandler;
            this.ClearButtons();

            if (this.AutoDisposeTween != null)
			{
				this.AutoDisposeTween.Kill(false);
				this.AutoDisposeTween = null;
			}
			this.Hide();
		}

        private void ButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
            // Finds the action by the pressed button's LabelID. The action runs before the popup
            // closes.
            this.Buttons[((SimpleButton)touchEvent.Target).LabelID]?.Invoke(this.Params);
            this.Dispose();
        }
        #endregion

        #region private properties
        private Tween AutoDisposeTween;
        private NineSliceBase mc_background;
        private Sprite mc_buttonHolder;
        #endregion
    }
}
