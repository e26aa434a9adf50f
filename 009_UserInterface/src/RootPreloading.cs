using System;
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Bridges.Sound;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Controls.Background;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Loading;
using UserInterface.Managers;
using UserInterface.Menus.Settings;
using UserInterface.Menus.Setting;

namespace UserInterface
{
	/// <summary>
	/// Root preLoading.
	/// </summary>
	public class RootPreLoading : RootManager
	{


		/// <summary>
		/// Constructor.
		/// </summary>
		public RootPreLoading()
		{
			Environment = EnvironmentTypes.Loading;
		}

		/// <summary>
		/// Registers the menus.
		/// </summary>
		protected override void RegisterMenus()
		{
			// Register the Loading Screens menus
			MenuStack.RegisterMenuType(typeof(FirstLoading), layer_menus);

			// Registers the settings menus.
			MenuStack.RegisterMenuType(typeof(AgeGating), layer_menus);
			MenuStack.RegisterMenuType(typeof(AgeGatingEnterBirthday), layer_popUps);
			MenuStack.RegisterMenuType(typeof(Disclaimer), layer_popUps);
			MenuStack.RegisterMenuType(typeof(RealInfoRegistration), layer_popUps);
			MenuStack.RegisterMenuType(typeof(ParentalApproval), layer_popUps);
			MenuStack.RegisterMenuType(typeof(CheckParentalConsent), layer_popUps);
		}

		/// <summary>
		/// Registers the sound and compliancy bridges.
		/// </summary>
		protected override void CreateBridges()
		{
			RegisterBridge(typeof(SoundBridge));
			RegisterBridge(typeof(CompliancyBridge));
		}

		/// <summary>
		/// Create some useful controls.
		/// </summary>
		protected override void CreateControls()
		{
			Background background = new Background();
			background.Name = "ui_background";
			layer_background.AddChild(background);
			RegisterControl(background);

			GenericAlert genericAlert = new GenericAlert();
			genericAlert.Name = "ui_genericAlert";
			layer_popUps.AddChild(genericAlert);
			RegisterControl(genericAlert);

			Throbber throbber = new Throbber();
			throbber.Name = "ui_throbber";
			layer_throbber.AddChild(throbber);
			RegisterControl(throbber);
		}

		/// <summary>
		/// Initiates the flow.
		/// </summary>
		protected override void InitiateFlow()
		{
			// The cached flag stops the splash music restarting when this root is built again;
			// music starts only once the world is running, and if it is not, a later pass can
			// still start it.
			if (!GetCachedData<bool>("UI_IsSplashPlaying", false) && Stage.Component.World.IsRunning)
			{
				SetCachedData<bool>("UI_IsSplashPlaying", true);
				GetBridge<SoundBridge>().PlayLoadingMusic("m_mainmenu_splash");
			}

			// The loading view goes up before the profile check so the screen is never empty while
			// the profile loads.
			MenuStack.Push(typeof(FirstLoading));

			// If the profile already exists, age gating is checked at once; otherwise the check
			// waits for the ProfileLoaded event.
			if (Game.PlayerProfileSceneExtension.GetProfile(Stage.World) != null)
			{
				Profile = Game.PlayerProfileSceneExtension.GetProfile(Stage.World);
				CheckAgeGating();
			}
			else
			{
				Stage.World.AddHandler<Ixtarex.Engine.ProfileComponent.ProfileEventArgs>(Ixtarex.Engine.ProfileComponent.ProfileLoaded, ProfileLoaded);
			}

		}

		/// <summary>
		/// Callback called when profile loading is done.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">Event arguments containing the loaded profile.</param>
		private void ProfileLoaded(Ixtarex.Util.IRoutedEventNode sender, Ixtarex.Engine.ProfileComponent.ProfileEventArgs e)
		{
			// The handler removes itself so a later profile load does not rerun the age gating
			// flow.
			World world = sender as World;
			if (world != null)
				world.RemoveHandler<Ixtarex.Engine.ProfileComponent.ProfileEventArgs>(Ixtarex.Engine.ProfileComponent.ProfileLoaded, ProfileLoaded);
			
			// If the loaded profile is not a Game.PlayerProfileComponent, Profile becomes null and
			// CheckAgeGating will throw.
			Profile = e.Profile as Game.PlayerProfileComponent;
			CheckAgeGating();
		}

		/// <summary>
		/// Check if AgeGating is done and if parental acceptance is done. If not, start the propper flow.
		/// </summary>
		private void CheckAgeGating()
		{
			Ixtarex.Engine.CompliancyComponent compliancyComponent = Stage.World.GetGlobalComponent<Ixtarex.Engine.CompliancyComponent>();

			// Both age gating and registration must be done to skip the consent flow; a missing
			// compliancy component counts as not done.
			if (Profile.IsAgeGatingDone() && compliancyComponent != null && compliancyComponent.IsRegistrationDone)
			{
				Stage.World.GetGlobalComponent<Game.AgeGatingComponent>().DispatchAgeGatingDone();
			}
			else
			{
				// Reset tutorial exposed narrative.
				LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_NARRATIVE", new List<string>());
				// Reset exposed loot table.
				LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_LOOT_TABLE", new List<string>());
				// Reset exposed scenario difficulties.
				LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_SCENARIO_DIFFICULTY", new List<string>());
				// Reset exposed scenario missions.
				LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_SCENARIO_MISSION", new List<string>());
				// Reset exposed daily dungeons.
				LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_DAILY_DUNGEON", new List<string>());
				// Reset exposed monthly towers.
				LocalStorageManager.SetData<List<string>>("HISTORY.SOLO_EXPOSED_MONTHLY_TOWER", new List<string>());
				// Reset rating popup.
				LocalStorageManager.SetData<bool>("HISTORY.RATING_APP_POPUP_EXPOSED", false);
				// These history entries are cleared only when age gating or registration is not
				// yet done, so exposure and rating state start fresh for that player.
				LocalStorageManager.SetData<int>("AndroidRatingAtBoardNumber", 0);
				// Reset exposed gacha chance increased.
				LocalStorageManager.Remove("HISTORY.GACHA_CHANCE_INCREASED");
				LocalStorageManager.Remove("HISTORY.GACHA_VISITED");

				LocalStorageManager.SetData<int>("ANDROID.RATING_BOARD_LEVEL", 0);

				LocalStorageManager.Remove("UI_PrevScenarioDifficulty");
				LocalStorageManager.Remove("UI_PrevMissionId");
				LocalStorageManager.Remove("UI_PrevScenarioId");

				// Save after all resets so they are written together before registration
				// continues.
				LocalStorageManager.Save();

				CompliancyBridge bridge = GetBridge<CompliancyBridge>();
				if (bridge != null)
				{
					bridge.ContinueRegistrationProcess();
				}
				else
				{
					// Without the bridge the registration flow cannot go on; the alert is the only
					// feedback.
					GetControl<GenericAlert>().Alert("RootPreLoading: сompliancyBridge is null!", "Error", "menu.common_btn_ok", "menu.common_btn_cancel", null);
				}
			}
		}
	}
}
