/*
 * Extends the base throbber to block mouse input on the stage while a transaction runs over the
 * HUD menu. It also reveals its content after a delay when it is not always visible. Input is
 * restored and pending delayed calls are cancelled once KeyStack is empty.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine.UI;
using System.Diagnostics.CodeAnalysis;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Menus.HUD;

namespace UserInterface.Controls.Throbber
{
    public class SystemThrobber : Throbber
    {
        public SystemThrobber() : base() { }

        private bool _stageInputBlocked;

        /// <summary>
        /// Hides the base method rather than overriding it, so callers typed as the base class
        /// bypass the input blocking.
        /// </summary>
        public new void TransactionBegin(string key, bool alwaysVisible = true) 
        {
            // Block mouse input to HUD
            if (Root.MenuStack.Top is HUD)
            {
                this.Stage.MouseChildren = false;
                this.Stage.MouseEnabled = false;
                _stageInputBlocked = true;
            }

            base.TransactionBegin(key, null, alwaysVisible);

            if (!alwaysVisible)
            {
                // After 1000 the content appears, and the cancellation token lets TransactionEnd
                // drop this call if the last key ends first.
                Tween.DelayedCall(1000, ShowWithDelay, null, _cancellationToken);
            }
        }

        public override void TransactionEnd(string key)
        {
            base.TransactionEnd(key);

            // Restore mouse input to HUD
            if (_stageInputBlocked && KeyStack.Count == 0)
            {
                this.Stage.MouseChildren = true;
                this.Stage.MouseEnabled = true;
                _stageInputBlocked = false;
            }

            if (KeyStack.Count == 0)
                InvokeCancellationToken();
        }

        private void ShowWithDelay(object param)
        {
            mc_content.Visible = true;
            this.BlockerAlpha = 0.6f;
            Tween.To(mc_blocker, 300, new TweenProperties(new { alpha = BlockerAlpha }), _cancellationToken);
        }

    }
}
