/*
 * Writes session and player details into Crashlytics custom keys so that crash reports carry them.
 * Once Crashlytics has started, whether already at creation or later through OnStarted, InitInfos
 * sets the base keys. Profile keys follow at the same time or when ProfileLoaded fires, and the
 * datacenter and anonymous credential come from a background session lookup. While the component
 * is started, the revision key follows each change to the game definitions, and on stop the
 * current level path is written again.
 */
using System;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using System.Threading;

namespace Game
{
	/// <summary>
	/// GameCrashLytics component.
	/// Use this component to add crashlytics custom values
	/// </summary>
	[KeepInHeadlessMode(false)]
	public class GameCrashlyticsComponent : Component
	{
		private static readonly String kRevisionKey = "revision";
		private static readonly String kAnonCredential = "anon_cred";
		private static readonly String kDataCenterName = "dc";
		private static readonly String kCurrentLevelPath = "current_level";
		/// <summary>
		/// Public unlike the other keys, so it can be used outside this class; InitInfos seeds it
		/// with "none".
		/// </summary>
		public static readonly String kCurrentMenu = "current_menu";

		private static readonly String kIsDeveloper = "is_developer";
		private static readonly String kIsPTRU = "is_PTRU";
		private static readonly String kVersionPTRU = "version_PTRU";

		private static readonly String kCountry = "country";
		private static readonly String kFriendCode = "friend_code";

		private static readonly String kDevBuild = "is_dev_build";

		protected override void OnCreate ()
		{
			base.OnCreate ();

			// Values are written only after Crashlytics has started, either now or from the
			// OnStarted handler.
			if (!Crashlytics.Started) {
				Crashlytics.OnStarted += Crashlytics_OnStarted;
			} else {
				InitInfos ();
			}
		}

		protected override void OnDestroy ()
		{
			// Removing both handlers here covers a component destroyed before Crashlytics started
			// or before a profile loaded.
			Crashlytics.OnStarted -= Crashlytics_OnStarted;

			World.RemoveHandler<ProfileComponent.ProfileEventArgs> (Ixtarex.Engine.ProfileComponent.ProfileLoaded, OnProfileLoaded);

			base.OnDestroy ();
		}

		private void Crashlytics_OnStarted ()
		{
			// The handler detaches first, so InitInfos runs once for this subscription.
			Crashlytics.OnStarted -= Crashlytics_OnStarted;

			InitInfos ();
		}

		private void InitInfos ()
		{
			// Add engine version
			Crashlytics.SetStringValue (Ixtarex.Engine.GameApplication.Instance.Revision, kRevisionKey);

			Crashlytics.SetStringValue (GameUtil.IsDevBuild ().ToString (), kDevBuild);

			if (!String.IsNullOrEmpty (World.CurrentLevelPath)) {
				Crashlytics.SetStringValue (World.CurrentLevelPath, kCurrentLevelPath);
			}

			Crashlytics.SetStringValue ("none", kCurrentMenu);

			// The session lookup runs in the background, tied to the component's cancellation
			// token, and its keys are set whenever it completes.
			MoreAsync.FireAndForgetTask (LogSessionInfos (base.CancellationToken));

			Game.PlayerProfileComponent playerProfile = World.GetProfile ();

			// With no profile yet, the profile keys wait for the ProfileLoaded event, whose
			// handler detaches itself on its first call.
			if (playerProfile != null) {
				InitProfileVariables (playerProfile);
			} else {
				World.AddHandler<ProfileComponent.ProfileEventArgs> (Ixtarex.Engine.ProfileComponent.ProfileLoaded,
				                                                     OnProfileLoaded);
			}

            // This also copies the game definition's UpTime into the GameClientComponent's
            // ContructionTime, so that copy happens only once Crashlytics has started.
            World.GetGlobalComponent<GameClientComponent>().ContructionTime = GameApplication.Instance.GameDefinition.GetComponent<GameDefinitionComponent>().UpTime;
		}

		private void InitProfileVariables (Game.PlayerProfileComponent playerProfile)
		{
			Crashlytics.SetBoolValue (playerProfile.IsDeveloper, kIsDeveloper);
			Crashlytics.SetBoolValue (playerProfile.IsPTRU, kIsPTRU);
			Crashlytics.SetIntValue (playerProfile.VersionPTRU, kVersionPTRU);

			Crashlytics.SetStringValue (playerProfile.Alias, kFriendCode);

			Crashlytics.SetStringValue (Ixtarex.Engine.GameApplication.Instance.Country, kCountry);
		}

		private void OnProfileLoaded (IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
		{
			World.RemoveHandler<ProfileComponent.ProfileEventArgs> (Ixtarex.Engine.ProfileComponent.ProfileLoaded,
			                                                        OnProfileLoaded);

			// A profile that is not a PlayerProfileComponent is skipped.
			Game.PlayerProfileComponent playerProfile = e.Profile as Game.PlayerProfileComponent;
			if (playerProfile != null) {
				InitProfileVariables (playerProfile);
			}
		}

		protected async Task LogSessionInfos (CancellationToken ct)
		{
			Session session = await World.Authentication.GetClientSessionAsync (ct);

			// A cancellation seen after the await skips both keys.
			if (ct.IsCancellationRequested) {
				return;
			}

			Crashlytics.SetStringValue (session.Federation.DatacenterName, kDataCenterName);

			Crashlytics.SetStringValue ((String)World.Authentication.AnonymousCredential, kAnonCredential);
		}

		public override void OnStart ()
		{
			base.OnStart ();

			// Get updated revision

			Crashlytics.SetStringValue (Ixtarex.Engine.GameApplication.Instance.Revision, kRevisionKey);

			// Subscribed here and removed in OnStop, so revision updates are tracked only while
			// the component is started.
			GameApplication.Instance.Defs.PropertyChanged += Defs_PropertyChanged;
			GameApplication.Instance.Defs.Changed += GameDefinition_Changed;
		}

		public override void OnStop ()
		{
			GameApplication.Instance.Defs.PropertyChanged -= Defs_PropertyChanged;
			GameApplication.Instance.Defs.Changed -= GameDefinition_Changed;

			// A null or empty level path leaves the previously written value in place.
			if (!String.IsNullOrEmpty (World.CurrentLevelPath)) {
				Crashlytics.SetStringValue (World.CurrentLevelPath, kCurrentLevelPath);
			}

			base.OnStop ();
		}

		private void GameDefinition_Changed (object sender, EventArgs e)
		{
			Crashlytics.SetStringValue (Ixtarex.Engine.GameApplication.Instance.Revision, kRevisionKey);
		}

		private void Defs_PropertyChanged (Component sender, string propertyName)
		{
			// Only a Revision change sent by a GameDefinitionComponent updates the key; other
			// properties and senders are ignored.
			if (propertyName == "Revision") {
				GameDefinitionComponent defs = sender as GameDefinitionComponent;

				if (defs != null) {
					Crashlytics.SetStringValue (defs.Revision, kRevisionKey);
				}
			}
		}
	}
}
