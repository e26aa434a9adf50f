/*
 * Connects the settings menu to game preferences, power saving, social network accounts, Twitch
 * and customer care. The constructor fetches global components and subscribes to the customer care
 * completion event. AsyncLoadDependencies must run afterwards to get the social component and
 * subscribe to its conflict events, and Destroy removes both subscriptions. GetSetting copies
 * preferences into one reused SettingVO, which Save writes back before persisting. The login and
 * logout methods are async void and report only through their callbacks. Customer care tickets are
 * rebuilt into a sorted list on request and whenever the component signals completion.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Managers;
using UserInterface.Menus;
using UserInterface.Menus.Setting;

namespace UserInterface.Bridges.Setting
{
	public class SettingBridge : Bridge
	{
        public delegate void SettingsEventDelegate(object sender, object args);
        public delegate void GetCustomerCareMessageEvent(object sender, object args);
        /// <summary>
        /// Raised only for non-login account conflicts, just before the AccountConflict menu is
        /// pushed.
        /// </summary>
        public event SettingsEventDelegate SnsConflict;
        private CustomSocialComponent _socialComponent;
        public TwitchComponent TwitchComponent => _twitchComponent;
        private TwitchComponent _twitchComponent;
        private GamePreferencesComponent _settingComponent;
        private SettingVO _settingVo;
        private GameLegacyPerformanceProfileComponent _performanceProfile;
        /// <summary>
        /// Captured once at construction, so the power saving option stays available for the whole
        /// session even after the player turns it off.
        /// </summary>
        private bool _starterGameWithPowerSavingOn;
        private CustomerCareComponent _customerCareComponent;

        /// <summary>
        /// Rebuilt in place by ParseMessage, so callers always receive this same list instance.
        /// </summary>
        public List<CustomerCareIssueVO> CustomerCareIssueList { get; set; } = new List<CustomerCareIssueVO>();

        public SettingBridge(RootManager root):
			base(root)
		{
            _settingComponent = Stage.World.GetGlobalComponent<GamePreferencesComponent>();
            _settingVo = new SettingVO();
            _starterGameWithPowerSavingOn = _settingComponent.PowerSavingMode;
            _performanceProfile = GameApplication.Instance.GameDefinition.GetComponent<GameLegacyPerformanceProfileComponent>();
            _customerCareComponent = Stage.World.GetGlobalComponent<CustomerCareComponent>();

            // Customer care may be absent from the world; in that case no handler is attached and
            // the list stays empty.
            if (_customerCareComponent != null)
            {
                _customerCareComponent.CustomerCareDoneEvent += RefeshCustomerCareData;
            }

            _twitchComponent = Stage.World.GetGlobalComponent<TwitchComponent>();
        }

        public override async Task AsyncLoadDependencies(CancellationToken ct)
        {
            // The social component may come back null. If so, no conflict handlers are attached,
            // and the null-checking social methods below report Error or false.
            _socialComponent = await Stage.World.Social.GetUserComponentAsync<CustomSocialComponent>(ct);

            // A cancellation observed here throws before any handler is subscribed, so Destroy's
            // unsubscription finds nothing to remove.
            ct.ThrowIfCancellationRequested();

            if(_socialComponent != null)
            {
                _socialComponent.ConflictEvent += SocialNetworkConflictEventHandler;
                _socialComponent.ConflicResolved += SocialNetworkConflictResolvedHandler;
            }
        }

        public override void Destroy()
        {
            base.Destroy();

            if(_socialComponent != null)
            {
                _socialComponent.ConflictEvent -= SocialNetworkConflictEventHandler;
                _socialComponent.ConflicResolved -= SocialNetworkConflictResolvedHandler;
            }

            if (_customerCareComponent != null)
            {
                _customerCareComponent.CustomerCareDoneEvent -= RefeshCustomerCareData;
            }

            _socialComponent = null;
            _settingComponent = null;
            _performanceProfile = null;
            _customerCareComponent = null;
        }

        private void SocialNetworkConflictEventHandler(object sender, SocialComponent.ConflictEventData e)
        {
            // Login conflicts are settled at once without UI: Success for an automatic login,
            // Continue otherwise. Any other conflict type goes to subscribers and then to the
            // AccountConflict menu, which receives the event data including its CompletionSource.
            if (e.Infos.Type == SocialComponent.ConflictType.Login)
            {
                e.CompletionSource.SetResult(e.Infos.IsAutoLogin ? SocialComponent.ConflictResolution.Success : SocialComponent.ConflictResolution.Continue);
            }
            else
            {
                SnsConflict?.Invoke(this, e);

                Root.MenuStack.Push(typeof(AccountConflict), e);
            }
        }

        private void SocialNetworkConflictResolvedHandler(object sender, SocialComponent.ConflictResolution e)
        {
            // Ends the "snsConnect" throbber transaction; the key must match the one used when the
            // transaction was started.
            Root.GetControl<Controls.Throbber.Throbber>().TransactionEnd("snsConnect");
        }

        #region Setting

        /// <summary>
        /// Returns the same cached _settingVo every time, refreshed from the current preference
        /// values.
        /// </summary>
        public SettingVO GetSetting()
        {
            //Combat
            _settingVo.IsPlayerCombatTextOn = _settingComponent.LeaderCombatText;
            _settingVo.IsAllyCombatTextOn = _settingComponent.AlliesCombatText;
            _settingVo.IsEnemyCombatTextOn = _settingComponent.EnemiesCombatText;

            //Buff Icon
            _settingVo.IsPlayerBuffIconOn = _settingComponent.LeaderBuffIcon;
            _settingVo.IsAllyBuffIconOn = _settingComponent.AlliesBuffIcon;
            _settingVo.IsEnemyBuffIconOn = _settingComponent.EnemiesBuffIcon;

            //Music
            _settingVo.MusicVolume = _settingComponent.MusicVolume;
            _settingVo.SFXVolume = _settingComponent.SFXVolume;
            _settingVo.VoiceVolume = _settingComponent.VOVolume;

            //Other
            _settingVo.IsPowerSavingOn = _settingComponent.PowerSavingMode;
            _settingVo.IsNotificationsOn = _settingComponent.EnableNotifications;
            _settingVo.AutoSkipTransitions = _settingComponent.AutoSkipTransitions;
            _settingVo.IsAdvancedMobaHudOn = _settingComponent.IsAdvancedMobaHudOn;
            return _settingVo;
        }

        public void SetValue(string name, object value)
        {
            _settingComponent.SetUserPreference(name, value);
        }

        /// <summary>
        /// Values are taken from the cached _settingVo (the object GetSetting hands out), so edits
        /// must be made on that instance. Each preference is set first and SaveUserPreferences
        /// persists them all at the end.
        /// </summary>
        public void Save(SettingVO vo)
        {
            _settingComponent.SetUserPreference("LeaderCombatText", _settingVo.IsPlayerCombatTextOn);
            _settingComponent.SetUserPreference("AlliesCombatText", _settingVo.IsAllyCombatTextOn);
            _settingComponent.SetUserPreference("EnemiesCombatText", _settingVo.IsEnemyCombatTextOn);
            _settingComponent.SetUserPreference("LeaderBuffIcon", _settingVo.IsPlayerBuffIconOn);
            _settingComponent.SetUserPreference("AlliesBuffIcon", _settingVo.IsAllyBuffIconOn);
            _settingComponent.SetUserPreference("EnemiesBuffIcon", _settingVo.IsEnemyBuffIconOn);
            _settingComponent.SetUserPreference("MusicVolume", _settingVo.MusicVolume);
            _settingComponent.SetUserPreference("SFXVolume", _settingVo.SFXVolume);
            _settingComponent.SetUserPreference("VOVolume", _settingVo.VoiceVolume);
            _settingComponent.SetUserPreference("PowerSavingMode", _settingVo.IsPowerSavingOn);
            _settingComponent.SetUserPreference("EnableNotifications", _settingVo.IsNotificationsOn);
            _settingComponent.SetUserPreference("AutoSkipTransitions", _settingVo.AutoSkipTransitions);
            _settingComponent.SetUserPreference("IsAdvancedMobaHudOn", _settingVo.IsAdvancedMobaHudOn);
            _settingComponent.SaveUserPreferences();
        }

        public void Revert()
        {
            _settingComponent.RevertUserPreferences();
        }

        /// <summary>
        /// Updates the preference without saving it. Turning power saving on forces the Native
        /// performance generation; turning it off removes that override.
        /// </summary>
        public void ChangePowerSavingMode(bool value)
        {
            _settingVo.IsPowerSavingOn = value;
            _settingComponent.SetUserPreference("PowerSavingMode", value);
            
            if(value == true)
                _performanceProfile.SetCurrentGeneration(LegacyPerformanceProfileComponent.Generation.Native);
            else
                _performanceProfile.RemoveOverwriteGeneration();
        }

        public void ChangeNotificationOption(bool value)
        {
            _settingVo.IsNotificationsOn = value;
            _settingComponent.SetUserPreference("EnableNotifications", value);
        }

        /// <summary>
        /// The option is shown if power saving is on now, was on when the bridge was created, or
        /// the performance profile's generation is above Native.
        /// </summary>
        public bool CheckIfYouCanHavePowerSavingMode()
        {
            if (_settingComponent.PowerSavingMode == true)
                return true;

            //Also if in the past the player had power saving mode we allow also the change back to high
            if (this._starterGameWithPowerSavingOn == true)
                return true;

            //If the user has custom performance we should also allow him to access the option
            if (_performanceProfile.CurrentGeneration > LegacyPerformanceProfileComponent.Generation.Native)
                return true;

            return false;
        }

        public bool IsPTRU()
        {
            return _settingComponent.IsPTRU();
        }

        #endregion

        #region Social Networks

        public void SetAccessToken(Sns sns, string accessToken)
        {
            _socialComponent.SetAccessToken(sns, accessToken);
        }

        /// <summary>
        /// The result stays Error when the social component is null (null == false is false) or the
        /// network is already logged in; only a logged-out network triggers an actual login.
        /// </summary>
        public async void Login(Sns sns, Action<SnsResult> callback)
        {
            SnsResult result = SnsResult.Error;
            if (_socialComponent?.IsLoggedIn(sns) == false)
            {
                result = await _socialComponent.Login(sns, Stage.World.CancellationToken);
            }

            callback?.Invoke(result);
        }

        public async void Logout(Sns sns, Action<SnsResult> callback)
        {
            // Twitch logout always goes through TwitchComponent without a login check. Other
            // networks are logged out only when currently logged in, otherwise the callback gets
            // Error.
            if (sns == Sns.Twitch)
            {
                SnsResult result = SnsResult.Error;
                result = await TwitchComponent.LogoutFromTwitch(Stage.World.CancellationToken);

                callback?.Invoke(result);
            }
            else
            {
                SnsResult result = SnsResult.Error;

                if (_socialComponent?.IsLoggedIn(sns) == true)
                {
                    result = await _socialComponent.Logout(sns, Stage.World.CancellationToken, false);
                }

                callback?.Invoke(result);
            }
        }

        public async void TriggerAutoLogin(Sns sns, Action<SnsResult> callback)
        {
            // Reports Error without trying when the social component is not loaded or unavailable.
            SnsResult result = SnsResult.Error;
            if (_socialComponent != null)
            {
                result = await _socialComponent.TriggerAutoLogin(sns, Stage.World.CancellationToken);
            }

            callback?.Invoke(result);
        }

        /// <summary>
        /// A missing social component is reported as not initialized rather than throwing.
        /// </summary>
        public bool IsInitialized(Sns sns)
        {
            return _socialComponent?.IsSnsInitialized(sns) ?? false;
        }

        public bool IsSocialNetworkLoggedIn(Sns sns)
        {
            return _socialComponent?.IsLoggedIn(sns) ?? false;
        }

        public void GetConflictingProfile(string conflictingFedId, Action<GameSocialComponent.ProfileInfoResponse> callback)
        {
            // Looks up the game social component for the current player's FedId. If it is missing,
            // the method returns without ever calling the callback. Otherwise the request runs
            // unawaited, and the callback receives the result.
            var game = Stage.World.Social.GetUserComponent<GameSocialComponent>(Profile.FedId);
            if (game == null) return;
            game.GetSocialProfileTask(Stage.World.CancellationToken, conflictingFedId, callback).FireAndForgetTask();
        }

        #endregion

        #region Customer Care

        /// <summary>
        /// The list is cleared before the tickets are added, so repeated calls never duplicate
        /// entries. It is sorted by time and then by type.
        /// </summary>
        private void ParseMessage()
        {
            CustomerCareIssueList.Clear();
            // The loop is skipped when the component or its Tickets collection is missing.
            if (_customerCareComponent?.Tickets != null)
            {
                foreach (var message in _customerCareComponent.Tickets)
                {
                    CustomerCareIssueList.Add(new CustomerCareIssueVO(message));
                }
            }

            Comparison<CustomerCareIssueVO> sortTimeCom = CustomerCareIssueVO.CompareTime;
            CustomerCareIssueList.Sort(sortTimeCom);

            Comparison<CustomerCareIssueVO> sortCom = CustomerCareIssueVO.CompareType;
            CustomerCareIssueList.Sort(sortCom);
        }

        public List<CustomerCareIssueVO> GetCustomerCareList()
        {
            ParseMessage();

            return CustomerCareIssueList;
        }

        /// <summary>
        /// Does nothing when customer care is absent.
        /// </summary>
        public void UpdateCustomerCareMessages()
        {
            _customerCareComponent?.GetCustomerCareMessages();
        }

        /// <summary>
        /// Handler for CustomerCareDoneEvent; rebuilds the list whenever the component reports it
        /// is done.
        /// </summary>
        private void RefeshCustomerCareData(object sender, CustomerCareArgs e)
        {
            ParseMessage();
        }

        /// <summary>
        /// Reads the component's unread flag directly.
        /// </summary>
        public bool IsCustomerCareUnread()
        {
            return _customerCareComponent.HasUnreadMessages;
        }
        #endregion

        #region Test

        private void DebugBuildSetting()
        {
            _settingVo = new SettingVO();
            _settingVo.IsPlayerCombatTextOn = true;
            _settingVo.IsAllyCombatTextOn = true;
            _settingVo.IsEnemyCombatTextOn = true;
            _settingVo.MusicVolume = 1;
            _settingVo.SFXVolume = 1;
        }

        #endregion
    }
}
