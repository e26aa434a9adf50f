/*
 * Counts overlapping loading transactions by string key so that one blocking throbber stays up
 * until every key has ended. TransactionBegin records a key with its logo flag and an optional
 * button that shows its own spinner, suspends notifications, then shows the throbber with the logo
 * and dimmed blocker if any recorded key wants the logo. TransactionEnd removes a key and, once
 * the stack is empty, resumes notifications, dispatches the hide event and hides. Show and Hide
 * share the KEY_INVALID key, and Flush drops all keys at once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.Throbber
{
    public class Throbber : SimpleThrobber
    {
        public const string KEY_INVALID = "KEY_INVALID";

        public const string KEY_SYSTEM = "KEY_SYSTEM";

        public delegate void FlushThrobberDelegate();

        private ContainerBase mc_stack;

        private TextBase tf_stack;

        /// <summary>
        /// Maps each key to a pair whose Key is the logo flag and whose Value is the button
        /// spinning for it, or null.
        /// </summary>
        public Dictionary<string, KeyValuePair<bool, SimpleButton>> KeyStack { get; set; }

        public bool IsSubThrobber { get; set; }

        public FlushThrobberDelegate FlushThrobber { get; set; }
                
        public Throbber()
        {
            mc_stack = new ContainerBase();
            mc_stack.Name = "mc_stack";
            mc_stack.Anchor(Ixtarex.Engine.UI.Controls.Control.HAnchorType.RIGHT, 50f);
            mc_stack.Anchor(Ixtarex.Engine.UI.Controls.Control.VAnchorType.TOP, 35f);
            mc_stack.Visible = false;
            AddChild(mc_stack);

            tf_stack = new TextBase();
            tf_stack.Name = "tf_stack";
            tf_stack.Width = Global.Master.Width - 100f;
            tf_stack.Height = Global.Master.Height - 70f;
            tf_stack.FontName = "Roboto";
            tf_stack.FontSize = 30;
            tf_stack.TextColor = 15396086u;
            tf_stack.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            tf_stack.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.TOP;
            mc_stack.AddChild(tf_stack);

            KeyStack = new Dictionary<string, KeyValuePair<bool, SimpleButton>>();
        }
                
        public override void Show()
        {
            TransactionBegin(KEY_INVALID);
        }

        public override void Hide()
        {
            TransactionEnd(KEY_INVALID);
        }

        public virtual void TransactionBegin(string key, SimpleButton button = null, bool showLogo = true)
        {
            // Without a Root there is no bridge or event dispatcher, so the call is ignored.
            if (Root == null || string.IsNullOrEmpty(key))
                return;

            NotificationBridge bridge = Root.GetBridge<NotificationBridge>();
            if (bridge != null)
            {
                bridge.SuspendNotifications(Name);
            }

            // A button shows its own spinner, so the logo is turned off for this key.
            if (button != null)
            {
                showLogo = false;
                button.ShowThrobber = true;
            }

            // A repeated key keeps its first entry and its first logo flag, so one TransactionEnd
            // releases it however often it began.
            if (!KeyStack.ContainsKey(key))
            {
                KeyStack.Add(key, new KeyValuePair<bool, SimpleButton>(showLogo, button));
            }
            
            // Recomputed over all keys, e.g. a button key (false) plus a plain key (true) still
            // shows the logo.
            showLogo = KeyStack.Values.Any(x => x.Key);

            RefreshStackText();

            mc_content.Visible = showLogo;
            if (Stage != null)
            {
                PositionUtilities.SetFullScreen(mc_blocker, Stage);
            }
            // The blocker is sized to the stage either way; without a logo it is fully
            // transparent.
            BlockerAlpha = (showLogo ? 0.6f : 0f);

            Root.GlobalEventDispatcher.DispatchOnThrobberShow();

            base.Show();
        }

        public virtual void TransactionEnd(string key)
        {
            // A null, empty or unknown key removes nothing but still reaches the count check,
            // which is how Flush hides after clearing.
            if (!string.IsNullOrEmpty(key) && KeyStack.ContainsKey(key))
            {
                KeyValuePair<bool, SimpleButton> keyValuePair;
                KeyStack.TryGetValue(key, out keyValuePair);
                if (keyValuePair.Value != null)
                {
                    keyValuePair.Value.ShowThrobber = false;
                }
                KeyStack.Remove(key);
            }

            RefreshStackText();

            if (KeyStack.Count > 0)
                return;

            NotificationBridge bridge = Root?.GetBridge<NotificationBridge>();
            if (bridge != null)
            {
                bridge.ResumeNotifications(Name);
            }

            Root?.GlobalEventDispatcher.DispatchOnThrobberHide();
            base.Hide();
        }

        /// <summary>
        /// Drops all keys at once without ending each one, after FlushThrobber subscribers run,
        /// then hides as the end of the last key does.
        /// </summary>
        public void Flush()
        {
            FlushThrobber?.Invoke();

            // Every notification lock is cleared here, not only those under this throbber's name.
            Root.GetBridge<NotificationBridge>()?.NotificationLocks.Clear();

            foreach (KeyValuePair<string, KeyValuePair<bool, SimpleButton>> pair in KeyStack)
            {
                SimpleButton button = pair.Value.Value;
                if (button != null)
                {
                    button.ShowThrobber = false;
                }
            }

            KeyStack.Clear();
            // With the stack already empty, a null key goes straight to resuming notifications and
            // hiding.
            TransactionEnd(null);
        }
                
        private void RefreshStackText()
        {
            // The key list is shown only to developer profiles; a missing Root or Profile hides
            // it.
            mc_stack.Visible = Root?.Profile?.IsDeveloper == true;

            if (!mc_stack.Visible)
                return;

            tf_stack.Text = "Throbber stack:";
            foreach (KeyValuePair<string, KeyValuePair<bool, SimpleButton>> pair in KeyStack)
            {
                // pair.Value prints through KeyValuePair's ToString, e.g. "[True, ]" for a key
                // with no button.
                tf_stack.Text += "\n - " + pair.Key + "\n - ShowLogo :" + pair.Value;
            }
        }
    }
}
