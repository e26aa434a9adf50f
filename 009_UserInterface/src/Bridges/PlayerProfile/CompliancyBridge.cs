/*
 * Runs the player's registration flow against a global compliance component and turns each
 * restriction it reports into a menu push, a popup or a profile update. Once a profile exists,
 * Init starts the library with the country code and asks for restrictions. The restriction
 * handlers then set IsInitialized and replay any ContinueRegistrationProcess call that arrived too
 * early. ContinueRegistrationProcess is the re-entry point that most result handlers and popup
 * answers return to: it either pops every registration menu or pushes the menu for the current
 * restriction. Each async call first subscribes its result handler and, for most calls, opens a
 * throbber transaction; the handler then removes itself, and a call that fails immediately
 * unsubscribes at once.
 */
using Game;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.HUD;
using UserInterface.Menus.Settings;
using Ixtarex.Engine.UI;

namespace UserInterface.Bridges.PlayerProfile
{
    /// <summary>
    /// Holds the subscriptions to compliance, tutorial and CRM events, so Destroy must undo the
    /// ones that Init and the first restrictions handler added.
    /// </summary>
    public class CompliancyBridge : Bridge
    {
        /// <summary>
        /// Built only by GetRegistrationRewards from the CRM game parameters; a null instance means
        /// no rewards object is configured.
        /// </summary>
        public class RegistrationRewards
        {
            public int HC;
            public int RareDisk;
            public int LegendaryShards;
        }

        // Data
        private Ixtarex.Engine.CompliancyComponent compliancyComponent;
        /// <summary>
        /// Turns true only after the compliance component reports IsRestrictionsUpdated; until then
        /// ContinueRegistrationProcess records a pending request instead of acting.
        /// </summary>
        public bool IsInitialized
        {
            get;
            private set;
        }
        /// <summary>
        /// Pending-request flag: set when ContinueRegistrationProcess runs before initialization or
        /// when an age reset arrives, and cleared as the first step of ContinueRegistrationProcess,
        /// so one pending request is replayed at most once per restrictions result.
        /// </summary>
        bool IsRegistrationProcessWasRequested;
        /// <summary>
        /// Invoked by the restrictions handlers when IsInitialized becomes true; Init's
        /// already-updated branch sets IsInitialized without invoking it.
        /// </summary>
        public System.Action OnInitilized;
        /// <summary>
        /// Phone and pin from the last successful parental consent request; when present, the
        /// HAS_PARENTAL_CONSENT restriction pushes CheckParentalConsent with it, otherwise a
        /// consent check is made first.
        /// </summary>
        ParentalConsentData parentalConsentData;
        /// <summary>
        /// Single callback slot for CheckParentalConsent; a second call before the result arrives
        /// replaces the first callback.
        /// </summary>
        Action<bool> OnParentalConsent;

        private Game.PlayerProfileComponent profileComponent;

        private Game.GameplayComponent gameplayComponent;
        private Game.TutorialComponent tutorialComponent;
        /// <summary>
        /// Keeps the tutorial-start path from entering the "pointcut_registration_done" CRM section
        /// more than once per bridge; OnSetUserDetails enters the same section without checking
        /// this flag.
        /// </summary>
        bool IsRewardPointcutHasTriggered;

        /// <summary>
        /// Looks only at the top menu, so a registration menu buried under another menu counts as
        /// not in the process; Disclaimer and AgeGating are not in this list, unlike the list in
        /// PopAllRegistrationMenus.
        /// </summary>
        public bool IsInRegistrationProcess
        {
            get
            {
                return Root.MenuStack.Top is UserInterface.Menus.Settings.RealInfoRegistration
                    || Root.MenuStack.Top is UserInterface.Menus.Settings.ParentalApproval
                    || Root.MenuStack.Top is UserInterface.Menus.Settings.CheckParentalConsent;
            }
        }

        private int normalDayLimit = 5400;

        // Ctor
        public CompliancyBridge(RootManager root) : base(root)
        {
            // If the profile already exists the bridge initializes now; otherwise Init waits for
            // the ProfileLoaded world event.
            profileComponent = Game.PlayerProfileSceneExtension.GetProfile(Stage.World);
            if (profileComponent == null)
            {
                // Removing before adding keeps exactly one ProfileLoaded subscription for this
                // instance.
                Stage.World.RemoveHandler<Ixtarex.Engine.ProfileComponent.ProfileEventArgs>(Ixtarex.Engine.ProfileComponent.ProfileLoaded, ProfileLoaded);
                Stage.World.AddHandler<Ixtarex.Engine.ProfileComponent.ProfileEventArgs>(Ixtarex.Engine.ProfileComponent.ProfileLoaded, ProfileLoaded);
            }
            else
                Init();
        }

        /// <summary>
        /// Takes the profile from the event, unsubscribes so a later profile load does not run Init
        /// again, then initializes.
        /// </summary>
        void ProfileLoaded(System.Object sender, System.EventArgs e)
        {
            Ixtarex.Engine.ProfileComponent.ProfileEventArgs args = e as Ixtarex.Engine.ProfileComponent.ProfileEventArgs;
            profileComponent = (Game.PlayerProfileComponent)args.Profile;
            Stage.World.RemoveHandler<Ixtarex.Engine.ProfileComponent.ProfileEventArgs>(Ixtarex.Engine.ProfileComponent.ProfileLoaded, ProfileLoaded);
            Init();
        }

        /// <summary>
        /// Each early return leaves IsInitialized false, so registration requests only pile up as a
        /// pending flag. Init also runs again on an age reset, which is why the reset and timer
        /// handlers are removed before being added.
        /// </summary>
        public void Init()
        {
            compliancyComponent = Stage.World.GetGlobalComponent<Ixtarex.Engine.CompliancyComponent>();
            if (compliancyComponent == null)
            {
                return;
            }

            if (profileComponent == null)
            {
                return;
            }

            // The country code is read only once the profile's user details record age gating as
            // done; otherwise the library is started with String.Empty.
            string countryCode = String.Empty;
            if (profileComponent.MyUserDetails.IsAgeGatingDone)
            {
                countryCode = profileComponent.MyUserDetails.CountryCode;
            }

            if (!compliancyComponent.InitCompliancyLib(countryCode))
            {
                return;
            }

            // The handler is subscribed before RequestRestrictions, so a result raised while the
            // request is being made still reaches it.
            if (!compliancyComponent.IsRestrictionsUpdated)
            {
                compliancyComponent.RestrictionsReceived += OnRestrictionsReceivedFirstTime;
                compliancyComponent.RequestRestrictions();
            }
            else
            {
                // Restrictions are already current, so no request is made and no restrictions
                // handler is added on this path.
                IsInitialized = true;
            }

            compliancyComponent.ResetAgeEventReceived -= OnResetAgeEventReceived;
            compliancyComponent.ResetAgeEventReceived += OnResetAgeEventReceived;

            Ixtarex.Engine.CompliancyComponent cc = compliancyComponent;
            cc.TimeCheckingTimer -= OnTimer;
            cc.TimeCheckingTimer += OnTimer;

            // May be null; OnTutorialStarted then does nothing.
            gameplayComponent = Ixtarex.Engine.GameApplication.Instance.World.GetGlobalComponent<Game.GameplayComponent>();

            tutorialComponent = Ixtarex.Engine.GameApplication.Instance.World.GetGlobalComponent<Game.TutorialComponent>();
            // Both handlers hang on the same tutorial event: one resumes registration and the
            // other fires the reward pointcut.
            if (tutorialComponent != null)
            {
                tutorialComponent.TutorialStartedEvent += OnTutorialStarted;
                tutorialComponent.TutorialStartedEvent += TriggerRegRewardsPointcut;
            }
        }

        /// <summary>
        /// Removes both restriction handlers because, depending on whether the first result has
        /// arrived, either one may still be subscribed.
        /// </summary>
        public override void Destroy()
        {
            if (tutorialComponent != null)
            {
                tutorialComponent.TutorialStartedEvent -= OnTutorialStarted;
                tutorialComponent.TutorialStartedEvent -= TriggerRegRewardsPointcut;
            }
            compliancyComponent.ResetAgeEventReceived -= OnResetAgeEventReceived;
            compliancyComponent.RestrictionsReceived -= OnRestrictionsReceivedFirstTime;
            compliancyComponent.RestrictionsReceived -= OnRestrictionsReceived;
            
            Ixtarex.Engine.CompliancyComponent cc = compliancyComponent;
            cc.TimeCheckingTimer -= OnTimer;

            compliancyComponent = null;
            base.Destroy();
        }

        /// <summary>
        /// Debug helpers that act on the global compliance component directly, so they need no
        /// bridge instance and do nothing when the component is missing.
        /// </summary>
        [Debug("Online")]
        public static void CompliancyResetGuestTime()
        {
            Ixtarex.Engine.CompliancyComponent compliancyComp = Ixtarex.Engine.GameApplication.Instance.World.GetGlobalComponent<Ixtarex.Engine.CompliancyComponent>();
            if (compliancyComp == null)
                return;
            // Passes 0 as the override value.
            compliancyComp.OverrideGuestModeTimeLeft(0);
        }
        [Debug("Online")]
        public static void CompliancySetGuestTime10MinLeft()
        {
            int minutesLeft = 10;
            Ixtarex.Engine.CompliancyComponent compliancyComp = Ixtarex.Engine.GameApplication.Instance.World.GetGlobalComponent<Ixtarex.Engine.CompliancyComponent>();
            if (compliancyComp == null)
                return;
            // For minutesLeft = 10 the value passed is 3600 - 10 * 60 = 3000.
            compliancyComp.OverrideGuestModeTimeLeft(3600 - minutesLeft * 60);
        }
        [Debug("Online")]
        public static void CompliancySetGuestTime1MinLeft()
        {
            int minutesLeft = 1;
            Ixtarex.Engine.CompliancyComponent compliancyComp = Ixtarex.Engine.GameApplication.Instance.World.GetGlobalComponent<Ixtarex.Engine.CompliancyComponent>();
            if (compliancyComp == null)
                return;
            // For minutesLeft = 1 the value passed is 3600 - 60 = 3540.
            compliancyComp.OverrideGuestModeTimeLeft(3600 - minutesLeft * 60);
        }
        [Debug("Online")]
        public static void CompliancyResetDailyTimer()
        {
            Ixtarex.Engine.CompliancyComponent compliancyComp = Ixtarex.Engine.GameApplication.Instance.World.GetGlobalComponent<Ixtarex.Engine.CompliancyComponent>();
            if (compliancyComp == null)
                return;
            compliancyComp.ResetDailyTimeSpentFromCache();
        }
        /// <summary>
        /// Reads and writes the flag on the global component, so toggling it changes which branch
        /// ContinueRegistrationProcess takes.
        /// </summary>
        [Debug("Online")]
        public static bool CompliancyIsRegistrationSkipped
        {
            get
            {
                return Ixtarex.Engine.GameApplication.Instance.World.GetGlobalComponent<Ixtarex.Engine.CompliancyComponent>().IsRegistrationSkipped;
            }
            set
            {
                Ixtarex.Engine.GameApplication.Instance.World.GetGlobalComponent<Ixtarex.Engine.CompliancyComponent>().IsRegistrationSkipped = value;
            }
        }
        [Debug("Online")]
        public static bool CompliancyShowTimeLeftPopup
        { get; set; }

        /// <summary>
        /// Checks whether the profile already holds a completed registration: age gating done plus
        /// the tutorial either ready or finished. A null profile gives false through the ??
        /// defaults. Example: age gating done, TutorialReady false, FinishedTutorial true gives
        /// true.
        /// </summary>
        bool isOldRegistrationDone()
        {
            bool isOldAgeGatingDone = profileComponent?.IsAgeGatingDone() ?? false;
            bool isTutorialReady = profileComponent?.TutorialReady ?? false;
            bool isTutorialFinished = profileComponent?.FinishedTutorial ?? false;
            return isOldAgeGatingDone && (isTutorialReady || isTutorialFinished);
        }

        /// <summary>
        /// Resumes registration at tutorial start only during the action phase and only when the
        /// player has neither registered nor skipped.
        /// </summary>
        void OnTutorialStarted(System.Object sender, System.EventArgs e)
        {
            if (gameplayComponent != null && gameplayComponent.IsActionPhase && !compliancyComponent.IsRegistrationDone && !compliancyComponent.IsRegistrationSkipped)
            {
                ContinueRegistrationProcess();
            }
        }

        /// <summary>
        /// Enters the CRM section only for a registered player, and only the first time a tutorial
        /// starts; a missing CRM or CRM component skips the call through the ?. chain.
        /// </summary>
        void TriggerRegRewardsPointcut(System.Object sender, Game.TutorialEventArgs e)
        {
            if (compliancyComponent.IsRegistrationDone && !IsRewardPointcutHasTriggered)
            {
                IsRewardPointcutHasTriggered = true;
                Ixtarex.Engine.GameApplication.Instance.World.CRM?.GetUserComponent<Ixtarex.Engine.CRMComponent>()?.EnterSection("pointcut_registration_done");
            }
        }

        /// <summary>
        /// Removes itself and moves to the steady OnRestrictionsReceived handler, removing before
        /// adding so that handler is subscribed once even after a re-Init.
        /// </summary>
        void OnRestrictionsReceivedFirstTime(System.Object sender, Ixtarex.Engine.CompliancyEventArgs e)
        {
            compliancyComponent.RestrictionsReceived -= OnRestrictionsReceivedFirstTime;
            IsInitialized = compliancyComponent.IsRestrictionsUpdated;
            compliancyComponent.RestrictionsReceived -= OnRestrictionsReceived;
            compliancyComponent.RestrictionsReceived += OnRestrictionsReceived;

            // Covers a player whose profile holds a completed registration while the library does
            // not. USE_EXISTING_FLOW re-requests with prior consent YES. UNRESTRICTED registers
            // the profile's age and gender. Both paths return early, skipping the pending-request
            // replay and the OnInitilized call for this result.
            if (!compliancyComponent.IsRegistrationDone && isOldRegistrationDone())
            {
                Ixtarex.Engine.CompliancyComponent.RESTRICTION? restriction = compliancyComponent.GetCurrentRegistrationRestriction();
                if (restriction == Ixtarex.Engine.CompliancyComponent.RESTRICTION.USE_EXISTING_FLOW)
                {
                    compliancyComponent.RequestRestrictions(Ixtarex.Engine.CompliancyComponent.PRIORCONSENT.YES);
                    return;
                }
                else if (restriction == Ixtarex.Engine.CompliancyComponent.RESTRICTION.UNRESTRICTED)
                {
                    RegisterNonChinaUserInComplincyLib(profileComponent.MyUserDetails.Age, profileComponent.MyUserDetails.Gender);
                    return;
                }
            }

            // Replays a ContinueRegistrationProcess call made before initialization; if
            // IsInitialized is still false, that call only sets the pending flag again.
            if (IsRegistrationProcessWasRequested)
            {
                ContinueRegistrationProcess();
            }

            if (IsInitialized)
            {
                OnInitilized?.Invoke();
            }
        }

        /// <summary>
        /// Runs for every later restrictions result, including those caused by disclaimer and
        /// age-gate requests. It raises OnInitilized only on the false-to-true change and continues
        /// only while a request is pending.
        /// </summary>
        void OnRestrictionsReceived(System.Object sender, Ixtarex.Engine.CompliancyEventArgs e)
        {
            if (!IsInitialized)
            {
                IsInitialized = compliancyComponent.IsRestrictionsUpdated;
                if (IsInitialized)
                {
                    OnInitilized?.Invoke();
                }
            }

            if (IsInitialized && IsRegistrationProcessWasRequested)
            {
                ContinueRegistrationProcess();
            }
        }

        /// <summary>
        /// The age-gate handler is subscribed before the request. Gender matching is exact and
        /// case-sensitive: "female" and "male" map to their enum values, and anything else, e.g.
        /// "Male" or null, becomes NOT_SPECIFIED.
        /// </summary>
        public void RegisterNonChinaUserInComplincyLib(int age, string gender)
        {
            compliancyComponent.RestrictionsReceived += OnRestrictionReceivedAfterAgeGate;
            Ixtarex.Engine.CompliancyComponent.GENDER genderEnum = Ixtarex.Engine.CompliancyComponent.GENDER.NOT_SPECIFIED;

            if (gender == "female")
            {
                genderEnum = Ixtarex.Engine.CompliancyComponent.GENDER.FEMALE;
            }
            else if (gender == "male")
            {
                genderEnum = Ixtarex.Engine.CompliancyComponent.GENDER.MALE;
            }
            compliancyComponent.RequestRestrictions(age, genderEnum);
        }

        /// <summary>
        /// Ends the "AgeGating" throbber transaction and removes itself, so it handles a single
        /// result. When the disclaimer restriction is present, a forbidden access keeps or pushes
        /// AgeGating and shows the error alert. Otherwise a system alert is shown, and its answer
        /// continues the registration.
        /// </summary>
        void OnRestrictionReceivedAfterAgeGate(System.Object sender, Ixtarex.Engine.CompliancyEventArgs e)
        {
            Root.GetControl<Throbber>().TransactionEnd("AgeGating");
            compliancyComponent.RestrictionsReceived -= OnRestrictionReceivedAfterAgeGate;
            if (IsGoogleDisclaimerNeeded())
            {
                if (compliancyComponent.IsAccessForbidden)
                {
                    if (!(Root.MenuStack.Top is UserInterface.Menus.Settings.AgeGating))
                    {
                        Root.MenuStack.Push(typeof(UserInterface.Menus.Settings.AgeGating));
                    }
                    Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_error_body", "menu.ageGating_coppa_error_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                }
                else
                {
                    // The handler ignores args, so any answer that invokes it continues the
                    // registration.
                    PopUpAnswerHandler answerHandler = (alertSender, args) =>
                    {
                        ContinueRegistrationProcess();
                    };

                    Root.GetControl<SystemAlert>().Alert("menu.ageGating_google_requirements", "menu.note_header", "menu.ageGating_accept_and_play", "menu.common_btn_cancel", answerHandler);
                }
            }
            else
            {
                ContinueRegistrationProcess();
            }
        }

        void OnTimer()
        {
            CheckPlayTime();
        }

        /// <summary>
        /// Skips the alert when the system alert already shows the same title and message IDs, so
        /// repeated timer ticks do not stack identical popups; note Alert takes the message before
        /// the title.
        /// </summary>
        private void ShowTimeLimitPopup(string title, string message)
        {
            SystemAlert systemAlert = Root.GetControl<Controls.GenericAlert.SystemAlert>();
            PopUpArgs currentGenericAlert = systemAlert?.CurrentGenericAlert;
            if (null != currentGenericAlert && currentGenericAlert.TitleStrID == title && currentGenericAlert.MessageStrID == message)
            {
                return;
            }
            systemAlert.Alert(message, title, "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, false, false, false, false);
        }

        public bool CheckPlayTime()
        {
            return true;
        }
        
        /// <summary>
        /// A reset makes registration unskipped and pending, then re-runs Init. If restrictions are
        /// already current, Init requests nothing, and the pending flag waits for the next
        /// restrictions result or ContinueRegistrationProcess call.
        /// </summary>
        void OnResetAgeEventReceived(System.Object sender, Ixtarex.Engine.CompliancyEventArgs e)
        {
            compliancyComponent.IsRegistrationSkipped = false;
            IsRegistrationProcessWasRequested = true;
            Init();
        }

        /// <summary>
        /// Skipping is refused with no component, under the
        /// RESTRICTED_WITH_REGISTRATION_REQUIRED_OPTIONAL restriction, or when no play time is
        /// left; every other case, including a null restriction, allows it.
        /// </summary>
        public bool IsRegisterationSkipable()
        {
            if (compliancyComponent == null)
            {
                return false;
            }
            Ixtarex.Engine.CompliancyComponent.RESTRICTION? restriction = compliancyComponent.GetCurrentRegistrationRestriction();
            if (restriction == Ixtarex.Engine.CompliancyComponent.RESTRICTION.RESTRICTED_WITH_REGISTRATION_REQUIRED_OPTIONAL)
            {
                return false;
            }
            if (compliancyComponent.GetPlayTimeLeftState() == Ixtarex.Engine.CompliancyComponent.CompliancyErrors.USER_HAS_NO_TIME_LEFT)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Dereferences compliancyComponent without a null check, so call it only after Init has
        /// found the component.
        /// </summary>
        public bool IsRegistrationDone()
        {
            return compliancyComponent.IsRegistrationDone;
        }

        public bool IsRegistrationSkipped()
        {
            return compliancyComponent.IsRegistrationSkipped;
        }

        /// <summary>
        /// Gives false when the component is missing; otherwise reports whether the named
        /// disclaimer restriction is active.
        /// </summary>
        public bool IsGoogleDisclaimerNeeded()
        {
            return compliancyComponent?.HasRestriction(Ixtarex.Engine.CompliancyComponent.RESTRICTION.CHINA_CROSSDOMAIN_CROSSDSP_REGDISCLAIMER) ?? false;
        }

        /// <summary>
        /// Subscribes before requesting with prior consent YES; an immediate error unsubscribes, so
        /// DisclaimerConfirmResult runs only for a request that was accepted.
        /// </summary>
        public void DisclaimerConfirm()
        {
            Root.GetControl<Throbber>().TransactionBegin("RealInfoRegistration", null, true);
            compliancyComponent.RestrictionsReceived += DisclaimerConfirmResult;
            Ixtarex.Engine.CompliancyComponent.CompliancyErrors err = compliancyComponent.RequestRestrictions(Ixtarex.Engine.CompliancyComponent.PRIORCONSENT.YES);
            if (err != Ixtarex.Engine.CompliancyComponent.CompliancyErrors.NONE)
            {
                compliancyComponent.RestrictionsReceived -= DisclaimerConfirmResult;
            }
        }

        /// <summary>
        /// OnRestrictionsReceived is also subscribed to this event and runs for the same result.
        /// The disclaimer is popped only if it is the top menu, so the registration continues from
        /// the menu below.
        /// </summary>
        void DisclaimerConfirmResult(System.Object sender, Ixtarex.Engine.CompliancyEventArgs e)
        {
            Root.GetControl<Throbber>().TransactionEnd("RealInfoRegistration");
            compliancyComponent.RestrictionsReceived -= DisclaimerConfirmResult;
            // The consent is given: the disclaimer closes before the registration goes on.
            if (Root.MenuStack.Top is UserInterface.Menus.Settings.Disclaimer)
            {
                Root.MenuStack.Pop();
            }
            ContinueRegistrationProcess();
        }

        /// <summary>
        /// An immediate error ends the throbber and unsubscribes at once, so RegisterResult handles
        /// only requests that were sent.
        /// </summary>
        public void Register(string name, string phone, string nationalID)
        {
            Root.GetControl<Throbber>().TransactionBegin("RealInfoRegistration", null, true);
            compliancyComponent.RegisterResultReceived += RegisterResult;
            Ixtarex.Engine.CompliancyComponent.CompliancyErrors err = compliancyComponent.RegisterUnsafe(name, phone, nationalID);
            if (err != Ixtarex.Engine.CompliancyComponent.CompliancyErrors.NONE)
            {
                Root.GetControl<Throbber>().TransactionEnd("RealInfoRegistration");
                compliancyComponent.RegisterResultReceived -= RegisterResult;
            }
        }

        /// <summary>
        /// On success, a finished registration shows the thanks popup, which continues afterwards;
        /// an unfinished one continues straight on to the next restriction's menu.
        /// INVALID_NATIONAL_ID marks the field on an open RealInfoRegistration menu or shows a
        /// generic alert. Other errors only end the throbber.
        /// </summary>
        void RegisterResult(System.Object sender, Ixtarex.Engine.CompliancyEventArgs e)
        {
            Root.GetControl<Throbber>().TransactionEnd("RealInfoRegistration");
            compliancyComponent.RegisterResultReceived -= RegisterResult;
            if (e.result == Ixtarex.Engine.CompliancyComponent.CompliancyErrors.NONE)
            {
                if (compliancyComponent.IsRegistrationDone)
                {
                    ShowThanksForRegistrationPopup();
                }
                else
                {
                    ContinueRegistrationProcess();
                }
            }
            else if (e.result == Ixtarex.Engine.CompliancyComponent.CompliancyErrors.INVALID_NATIONAL_ID)
            {
                RealInfoRegistration menu = Root.MenuStack.GetMenuByType<RealInfoRegistration>();
                if (menu == null)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.realinfo_popuperror_body", "menu.ageGating_coppa_error_title_2", "menu.realinfo_popuperror_back", "menu.common_btn_cancel"); 
                }
                else
                {
                    menu.OnInvalidUserNationalID();
                }
            }
        }

        /// <summary>
        /// Chains popups: the gift alert, then the daily-limit note only when HasDailyTimeLimit is
        /// set, then ContinueRegistrationProcess. Neither handler inspects which button was
        /// pressed.
        /// </summary>
        public void ShowThanksForRegistrationPopup()
        {
            PopUpAnswerHandler answerHandler = (sender, args) =>
            {
                if (compliancyComponent.HasDailyTimeLimit)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.compliancy_limitinfo_3hours", "menu.note_header", "menu.common_btn_ok", "menu.common_btn_cancel", (senderInner, argsInner) =>
                        {
                            ContinueRegistrationProcess();
                        });
                }
                else
                {
                    ContinueRegistrationProcess();
                }
            };
            Root.GetControl<GenericAlert>().Alert("menu.realinfo_popupgift_body", "menu.realinfo_popupgift_header", "menu.common_btn_ok", "menu.common_btn_cancel", answerHandler);
        }

        /// <summary>
        /// Returns silently unless play time is available, skipping is allowed and a profile
        /// exists, then asks for confirmation before acting.
        /// </summary>
        public void SkipRegistration()
        {
            if (!CheckPlayTime())
            {
                return;
            }
            if (!IsRegisterationSkipable())
            {
                return;
            }
            if (profileComponent == null)
            {
                return;
            }

            PopUpAnswerHandler answerHandler = (sender, args) =>
            {
                // Without prior age gating, placeholder details (Age 1, Gender "unspecified") are
                // sent to the profile, and FakeRegisterResult finishes the skip. With age gating
                // done, the skip is only recorded locally and the menus are popped.
                if (!profileComponent.IsAgeGatingDone())
                {
                    Root.GetControl<Throbber>().TransactionBegin("SkipRealInfoRegistration", null, true);
                    
                    UserDetails ud = new UserDetails() { Age = 1, Gender = "unspecified" };
                    profileComponent.SetUserDetails(ud, FakeRegisterResult);
                }
                else
                { 
                    //age gating was done before - no need to send response to server
                    compliancyComponent.IsRegistrationSkipped = true;
                    PopAllRegistrationMenus();
                }
            };
            Root.GetControl<GenericAlert>().Alert("menu.compliancy_limitinfo_notregistered", "menu.note_header", "menu.common_btn_ok", "menu.common_btn_cancel", answerHandler);
        }

        /// <summary>
        /// On success it marks the skip and announces age gating done. ContinueRegistrationProcess
        /// then pops the registration menus while the skip is still allowed, or clears the skip and
        /// resumes otherwise. Timeout and every other failure both show the same timeout alert.
        /// </summary>
        private void FakeRegisterResult(SetUserDetailsResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("SkipRealInfoRegistration");
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Success)
            {
                compliancyComponent.IsRegistrationSkipped = true;
                Stage.World.GetGlobalComponent<AgeGatingComponent>()?.DispatchAgeGatingDone();

                ContinueRegistrationProcess();
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.FailWithTimeout)
            {
                Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
            }
            else
            {
                Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
            }
        }

        /// <summary>
        /// Subscribes before the request and unsubscribes on an immediate error, so
        /// RequestParentalConsentResult runs only for a request that was sent.
        /// </summary>
        public void RequestParentalConsent(string name, string phone)
        {
            Root.GetControl<Throbber>().TransactionBegin("ParentalApproval", null, true);
            compliancyComponent.ParentalConsentResultReceived += RequestParentalConsentResult;
            Ixtarex.Engine.CompliancyComponent.CompliancyErrors err = compliancyComponent.RequestParentalConsentUnsafe(name, phone);
            if (err != Ixtarex.Engine.CompliancyComponent.CompliancyErrors.NONE)
            {
                compliancyComponent.ParentalConsentResultReceived -= RequestParentalConsentResult;
            }
        }

        /// <summary>
        /// Maps each error to the fields on an open ParentalApproval menu plus a generic alert:
        /// INVALID_NAME or INVALID_PARENT_NAME marks the name, INVALID_PHONE or
        /// INVALID_PARENT_PHONE marks the phone, and INVALID_PARENT_DATA marks both. Other errors
        /// show nothing while the menu is open.
        /// </summary>
        void RequestParentalConsentResult(System.Object sender, Ixtarex.Engine.CompliancyEventArgs e)
        {
            Root.GetControl<Throbber>().TransactionEnd("ParentalApproval");
            compliancyComponent.ParentalConsentResultReceived -= RequestParentalConsentResult;
            if (e.result != Ixtarex.Engine.CompliancyComponent.CompliancyErrors.NONE)
            {
                ParentalApproval menu = Root.MenuStack.GetMenuByType<ParentalApproval>();
                if (menu == null)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.realinfo_popuperror_body", "menu.ageGating_coppa_error_title_2", "menu.realinfo_popuperror_back", "menu.common_btn_cancel"); 
                }
                else
                {
                    switch (e.result)
                    {
                        case Ixtarex.Engine.CompliancyComponent.CompliancyErrors.INVALID_NAME:
                        case Ixtarex.Engine.CompliancyComponent.CompliancyErrors.INVALID_PARENT_NAME:
                            {
                                menu.OnInvalidParentName();

                                Root.GetControl<GenericAlert>().Alert("menu.realinfo_popuperror_body", "menu.ageGating_coppa_error_title_2", "menu.realinfo_popuperror_back", "menu.common_btn_cancel");
                            }
                            break;
                        case Ixtarex.Engine.CompliancyComponent.CompliancyErrors.INVALID_PHONE:
                        case Ixtarex.Engine.CompliancyComponent.CompliancyErrors.INVALID_PARENT_PHONE:
                            {
                                menu.OnInvalidParentPhone();
                                Root.GetControl<GenericAlert>().Alert("menu.realinfo_popuperror_body", "menu.ageGating_coppa_error_title_2", "menu.realinfo_popuperror_back", "menu.common_btn_cancel");
                            }
                            break;
                        case Ixtarex.Engine.CompliancyComponent.CompliancyErrors.INVALID_PARENT_DATA:
                            {
                                menu.OnInvalidParentName();
                                menu.OnInvalidParentPhone();
                                Root.GetControl<GenericAlert>().Alert("menu.realinfo_popuperror_body", "menu.ageGating_coppa_error_title_2", "menu.realinfo_popuperror_back", "menu.common_btn_cancel");
                            }
                            break;
                    }
                }
            }
            else
            {
                // Even with no error, a response whose "result" field is missing or not "success"
                // is dropped without continuing.
                if (e.jsonRawResponse.SafeGetString("result", "") != "success")
                    return;

                string phoneNumber = e.jsonRawResponse.SafeGetString("shortcode", "");
                string pin = e.jsonRawResponse.SafeGetString("pin_code", "");
                // Stores shortcode and pin before continuing, so a HAS_PARENTAL_CONSENT
                // restriction can push CheckParentalConsent with them.
                parentalConsentData = new ParentalConsentData() { phone = phoneNumber, pin = pin };
                ContinueRegistrationProcess();
            }
        }

        /// <summary>
        /// Maps the current restriction to a menu; a restriction with no case here pushes nothing,
        /// and a null Root aborts. Some cases defer or replace the push, such as waiting for CRM
        /// game parameters or checking consent first.
        /// </summary>
        void PushMenuByCompliancyRestriction(Ixtarex.Engine.CompliancyComponent.RESTRICTION restriction)
        {
            if (Root == null)
            {
                return;
            }
            switch (restriction)
            {
                case Ixtarex.Engine.CompliancyComponent.RESTRICTION.USE_EXISTING_FLOW:
                    {
                        Root.MenuStack.Push(typeof(UserInterface.Menus.Settings.Disclaimer));
                    }
                    break;
                case Ixtarex.Engine.CompliancyComponent.RESTRICTION.CHINA_CROSSDOMAIN_CROSSDSP_REG_REALINFO_OPTIONAL_OR_GUEST:
                    {
                        // RealInfoRegistration is pushed only once the CRM game parameters are
                        // loaded; otherwise the push waits for CrmRefreshAttempted.
                        var profile = Stage?.World?.GetGlobalComponent<Game.GameCrmComponent>();
                        if (profile?.CrmConfig?.RawGameParameters != null)
                        {
                            Root.MenuStack.Push(typeof(UserInterface.Menus.Settings.RealInfoRegistration));
                        }
                        else
                        {
                            profile.CrmRefreshAttempted += CrmRefreshAttempted;
                        }
                    }
                    break;
                case Ixtarex.Engine.CompliancyComponent.RESTRICTION.RESTRICTED_WITH_REGISTRATION_REQUIRED_OPTIONAL:
                    {
                        Root.MenuStack.Push(typeof(UserInterface.Menus.Settings.RealInfoRegistration));
                    }
                    break;
                case Ixtarex.Engine.CompliancyComponent.RESTRICTION.CHINA_CROSSDOMAIN_CROSSDSP_REG_PARENTAL_APPROV_OPTIONAL_OR_GUEST:
                    {
                        Root.MenuStack.Push(typeof(ParentalApproval));
                    }
                    break;
                case Ixtarex.Engine.CompliancyComponent.RESTRICTION.HAS_PARENTAL_CONSENT:
                    {
                        // Without stored pin data, consent is checked first, and
                        // CheckParentalConsentOnceResult decides whether to continue or request a
                        // new pin.
                        if (parentalConsentData != null)
                        {
                            Root.MenuStack.Push(typeof(UserInterface.Menus.Settings.CheckParentalConsent), parentalConsentData);
                        }
                        else
                        {
                            CheckParentalConsent(CheckParentalConsentOnceResult);
                        }
                    }
                    break;
                case Ixtarex.Engine.CompliancyComponent.RESTRICTION.UNRESTRICTED:
                    {
                        // With a SocialHub in the stack but not on top, AgeGating is not pushed,
                        // so it never lands over a menu opened above the hub.
                        if (Root.MenuStack.GetMenuByType<SocialHub>() != null && !(Root.MenuStack.Top is SocialHub))
                        {
                            return;
                        }
                        Root.MenuStack.Push(typeof(AgeGating));
                    }
                    break;
                case Ixtarex.Engine.CompliancyComponent.RESTRICTION.OLD_FILLIN_AGEGATING_PLAYER_CANMAKEPURCHASES:
                    // Pushes AgeGating only if it is not already on top, then shows the error
                    // alert over it.
                    if (!(Root.MenuStack.Top is AgeGating))
                    {
                        Root.MenuStack.Push(typeof(AgeGating));
                    }
                    Root.GetControl<GenericAlert>().Alert("menu.ageGating_coppa_error_body", "menu.ageGating_coppa_error_title", "menu.common_btn_ok", "menu.common_btn_cancel");
                    break;
            }
        }

        /// <summary>
        /// Stays subscribed through refreshes that bring no game parameters and removes itself only
        /// when it pushes RealInfoRegistration.
        /// </summary>
        private void CrmRefreshAttempted(System.Object sender, Ixtarex.Engine.StandardCrm.Data e)
        {
            var profile = Stage?.World?.GetGlobalComponent<Game.GameCrmComponent>();
            if (profile?.CrmConfig?.RawGameParameters != null)
            {
                profile.CrmRefreshAttempted -= CrmRefreshAttempted;
                Root.MenuStack.Push(typeof(UserInterface.Menus.Settings.RealInfoRegistration));
            }
        }

        /// <summary>
        /// Reads the "CompliancyRegistrationRewards" object from the CRM game parameters and gives
        /// null when there are no parameters or the token is missing or has no values. Example:
        /// {"HC":50,"RareDisk":1,"LegendaryShards":10} gives HC 50, RareDisk 1, LegendaryShards 10.
        /// </summary>
        public RegistrationRewards GetRegistrationRewards()
        {
            var crmGameComponent = Stage?.World?.GetGlobalComponent<GameCrmComponent>();
            JObject rawParameters = crmGameComponent?.CrmConfig?.RawGameParameters;
            if (rawParameters != null)
            {
                var rewardsToken = rawParameters["CompliancyRegistrationRewards"];
                if (rewardsToken != null && rewardsToken.HasValues)
                {
                    return new RegistrationRewards()
                    {
                        HC = rewardsToken["HC"].ToObject<int>(),
                        RareDisk = rewardsToken["RareDisk"].ToObject<int>(),
                        LegendaryShards = rewardsToken["LegendaryShards"].ToObject<int>()
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the skip before continuing, so ContinueRegistrationProcess does not simply pop
        /// the menus again.
        /// </summary>
        public void RestartPreviouslySkippedRegistrationProcess()
        {
            compliancyComponent.IsRegistrationSkipped = false;
            ContinueRegistrationProcess();
        }

        /// <summary>
        /// The flag is cleared first, so only the not-initialized path leaves a request pending. A
        /// skip is honored only while skipping is still allowed; otherwise it is cleared and the
        /// flow falls through. A registration done in the library pops the menus and, when the
        /// profile lacks the old registration, writes the library's age and gender to the profile.
        /// Otherwise the menu for the current restriction is pushed.
        /// </summary>
        public void ContinueRegistrationProcess()
        {
            IsRegistrationProcessWasRequested = false;
            if (!IsInitialized)
            {
                IsRegistrationProcessWasRequested = true;
                return;
            }
            if (compliancyComponent.IsRegistrationSkipped)
            {
                if (IsRegisterationSkipable())
                {
                    PopAllRegistrationMenus();
                    return;
                }
                else
                {
                    compliancyComponent.IsRegistrationSkipped = false;
                }
            }

            if(compliancyComponent.IsRegistrationDone)
            {
                PopAllRegistrationMenus();
                if (!isOldRegistrationDone())
                {
                    FinishRegistrationProcess(OnSetUserDetails);
                }
            }
            else
            {
                Ixtarex.Engine.CompliancyComponent.RESTRICTION? restriction = compliancyComponent.GetCurrentRegistrationRestriction();
                PushMenuByCompliancyRestriction(restriction.Value);
            }
        }

        /// <summary>
        /// Ends the transaction opened by FinishRegistrationProcess. On success it announces age
        /// gating done and enters the registration CRM section; timeout and other failures both
        /// show the timeout alert.
        /// </summary>
        void OnSetUserDetails(SetUserDetailsResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("FinishRegistrationProcess");
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Success)
            {
                Stage.World.GetGlobalComponent<AgeGatingComponent>()?.DispatchAgeGatingDone();
                Ixtarex.Engine.GameApplication.Instance.World.CRM?.GetUserComponent<Ixtarex.Engine.CRMComponent>()?.EnterSection("pointcut_registration_done");
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.FailWithTimeout)
            {
                Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
            }
            else
            {
                Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
            }
        }

        /// <summary>
        /// Age and gender come from the library; with no profile it returns before opening a
        /// throbber transaction, so the callback is never called.
        /// </summary>
        public void FinishRegistrationProcess(System.Action<SetUserDetailsResponse> OnSetUserDetailsResponse)
        {
            int age = compliancyComponent.GetAge();
            string gender = compliancyComponent.GetGenderAsString();

            if (profileComponent == null)
            {
                return;
            }
            Root.GetControl<Throbber>().TransactionBegin("FinishRegistrationProcess", null, true);
            UserDetails ud = new UserDetails() { Age = age, Gender = gender };
            profileComponent.SetUserDetails(ud, OnSetUserDetailsResponse);
        }

        /// <summary>
        /// Pops while the top menu's type is one of these registration menus and stops at the first
        /// other menu or an empty stack, where Top is null and IndexOf gives -1. Example: [HUD,
        /// RealInfoRegistration, Disclaimer] pops two menus and stops at HUD.
        /// </summary>
        public void PopAllRegistrationMenus()
        {
            Type[] lAfterRegistrationTypes = {  typeof(UserInterface.Menus.Settings.Disclaimer), 
                                                typeof(UserInterface.Menus.Settings.RealInfoRegistration), 
                                                typeof(UserInterface.Menus.Settings.ParentalApproval), 
                                                typeof(UserInterface.Menus.Settings.CheckParentalConsent), 
                                                typeof(UserInterface.Menus.Settings.AgeGating), 
                                                typeof(UserInterface.Menus.Setting.AgeGatingEnterBirthday) };
            int indexMenu = Array.IndexOf(lAfterRegistrationTypes, Root.MenuStack.Top?.GetType());
            while (indexMenu > -1)
            {
                Root.MenuStack.Pop();
                indexMenu = Array.IndexOf(lAfterRegistrationTypes, Root.MenuStack.Top?.GetType());
            }
        }

        /// <summary>
        /// Stores the callback and subscribes before the check; on an immediate error the handler
        /// is removed, the callback is never invoked, and it stays stored until the next call.
        /// </summary>
        public void CheckParentalConsent(Action<bool> callback)
        {
            OnParentalConsent = callback;
            compliancyComponent.CheckParentalConsentResultReceived += CheckParentalConsentResultReceived;
            Ixtarex.Engine.CompliancyComponent.CompliancyErrors lErr = compliancyComponent.CheckParentalConsent();
            if (lErr != Ixtarex.Engine.CompliancyComponent.CompliancyErrors.NONE)
            {
                compliancyComponent.CheckParentalConsentResultReceived -= CheckParentalConsentResultReceived;
            }
        }

        /// <summary>
        /// Removes itself first. On success it passes the library's IsRegistrationDone to the
        /// stored callback and clears it, so the callback runs once per successful check.
        /// </summary>
        void CheckParentalConsentResultReceived(System.Object sender, Ixtarex.Engine.CompliancyEventArgs e)
        {
            compliancyComponent.CheckParentalConsentResultReceived -= CheckParentalConsentResultReceived;
            if (e.result == Ixtarex.Engine.CompliancyComponent.CompliancyErrors.NONE)
            {
                OnParentalConsent?.Invoke(compliancyComponent.IsRegistrationDone);
                OnParentalConsent = null;
            }
            else if(e.result == Ixtarex.Engine.CompliancyComponent.CompliancyErrors.PARENTAL_CONSENT_REQUIRED)
            {
                if (compliancyComponent.CheckParentalConsent() != Ixtarex.Engine.CompliancyComponent.CompliancyErrors.NONE)
                {
                    compliancyComponent.CheckParentalConsentResultReceived -= CheckParentalConsentResultReceived;
                }
            }
        }
        
        /// <summary>
        /// Continues when consent has been given. Without consent, a new pin is requested only if
        /// no pin data is stored; with stored data nothing happens.
        /// </summary>
        private void CheckParentalConsentOnceResult(bool isParentalConsentRecieved)
        {
            if (isParentalConsentRecieved)
            {
                ContinueRegistrationProcess();
            }
            else
            {
                if (parentalConsentData == null)
                {
                    RequestNewPincode();
                }
            }
        }

        /// <summary>
        /// Drops any stored pin data, then requests consent with empty name and phone; an immediate
        /// INVALID_PARENT_NAME ends the transaction and pushes ParentalApproval so the details can
        /// be entered.
        /// </summary>
        void RequestNewPincode()
        {
            parentalConsentData = null;
            Root.GetControl<Throbber>().TransactionBegin("RequestNewPincode", null, true);
            compliancyComponent.ParentalConsentResultReceived += RequestNewPincodeReceived;
            Ixtarex.Engine.CompliancyComponent.CompliancyErrors err = compliancyComponent.RequestParentalConsentUnsafe("","");
            if (err != Ixtarex.Engine.CompliancyComponent.CompliancyErrors.NONE)
            {
                Root.GetControl<Throbber>().TransactionEnd("RequestNewPincode");
                compliancyComponent.ParentalConsentResultReceived -= RequestNewPincodeReceived;
                if (err == Ixtarex.Engine.CompliancyComponent.CompliancyErrors.INVALID_PARENT_NAME)
                {
                    Root.MenuStack.Push(typeof(UserInterface.Menus.Settings.ParentalApproval));
                }
            }
        }

        /// <summary>
        /// Removes itself and ends the transaction; any error or a non-"success" result stops
        /// silently. A success stores the new shortcode and pin and continues, as
        /// RequestParentalConsentResult does.
        /// </summary>
        void RequestNewPincodeReceived(System.Object sender, Ixtarex.Engine.CompliancyEventArgs e)
        {
            compliancyComponent.ParentalConsentResultReceived -= RequestNewPincodeReceived;
            Root.GetControl<Throbber>().TransactionEnd("RequestNewPincode");
            if (e.result != Ixtarex.Engine.CompliancyComponent.CompliancyErrors.NONE)
            {
                return;
            }
            if (e.jsonRawResponse.SafeGetString("result", "") != "success")
            {
                return;
            }

            string phoneNumber = e.jsonRawResponse.SafeGetString("shortcode", "");
            string pin = e.jsonRawResponse.SafeGetString("pin_code", "");
            parentalConsentData = new ParentalConsentData() { phone = phoneNumber, pin = pin };
            ContinueRegistrationProcess();
        }
    }
}
