/*
 * Chooses the first level to load once the player profile is available. OnCreate turns the
 * tutorial on. On a server or an offline client, OnStart subscribes to ProfileLoaded, removing
 * first so the handler is never added twice. The handler unsubscribes itself and calls
 * LoadNextLevel.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Templates;
using Ixtarex.Engine.SocialNetworks;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Diagnostics;
using Newtonsoft.Json.Linq;
namespace Game
{
	public class BootLoaderComponent : Component
	{
		public string EmptyLevel { get; set; }

		protected override void OnCreate()
		{
			base.OnCreate();

			TutorialComponent tutorialComponent = World.GetGlobalComponent<TutorialComponent>();
			tutorialComponent.IsTutorialEnabled = true;
		}

		public override void OnStart()
		{
			if (World.Ts_IsServerOrClientOffline())
			{
				World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, this.ProfileLoaded);
				World.AddHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, this.ProfileLoaded);
			}
		}

		void ProfileLoaded(object sender, EventArgs e)
		{
			PlayerProfileComponent profile = ((ProfileComponent.ProfileEventArgs)e).Profile as PlayerProfileComponent;
			World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, this.ProfileLoaded);
			LoadNextLevel(profile);
		}

		private void LoadNextLevel(PlayerProfileComponent profile)
		{
			GameSynchronizationComponent syncComponent = World.GetGlobalComponent<GameSynchronizationComponent>();

			// Override client's loading next level since they already joined the match
			if (!World.GetGlobalComponent<GameServerComponent>().IsReconnectedClient)
			{
				SynchronizationComponent.LevelInfo levelInfo;
				// Switches straight to the profile's level only when the profile exists, names a
				// level and has finished age gating; every other case does a delayed switch to
				// EmptyLevel.
				if (profile != null && profile.CheckLevelToLoad(out levelInfo) && profile.IsAgeGatingDone())
				{
					syncComponent.SwitchLevel(levelInfo);
				}
				else
				{
					syncComponent.DelayedSwitchLevel(EmptyLevel);
				}
			}
		}
	}
}
