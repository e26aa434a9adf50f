/*
 * Builds the UI root shown during loading: it registers three loading menus on the menu layer, the
 * loading hints and sound bridges, and a background and generic alert on their layers. It then
 * picks one loading menu to push from cached flags, checked in a fixed order of first loading,
 * MOBA action phase, then post-action phase, with the first that is set winning.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Bridges.Lore;
using UserInterface.Bridges.Sound;
using UserInterface.Controls.Background;
using UserInterface.Controls.GenericAlert;
using UserInterface.Loading;
using UserInterface.Managers;
using UserInterface.Menus.Loading;

namespace UserInterface
{
	/// <summary>
	/// Root loading.
	/// </summary>
	public class RootLoading : RootManager
	{

		/// <summary>
		/// Constructor.
		/// </summary>
		public RootLoading()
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
			MenuStack.RegisterMenuType(typeof(LoadingScreen), layer_menus);
			MenuStack.RegisterMenuType(typeof(MobaLoadingScreen), layer_menus);
		}

		/// <summary>
		/// Registers the loading hints and sound bridges.
		/// </summary>
		protected override void CreateBridges()
		{
			RegisterBridge(typeof(LoadingHintsBridge));
			RegisterBridge(typeof(SoundBridge));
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
		}

		/// <summary>
		/// Initiates the flow.
		/// </summary>
		protected override void InitiateFlow()
		{
			// Splash music starts only when the cached flag is not already set and the world is
			// running, and setting the flag keeps later loads from restarting it.
			if (!GetCachedData<bool>("UI_IsSplashPlaying", false) && Stage.Component.World.IsRunning)
			{
				SetCachedData<bool>("UI_IsSplashPlaying", true);
				GetBridge<SoundBridge>().PlayLoadingMusic("m_mainmenu_splash");
			}

			// This flag defaults to true, so with no cached value the first-loading menu is shown.
			if (GetCachedData<bool>("UI_IsFirstLoading", true))
			{
				MenuStack.Push(typeof(FirstLoading));
			}
			else if (GetCachedData<bool>("UI_IsMobaActionPhase", false))
			{
				MenuStack.Push(typeof(MobaLoadingScreen));
				// The MOBA flag is released after use, so the next load falls through to the other
				// cases; the post-action flag below is read and released in one call.
				ReleaseCachedData("UI_IsMobaActionPhase");
			}
			else if (GetAndReleaseCachedData<bool>("UI_IsPostActionPhase", false))
			{
				MenuStack.Push(typeof(LoadingScreen), true);
			}
			else
			{
				// Only this default case turns root pointcuts off before pushing the plain loading
				// screen.
				EnableRootPointcuts(false);
				MenuStack.Push(typeof(LoadingScreen));
			}
		}
	}
}
