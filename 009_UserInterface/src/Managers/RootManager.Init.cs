/*
 * Gets the root ready to run. It reloads its bridge and applies any pending jump, then marks the
 * environment as rebuilding and registers itself as the root. Next it picks up its layers and
 * named children and sets up the debug and beta text fields. Finally it hooks up the HUD's pop-up
 * and throbber events, analytics, the language link and the vertical display, and ends by
 * preloading the Iris assets.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using UserInterface;
using UserInterface.Assets;
using UserInterface.Bridges;
using UserInterface.Bridges.Navigation;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.OmniTutorial;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.Tutorial;
using UserInterface.Controls.Social;
using UserInterface.Menus.HUD;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;

namespace UserInterface.Managers
{
	// The root's older start, which nothing calls: Initialize (RootManager.Initialize) is the one the root runs.
	public partial class RootManager
	{
		private async Task Init()
		{
			RootCancellationTokenSource = new CancellationTokenSource();
			Random = new Random();
			// Both awaits finish before the environment is changed or anything else is set up, so
			// all later steps see the reloaded bridge and any applied jump.
			await this.ReloadBridge();
			await ApplicationBridge.ApplyJumpIfAny();
			Environment = EnvironmentTypes.Rebuilding;
			ControlBase.RegisterRoot(this);
			GlobalEventDispatcher = new GlobalEventDispatcher();
			// Each field is looked up by its child's name under the root, so these names must
			// match the children the root actually holds.
			layer_system = _GetChild<Sprite>("mc_layerSystem");
			layer_throbber = _GetChild<Sprite>("mc_layerThrobber");
			layer_debug = _GetChild<Sprite>("mc_layerDebug");
			layer_filler = _GetChild<Sprite>("mc_layerFiller");
			layer_tutorial = _GetChild<Sprite>("mc_layerTutorial");
			layer_popUps = _GetChild<Sprite>("mc_layerPopUps");
			layer_navigation = _GetChild<Sprite>("mc_layerNavigation");
			layer_menus = _GetChild<Sprite>("mc_layerMenus");
			layer_background = _GetChild<Sprite>("mc_layerBackground");
			MasterBounds = _GetChild<Sprite>("mc_bounds");
			mc_developperStatus = _GetChild<Sprite>("mc_developperStatus");
			mc_annoyingPersonStatus = _GetChild<Sprite>("mc_annoyingPersonStatus");
			mc_qaInfos = _GetChild<ControlBase>("mc_qaInfos");
			mc_topFiller = _GetChild<Sprite>("mc_topFiller");
			mc_bottomFiller = _GetChild<Sprite>("mc_bottomFiller");
			mc_leftFiller = _GetChild<Sprite>("mc_leftFiller");
			mc_rightFiller = _GetChild<Sprite>("mc_rightFiller");
			mc_iphonexDisplay = _GetChild<BitmapBase>("mc_iphoneX");
			tf_debug = _GetChild<TextBase>("tf_debug");
			tf_betaTextfield = _GetChild<TextBase>("tf_betaTextfield");
			tf_debug.Version2 = true;
			tf_debug.CacheFormattedText = true;
			tf_debug.Text = "";
			tf_debug.TextReplacmeant = DebugNumberFormatted;
			tf_betaTextfield.Version2 = true;
			tf_betaTextfield.Text = "";
			GlobalEventDispatcher = new GlobalEventDispatcher();
			GlobalEventDispatcher.DebugChanged += DebugChangedHandler;
			var loadingBridge = new LoadingBridge();
			// Stored under its own runtime type, so a later lookup by that type gets this
			// instance; an earlier entry of the same type is replaced.
			BridgesByType[loadingBridge.GetType()] = loadingBridge;
			// The stage's touch-end capture is only handled when the debug tweak is on.
			if (DebugTweakers.ShowTouchEventTarget)
			{
				base.Stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
			}
			// The Iris preload set is registered with the downloader by ID and name here, ahead of
			// the preload call at the end of this method.
			foreach (GenericAssetData item in ChampionSet.PRELOAD_ASSET_SET_IRIS)
			{
				ConnectivityPackDownloaderBridge.NewReference(item.AssetID, item.AssetName);
			}
			// The HUD's error, scrollable error and throbber requests are handed to the root's own
			// handlers.
			base.Stage.World.GetGlobalComponent<HudComponent>().OnShowErrorPopup += _ShowErrorPopup;
			base.Stage.World.GetGlobalComponent<HudComponent>().OnShowErrorScrollablePopup += ShowApplicationIssuePopUp;
			base.Stage.World.GetGlobalComponent<HudComponent>().OnShowThrobber += _ShowThrobber;
			ButtonBase.CreatePressingTimer(base.Stage.World);
			// If the session is not ready yet, the app start is reported once the session starts
			// instead of being dropped.
			if (DeltaDNAComponent.IsReady())
			{
				DeltaDNAComponent.NotifyAppStart();
			}
			else
			{
				DeltaDNAComponent.SessionStarted += delegate
				{
					DeltaDNAComponent.NotifyAppStart();
				};
			}
			AddSupportKeys();
			Localization localizationManager = UserInterface.Utilities.TextUtilities.LocalizationManager;
			// The system language starts as the localization manager's current language; after
			// that, any change to the system language is passed back to the manager.
			sys_langs.CurrentSystemLanguage = localizationManager.GetLanguage();
			sys_langs.LanguageChanged += delegate
			{
				localizationManager.SetLanguage(sys_langs.CurrentSystemLanguage);
			};
			VerticalDisplayHelper.GetStageSize();
			VerticalDisplayHelper.ScrollYPosition();
			PreloadIrisAssets();
		}
	}
}
