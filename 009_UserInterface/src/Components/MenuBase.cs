/*
 * Provides the shared behaviour for menus. It wires stage and menu-stack events to virtual hooks,
 * drives the shared background, freemium bar and minimized chat, tracks tutorial targets, and
 * cancels pending tweens and tasks. The constructor subscribes each event once, and each private
 * Prepare handler runs its listener registration step before the matching protected hook. Root is
 * looked up when the menu is added to the stage and cleared on removal, so anything that goes
 * through Root or the bridges only works while the menu is on stage. On removal, listeners are
 * unregistered, the language subscription is dropped and Destroy cancels the tokens.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Util;

namespace UserInterface.Components
{
    public class MenuBase : Menu, IFastAccess
    {
        public Managers.RootManager Root { get; protected set; }
        public bool IsDataUpToDate { get; set; }
        public Controls.Background.BackgroundType BackgroundType { get; set; }
        public Controls.FreemiumBar.FreemiumDisplayType FreemiumDisplayType { get; set; }
        /// <summary>
        /// Sentinel value: while ViewId still equals "unassigned", OnPush, OnFocusIn and OnFocusOut
        /// skip every tutorial view notification.
        /// </summary>
        public string ViewId { get; set; } = "unassigned";
        public string TitleStrId { get; set; }
        /// <summary>
        /// Tri-state set in OnFocusIn: null before any focus, true after the first focus, and false
        /// from the second focus onward.
        /// </summary>
        public bool? IsFirstFocus { get; set; }
        public bool? IsReadyForWelcomeScreen { get; set; }
        public bool IsFullScreen { get; set; }
        public bool ShowFreemiumBar { get; set; }
        public bool ShowMinimizedChat { get; set; }
        public List<string> Currencies { get; set; }
        public List<string> Energies { get; set; }
        /// <summary>
        /// Both bridges are fetched from Root on each access and are null whenever Root is null,
        /// that is, before the menu is added or after it is removed.
        /// </summary>
        public Bridges.Tutorial.TutorialBridge TutorialBridgeRef => Root?.GetBridge<Bridges.Tutorial.TutorialBridge>();
        public Bridges.Tracking.TrackingBridge TrackingBridgeRef => Root?.GetBridge<Bridges.Tracking.TrackingBridge>();

        private string _mockup;
        /// <summary>
        /// Each assignment calls DisplayMockup, even when the value is unchanged.
        /// </summary>
        public string Mockup
        {
            get { return _mockup; }
            set
            {
                _mockup = value;
                DisplayMockup();
            }
        }

        private bool _showMockup;
        public bool ShowMockup
        {
            get { return _showMockup; }
            set
            {
                _showMockup = value;
                DisplayMockup();
            }
        }

        /// <summary>
        /// Cancelled by Destroy through InvokeCancellationTokens; they are only replaced when that
        /// method is called with reinstanciate set to true.
        /// </summary>
        protected CancellationTokenSource taskTokenSource = new CancellationTokenSource();
        protected TweenCancellationToken tweenCancellationToken = new TweenCancellationToken();
        /// <summary>
        /// Ids registered through this menu, kept so that Pop can unregister exactly these from the
        /// tutorial bridge.
        /// </summary>
        protected List<string> tutorialTargets = new List<string>();

        protected BitmapBase mockup;

        public enum VDirection
        {
            Default,
            Top,
            Bottom,
            Center
        }

        public enum HDirection
        {
            Default,
            Left,
            Right,
            Center
        }

        /// <summary>
        /// Subscribes every lifecycle event once, here, so subclasses override the protected On*
        /// hooks instead of subscribing again.
        /// </summary>
        public MenuBase()
        {
            AddedToStage += OnAdded;
            RemovedFromStage += OnRemoved;
            Push += PreparePush;
            FocusIn += PrepareFocusIn;
            FocusOut += PrepareFocusOut;
            Pop += PreparePop;

            BackgroundType = Controls.Background.BackgroundType.Default;
            FreemiumDisplayType = Controls.FreemiumBar.FreemiumDisplayType.Title;
            TitleStrId = "";
            Currencies = new List<string>() { "Soft", "Hard" };
            Energies = new List<string>() { "Energy" };
            ShowFreemiumBar = true;
            ShowMinimizedChat = false;
        }

        private void OnAdded(object sender, EventArgs e)
        {
            // Root is resolved from the stage at add time; Init runs afterwards, so overrides of
            // Init can already use Root.
            Root = Utilities.DisplayObjectUtilities.GetRoot(Stage);

            Stage.World.Localization.LanguageChanged += LanguageChangedHandler;

            Init();
        }

        private void OnRemoved(object sender, EventArgs e)
        {
            // Focused listeners are removed before base listeners, mirroring the order they were
            // registered in on push and focus in.
            UnregisterFocusedListeners();
            UnregisterBaseListeners();

            Stage.World.Localization.LanguageChanged -= LanguageChangedHandler;

            Destroy();

            Root = null;
        }

        protected virtual void Init() { }

        protected virtual void Destroy()
        {
            InvokeCancellationTokens();
        }

        /// <summary>
        /// Rescales a control around a screen edge or the centre using the master screen size. A
        /// null control or a negative factor returns with no change. Position is adjusted first,
        /// then the scale offset and the captured padding.
        /// </summary>
        public void WindowsReadjustControl(Control control, float scaleFactor, VDirection vScaleDirection = VDirection.Default, HDirection hScaleDirection = HDirection.Default, VDirection vPositionDirection = VDirection.Default, HDirection hPositionDirection = HDirection.Default)
        {
            if (control == null || scaleFactor < 0)
            {
                return;
            }

            // Anchors must be reset before modifying the control size
            var anchorV = control.VAnchor;
            // The anchor and padding are read before the Anchor calls below overwrite them; later
            // steps need the original values.
            var marginV = control.VPadding;
            var anchorH = control.HAnchor;
            var marginH = control.HPadding;
            control.ScaleX = scaleFactor;
            control.ScaleY = scaleFactor;
            // Re-anchoring with margin 0 removes the padding from the position, and the vertical
            // anchor then ends up set to Center.
            control.Anchor(control.VAnchor, 0);
            control.Anchor(control.HAnchor, 0);
            control.Anchor(Control.VAnchorType.Center, 0);

            // Position adjust
            switch (vPositionDirection)
            {
                case VDirection.Bottom:
                    // Bottom pulls Y toward 0: Y=100 with factor 0.5 becomes 50.
                    control.Y = control.Y * scaleFactor;
                    break;
                case VDirection.Top:
                    // Top pulls Y toward Master.Height: with height 1000, Y=200 and factor 0.5
                    // gives 200 + 800*0.5 = 600.
                    control.Y = control.Y + (Config.Global.Master.Height - control.Y) * (1 - scaleFactor);
                    break;
                case VDirection.Center:
                    // A control whose vertical middle lies in the upper half is pulled toward the
                    // centre line; otherwise its distance from the centre line is scaled.
                    if (control.Y + control.Height / 2 < Config.Global.Master.Height / 2)
                    {
                        control.Y = control.Y + (Config.Global.Master.Height / 2 - control.Y) * (1 - scaleFactor);
                    }
                    else
                    {
                        control.Y = Config.Global.Master.Height / 2 + (control.Y - Config.Global.Master.Height / 2) * scaleFactor;
                    }
                    break;
            }
            switch (hPositionDirection)
            {
                case HDirection.Left:
                    // The horizontal cases use the same formulas as the vertical ones, with
                    // Master.Width in place of the height.
                    control.X = control.X * scaleFactor;
                    break;
                case HDirection.Right:
                    control.X = control.X + (Config.Global.Master.Width - control.X) * (1 - scaleFactor);
                    break;
                case HDirection.Center:
                    if (control.X + control.Width / 2 < Config.Global.Master.Width / 2)
                    {
                        control.X = control.X + (Config.Global.Master.Width / 2 - control.X) * (1 - scaleFactor);
                    }
                    else
                    {
                        control.X = Config.Global.Master.Width / 2 + (control.X - Config.Global.Master.Width / 2) * scaleFactor;
                    }
                    break;
            }

            // Default scaling direction based on anchors
            if (vScaleDirection == VDirection.Default)
            {
                // When the caller passes Default, the scale direction follows the anchor captured
                // before the reset.
                if (anchorV == Control.VAnchorType.Center)
                {
                    vScaleDirection = VDirection.Center;
                }
                else
                {
                    vScaleDirection = (VDirection)anchorV;
                }
            }
            if (hScaleDirection == HDirection.Default)
            {
                if (anchorH == Control.HAnchorType.Center)
                {
                    hScaleDirection = HDirection.Center;
                }
                else
                {
                    hScaleDirection = (HDirection)anchorH;
                }
            }

            // Scale and margin adjust
            switch (vScaleDirection)
            {
                case VDirection.Bottom:
                    // Bottom and Left add the scaled padding back. Top, Right and Center subtract
                    // it after shifting by the size term.
                    control.Y = control.Y + marginV * scaleFactor;
                    break;
                case VDirection.Top:
                    // Shifts by Height*(1/factor - 1): Height 100 and factor 0.5 add 100. Center
                    // applies half of that amount.
                    control.Y += control.Height * (1 / scaleFactor - 1);
                    control.Y = control.Y - marginV * scaleFactor;
                    break;
                case VDirection.Center:
                    control.Y += control.Height * (1 / scaleFactor - 1) / 2;
                    control.Y = control.Y - marginV * scaleFactor;
                    break;
            }
            switch (hScaleDirection)
            {
                case HDirection.Left:
                    control.X = control.X + marginH * scaleFactor;
                    break;
                case HDirection.Right:
                    control.X += control.Width * (1 / scaleFactor - 1);
                    control.X = control.X - marginH * scaleFactor;
                    break;
                case HDirection.Center:
                    control.X += control.Width * (1 / scaleFactor - 1) / 2;
                    control.X = control.X - marginH * scaleFactor;
                    break;
            }
        }

        /// <summary>
        /// On a language switch, every text in the menu is refreshed through the virtual
        /// RefreshTexts.
        /// </summary>
        private void LanguageChangedHandler(Culture? from, Culture to)
        {
            RefreshTexts();
        }

        private void PreparePush(object sender, MenuEventArgs e)
        {
            // Base listeners are registered before the subclass hook runs, so OnPush overrides can
            // rely on them.
            RegisterBaseListeners();

            OnPush(sender, e);
        }

        protected virtual void OnPush(object sender, MenuEventArgs e)
        {
            if (ViewId != "unassigned")
            {
                TutorialBridgeRef.NotifyEnterView(ViewId);
            }
        }

        private void PrepareFocusIn(object sender, EventArgs e)
        {
            RegisterFocusedListeners();

            OnFocusIn(sender, e);
        }

        protected virtual void OnFocusIn(object sender, EventArgs e)
        {
            // Unless the menu keeps the menus below it visible, it takes over the shared
            // background, chat and freemium bar.
            if (!IsKeepingBelowVisible)
            {
                var background = Root.GetControl<Controls.Background.Background>();
                if (background != null)
                {
                    // The background change is not awaited; it is tied to the stage component's
                    // cancellation token.
                    MoreAsync.FireAndForgetTask(background.SetBackground(BackgroundType, Stage.Component.CancellationToken));
                }
                RefreshMinimizedChatDisplay();
                RefreshFreemiumBarDisplay();
            }

            if (ViewId != "unassigned")
            {
                TutorialBridgeRef.DispatchEnterView(ViewId);
            }

            if (TrackingBridgeRef != null)
            {
                TrackingBridgeRef.FocusMenu(Name);
            }

            // Records the focused menu's name and the client uptime as crash-report context.
            Crashlytics.SetStringValue(Name, Game.GameCrashlyticsComponent.kCurrentMenu);
            Game.GameClientComponent gameClientComponent = Stage.World.GetGlobalComponent<Game.GameClientComponent>();
            if (gameClientComponent != null)
            {
                Crashlytics.SetIntValue(gameClientComponent.UpTime, "TimeUp");
            }

            // Input is enabled on focus and disabled again in OnFocusOut, which OnBackKeyPress
            // depends on.
            Stage.MouseChildren = true;
            Stage.MouseEnabled = true;

            if (!IsFirstFocus.HasValue) { IsFirstFocus = true; }
            else if (IsFirstFocus == true) { IsFirstFocus = false; }
        }

        private void PrepareFocusOut(object sender, EventArgs e)
        {
            UnregisterFocusedListeners();

            OnFocusOut(sender, e);
        }

        protected virtual void OnFocusOut(object sender, EventArgs e)
        {
            // When the stage or the tutorial bridge is missing, the method returns before input is
            // disabled and before the bar callbacks are cleared.
            if (Stage == null || TutorialBridgeRef == null) { return; }

            Stage.MouseChildren = false;
            Stage.MouseEnabled = false;

            if (ViewId != "unassigned")
            {
                TutorialBridgeRef.DispatchExitView(ViewId);
            }

            var freemiumBar = Root.GetControl<Controls.FreemiumBar.FreemiumBar>();
            if (freemiumBar != null)
            {
                // Clears the back and home callbacks so the shared bar does not keep handlers from
                // a menu that no longer has focus.
                freemiumBar.OnBackPressed = null;
                freemiumBar.OnHomePressed = null;
            }
        }

        private void PreparePop(object sender, EventArgs e)
        {
            // Tutorial targets are released before base listeners are removed and before the
            // subclass pop hook runs.
            UnregisterAllTutorialTargets();
            UnregisterBaseListeners();

            OnPop(sender, e);
        }

        /// <summary>
        /// Subclass hook that runs after tutorial targets and base listeners have been removed.
        /// </summary>
        protected virtual void OnPop(object sender, EventArgs e)
        {
            var stage = Stage;
        }

        /// <summary>
        /// Overridable pairs: base listeners live from push until pop or removal, focused listeners
        /// from focus in until focus out or removal.
        /// </summary>
        protected virtual void RegisterBaseListeners() { }
        protected virtual void UnregisterBaseListeners() { }

        protected virtual void RegisterFocusedListeners() { }
        protected virtual void UnregisterFocusedListeners() { }

        /// <summary>
        /// The tween token is killed and invoked only once, because HasBeenInvoked guards a repeat
        /// call. Passing true creates fresh tokens so the menu can start new tweens and tasks
        /// afterwards.
        /// </summary>
        protected virtual void InvokeCancellationTokens(bool reinstanciate = false)
        {
            if (!tweenCancellationToken.HasBeenInvoked)
            {
                Utilities.TweenMax.KillAllByCancelationToken(tweenCancellationToken);
                tweenCancellationToken.Invoke();
            }

            if (taskTokenSource != null)
            {
                MoreAsync.CancelAndDispose(ref taskTokenSource);
            }

            if (reinstanciate)
            {
                taskTokenSource = new CancellationTokenSource();
                tweenCancellationToken = new TweenCancellationToken();
            }
        }

        /// <summary>
        /// Freemium bar "Minimized Chat" display mode
        /// </summary>
        public void RefreshMinimizedChatDisplay()
        {
            // The chat is shown only when the menu asks for it, chat is unlocked, the tracking
            // bridge exists and the profile is not under legal restrictions; in every other case
            // it is hidden.
            var minimizedChat = Root?.GetControl<Controls.FreemiumBar.MinimizedChat>();
            if (minimizedChat != null)
            {
                if (ShowMinimizedChat && Root.Profile.IsChatUnlocked() && TrackingBridgeRef != null && !TrackingBridgeRef.Profile.IsUnderLegalRestrictions)
                {
                    minimizedChat.Show();
                }
                else
                {
                    minimizedChat.Hide();
                }
            }
        }

        /// <summary>
        /// Freemium bar display mode
        /// </summary>
        public void RefreshFreemiumBarDisplay()
        {
            var freemiumBar = Root?.GetControl<Controls.FreemiumBar.FreemiumBar>();
            if (freemiumBar != null)
            {
                if (ShowFreemiumBar)
                {
                    // The bar is marked as root only when the top menu's type equals
                    // Root.RootClass; a missing stack or top makes the left side null.
                    freemiumBar.IsRootMenu = MenuStack?.Top?.GetType() == Root.RootClass;
                    freemiumBar.Title = TitleStrId;
                    freemiumBar.DisplayType = FreemiumDisplayType;
                    // The lists are assigned by reference, so later changes to this menu's lists
                    // may be seen by the bar.
                    freemiumBar.Currencies = Currencies;
                    freemiumBar.Energies = Energies;
                    freemiumBar.Show();
                }
                else
                {
                    freemiumBar.Hide();
                }
            }
        }

        public virtual void RefreshTexts()
        {
            // Marks data as stale, then refreshes each TextBase found among the menu's children.
            IsDataUpToDate = false;
            var textBaseChildren = Utilities.DisplayObjectUtilities.GetChildsByType<TextBase>(this);
            foreach (var textBase in textBaseChildren)
            {
                textBase.RefreshText();
            }
        }

        public virtual async void RefreshBackground(Controls.Background.BackgroundType type)
        {
            // Skips the switch when the shared background already shows this type; otherwise
            // BackgroundType is updated before the change is awaited.
            if (Root.GetControl<Controls.Background.Background>().BackgroundType != type)
            {
                BackgroundType = type;
                await Root.GetControl<Controls.Background.Background>().SetBackground(type);
            }
        }

        public virtual void OnBackKeyPress()
        {
            var freemiumBar = Root.GetControl<Controls.FreemiumBar.FreemiumBar>();
            // The back key is forwarded only when the bar exists and is shown, and both the bar
            // and the stage accept input; an unfocused menu has its stage input disabled.
            if (freemiumBar != null
                && ShowFreemiumBar
                && freemiumBar.MouseEnabled
                && Stage.MouseEnabled)
            {
                // Any active redirection hint is cleared before the bar handles the back press.
                if (Root.GetControl<Managers.RedirectionHintManager>()?.CurrentTarget != null)
                {
                    Root.GetControl<Managers.RedirectionHintManager>()?.ClearAllRedirections();
                }
                freemiumBar.OnBackKeyPress();
            }
        }

        public virtual void RegisterTutorialTarget(string targetId, Ixtarex.Engine.UI.Flash.Display.DisplayObject target, float offsetX = 0, float offsetY = 0, object setupParam = null)
        {
            // An id is tracked only once, but the bridge registration runs on every call, so it
            // can register the same id again with new values.
            if (!tutorialTargets.Contains(targetId))
            {
                tutorialTargets.Add(targetId);
            }

            TutorialBridgeRef.RegisterTarget(targetId, target, offsetX, offsetY, setupParam);
        }

        public virtual void UnregisterTutorialTarget(string targetId)
        {
            // Only ids tracked by this menu are unregistered; unknown ids are ignored.
            if (tutorialTargets.Contains(targetId))
            {
                tutorialTargets.Remove(targetId);
                TutorialBridgeRef.UnregisterTarget(targetId);
            }
        }

        public virtual void UnregisterAllTutorialTargets()
        {
            // Unregisters every tracked id from the bridge, then empties the list.
            foreach(string tutorialTarget in tutorialTargets)
            {
                TutorialBridgeRef.UnregisterTarget(tutorialTarget);
            }
            tutorialTargets.Clear();
        }

        /// <summary>
        /// Empty virtual hooks for subclasses to override.
        /// </summary>
        public virtual void OnFocusRegained() { }

        public virtual void OnSystemThrobberBegin() { }
        public virtual void OnSystemThrobberEnd() { }

        private void DisplayMockup()
        {
        }
    }
}
