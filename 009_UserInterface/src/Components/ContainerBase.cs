/*
 * Base for UI containers that hold their children in a content sprite and tie setup to stage
 * membership. Being added runs Init, which finds the root manager from the stage, then
 * RegisterEventListeners. Being removed runs UnregisterEventListeners, then Destroy, which cancels
 * pending tweens and drops the root. Showing or hiding a container with a ViewId reports entering
 * or leaving that view to the tutorial bridge.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Bridges.Tutorial;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Components
{
    public class ContainerBase : UIContainer
    {
        public string ViewId { get; set; } = "unassigned";
        /// <summary>
        /// Handed to tweens so they can be cancelled together; InvokeCancellationToken replaces it
        /// after each cancel.
        /// </summary>
        protected TweenCancellationToken _cancellationToken;

        protected Sprite mc_content;
        public RootManager Root { get; protected set; }

        /// <summary>
        /// Sets Visible first and then also runs Show or Hide, so the tutorial view reports follow
        /// it.
        /// </summary>
        public bool DebugShow
        {
            get { return Visible; }

            set
            {
                Visible = value;
                if (value)
                {
                    Show();
                }
                else
                {
                    Hide();
                }
            }
        }

        public Sprite Content
        {
            get
            {
                return mc_content;
            }
        }

        public ContainerBase()
        {
            _cancellationToken = new TweenCancellationToken();

            mc_content = new Sprite();
            mc_content.Name = "mc_content";
            this.AddChild(mc_content);
        }

        protected override void OnAdded()
        {
            base.OnAdded();
            Init();
            RegisterEventListeners();
        }

        protected override void OnRemoved()
        {
            base.OnRemoved();
            // Listeners are removed before Destroy clears Root, so overrides can still reach Root
            // while unregistering.
            UnregisterEventListeners();
            Destroy();
        }

        protected virtual void Init()
        {
            Root = DisplayObjectUtilities.GetRoot(this.Stage);
        }

        protected virtual void Destroy()
        {
            InvokeCancellationToken();
            Root = null;
        }

        protected virtual void RegisterEventListeners()
        {
        }

        protected virtual void UnregisterEventListeners()
        {
        }

        public override void Show()
        {
            base.Show();
            if (ViewId != "unassigned")
            {
                // Root is assigned only in Init, so the view is not reported while the container
                // is off the stage. A missing bridge is skipped.
                Root?.GetBridge<TutorialBridge>()?.DispatchEnterView(ViewId, true);
            }
        }

        public override void Hide()
        {
            base.Hide();
            if (ViewId != "unassigned")
            {
                Root?.GetBridge<TutorialBridge>()?.DispatchExitView(ViewId);
            }
        }

        public void InvokeCancellationToken()
        {
            // The check keeps an already invoked token from being invoked twice; the fresh token
            // lets tweens started later be cancelled again.
            if (!_cancellationToken.HasBeenInvoked)
            {
                _cancellationToken.Invoke();
            }
            _cancellationToken = new TweenCancellationToken();
        }
    }
}
