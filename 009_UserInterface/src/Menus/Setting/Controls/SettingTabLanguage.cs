/*
 * Builds a settings tab that shows one large button per supported language in a scrollable list
 * and lets the player switch the game language. Init must run after construction: it builds the
 * supported list, sets the item count and picks the selected language from local storage or the
 * current localization. The list then calls LanguageItemCreateHandler and, once
 * RegisterFocusedListeners has subscribed them, the data, select and deselect handlers. Picking a
 * different language, unless a multiplayer queue has started, raises a confirmation popup whose
 * handler calls ChangeLanguage. ChangeLanguage clears the menus, sets the language on client and
 * server, then reloads menus and the hub on timed delays. SelectedLanguage is the shared state
 * that decides which button is highlighted and disabled.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using RectangleEngine = Ixtarex.Engine.UI.Flash.Geom.Rectangle;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Assets;
using UserInterface.Bridges;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Setting.Controls
{
	class SettingTabLanguage : Sprite, IFastAccess
	{
		private ScrollableListBase list_langages;
		/// <summary>
		/// Built by Init; its order defines the item index used by every list handler, so list item
		/// i always maps to element i here.
		/// </summary>
		private List<LanguageInfo> _supportedLanguages;
		private LanguageInfo[] _exoticLanguages;
		private TextBase tf_languages;

		public LanguageInfo SelectedLanguage { get; set; }
		
		public SettingTabLanguage()
		{
			this.tf_languages = new TextBase();
			this.tf_languages.Name = "tf_languages";
			this.tf_languages.MouseEnabled = false;
			this.tf_languages.FontName = "BebasNeue";
			this.tf_languages.FontSize = 80;
			this.tf_languages.X = 875f;
			this.tf_languages.Y = 204f;
			this.tf_languages.StringID = "menu.settings_language";
			this.tf_languages.IsUpperCase = true;
			this.tf_languages.Filters = TextColors.LightBlueShadowLarge;
			base.AddChild(this.tf_languages);
			
			RectangleEngine original		 = new RectangleEngine(0f, 0f, 1678f, 800f);
			// Same width as original but 100 units shorter: 800 - 100 = 700.
			RectangleEngine scrolledArea 	 = new RectangleEngine(0,0, original.Width ,original.Height - 100);
			
			this.list_langages = new ScrollableListBase(ListStrategies.STRATEGY_SCALE, typeof(SimpleButton), original, scrolledArea, 1f,3,66, 280, false, 0.1f, 0.1f, 0.75f, 20f);
			this.list_langages.Name = "list_langugages";
			this.list_langages.X = 185f;
			this.list_langages.Y = 320f;
			this.list_langages.AddMask();
			// This only builds an unlabeled button; text and state are applied later by
			// LanguageItemDataHandler.
			this.list_langages.CreateItemFunction = LanguageItemCreateHandler;
			base.AddChild(this.list_langages);
		}

		public void Init()
		{
			this._supportedLanguages = LanguageInfo.Languages.FindAll(delegate(LanguageInfo x)
			{
				return x.Supported;
			});
			this._exoticLanguages = new LanguageInfo[]
			{
				LanguageInfo.ArabicModernStandard,
				LanguageInfo.ChineseSimplifiedMandarin,
				LanguageInfo.ChineseTraditionalCantonese,
				LanguageInfo.Japanese,
				LanguageInfo.Korean,
				LanguageInfo.Russian,
				LanguageInfo.Thai
			};
			// Only languages with Supported set get a button.
			this.list_langages.ItemCount = this._supportedLanguages.Count;
			string text = null;
			// Each link is checked because Init may run before the tab is on a stage; then text
			// stays null and the current localization language is used.
			if (base.Stage != null && base.Stage.World != null && base.Stage.World.LocalStorage != null)
			{
				text = base.Stage.World.LocalStorage.Get<string>("language", null);
			}
			if (text != null)
			{
				this.SelectedLanguage = LanguageInfo.FindLanguage(text, null);
			}
			else
			{
				this.SelectedLanguage = LocalizationManager.CurrentLanguage;
			}
			// If SelectedLanguage is not among the supported languages, IndexOf returns -1 and
			// that value is passed to SelectedIndex.
			this.list_langages.SelectedIndex = this._supportedLanguages.IndexOf(this.SelectedLanguage);
		}
		
		/// <summary>
		/// Pair each call with UnregisterFocusedListeners; subscribing twice would run every
		/// handler twice per event.
		/// </summary>
		public void RegisterFocusedListeners()
		{
			this.list_langages.ItemData += this.LanguageItemDataHandler;
			this.list_langages.ItemSelect += this.LanguageItemSelectHandler;
			this.list_langages.ItemDeselect += this.LanguageItemDeselectHandler;
		}

		public void UnregisterFocusedListeners()
		{
			this.list_langages.ItemData -= this.LanguageItemDataHandler;
			this.list_langages.ItemSelect -= this.LanguageItemSelectHandler;
			this.list_langages.ItemDeselect -= this.LanguageItemDeselectHandler;
		}

		private DisplayObject LanguageItemCreateHandler(int itemIndex, object[] args)
		{
			// The name carries the item index, so item 2 becomes btn_language2.
			SimpleButton button = new SimpleButton(commonButton.btn_large)
			{
				Name = "btn_language" + itemIndex,
				SfxTouchEnd = null
			};
			button.Textfield.Filters = TextColors.BasicShadow;
			return button;
		}

		private void LanguageItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			SimpleButton simpleButton = e.DisplayItem as SimpleButton;
			// Reset to 0 before the branches so only the ArabicModernStandard entry ends up with
			// -10.
			simpleButton.OFFSET_ARABIC = 0f;
			LanguageInfo languageInfo = this._supportedLanguages[e.ItemIndex];
			// The exonym picks the label: Indonesian uses its uppercased endonym, Arabic a fixed
			// Arabic-script label, all others their endonym. Each passes through
			// ApplyFontFromLanguage with the language and the result becomes LabelID.
			if (languageInfo.Exonym == "Indonesian")
			{
				simpleButton.LabelID = Stage.World.Localization.ApplyFontFromLanguage(languageInfo.Endonym.ToUpper(), languageInfo);
			}
			else if (languageInfo.Exonym == "ArabicModernStandard")
			{
				simpleButton.OFFSET_ARABIC = -10f;
				simpleButton.LabelID = Stage.World.Localization.ApplyFontFromLanguage("العربية", languageInfo);
			}
			else
			{
				simpleButton.LabelID = Stage.World.Localization.ApplyFontFromLanguage(languageInfo.Endonym, languageInfo);
			}
			// The current language's button gets the blue background and stops taking mouse input,
			// so it cannot be picked again. Other buttons get input back, but their background is
			// not reset here.
			if (SelectedLanguage == languageInfo)
			{
				simpleButton.AddBackground(commonButton.btn_large_blue, false, true);
				simpleButton.MouseEnabled = false;
				simpleButton.MouseChildren = false;
			}
			else
			{
				simpleButton.MouseEnabled = true;
				simpleButton.MouseChildren = true;
			}
			simpleButton.RefreshTextDisplay();
		}

		private void LanguageItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			// Without a stage there is no root to reach, so the selection is ignored.
			if (base.Stage == null) return;
			RootManager rootManager = base.Stage.GetChildByName(Global.RootName) as RootManager;
			SimpleButton simpleButton = e.DisplayItem as SimpleButton;
			// The tapped button is highlighted and disabled before any check, even when the queue
			// check then refuses the switch.
			simpleButton.AddBackground(commonButton.btn_large_blue, false, true);
			simpleButton.MouseEnabled = false;
			simpleButton.MouseChildren = false;
			// Picking the language that is already selected does nothing beyond the highlight.
			if (SelectedLanguage != this._supportedLanguages[e.ItemIndex])
			{
				// At or past QueueStart the switch is blocked: an alert with no answer handler is
				// shown and the method returns.
				if (rootManager.GetBridge<MultiplayerBridge>().CurrentMobaState >= MobaStates.QueueStart)
				{
					rootManager.GetControl<GenericAlert>().Alert(
						"coop.error_not_while_queued_body",
						"coop.error_not_while_queued_title",
						"menu.common_btn_ok",
						"menu.common_btn_cancel",
						null, false, false, null, null, true, true, false, false);
					return;
				}
				// The chosen LanguageInfo is passed into the alert, and ChangeLanguageConfirm
				// reads it back from args.Params.
				rootManager.GetControl<GenericAlert>().Alert("settings.popup_change_language_body", "settings.popup_change_language_title", "menu.common_btn_ok", "menu.common_btn_cancel", new PopUpAnswerHandler(this.ChangeLanguageConfirm), false, false, null, this._supportedLanguages[e.ItemIndex], true, true, false, false);
			}
		}

		private void ChangeLanguageConfirm(object sender, PopUpAnswer args)
		{
			// If Params is not a LanguageInfo, as yields null and ChangeLanguage stores null as
			// SelectedLanguage.
			this.ChangeLanguage(args.Params as LanguageInfo);
		}

		/// <summary>
		/// Flags the language change before any await, so code that runs while the switch is in
		/// progress can check IsChangingLanguage. The flag is cleared only inside reloadMenus, one
		/// second after the server call returns, fails or is cancelled.
		/// </summary>
		private async void ChangeLanguage(LanguageInfo language)
		{
			// Set before the stage check, so it changes even when the tab is off stage and nothing
			// else runs.
			SelectedLanguage = language;

			if (Stage == null)
				return;

			// If we've already given server the option we always want to
			// force restart app or risk getting NPE
			LocalizationManager.IsChangingLanguage = true;

			// Cache our root
			RootManager root = Stage.GetChildByName(Global.RootName) as RootManager;

			// Play sound
			root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");

			// Cache stage/component
			Stage stage = Stage;
			SWFComponent component = stage.Component;

			// Hide notifications so they don't overlap with language change throbber
			FreemiumBar bar = root.GetControl<FreemiumBar>();
			Throbber throbber = root.GetControl<Throbber>();
			// The name LanguageSetting must match the TransactionEnd call in loadHub, or the
			// throbber transaction stays open.
			throbber.TransactionBegin("LanguageSetting", null, true);

			// Restart hub after languages are set
			Tween.DelayedDelegate loadHub = delegate (object param)
			{
				// Ends the throbber transaction that began before the await.
				root.GetControl<Throbber>().TransactionEnd("LanguageSetting");
				//Restore sound snapshot so it doesn't stay MUTED
				SoundBridge sound = root.GetBridge<SoundBridge>();
				sound.PushSnapshot("SOCIALHUB_NAVIGATION");
				//Load HUB
				GameplayBridge gamePlay = root.GetBridge<GameplayBridge>();
				gamePlay.LoadHUB();
			};

			// Give other cached objects time to refresh before refreshing UI
			Tween.DelayedDelegate reloadMenus = delegate (object param)
			{
				// reloadMenus runs 1 second after the server call and schedules loadHub another
				// second later. The hub therefore loads about 2 seconds after the await, with
				// IsChangingLanguage cleared in between.
				Tween.DelayedCall(1f, loadHub, null, null);
				LocalizationManager.IsChangingLanguage = false;
			};

			// Wipe out menu stack 
			root.MenuStack.PopAllAbove(root.RootClass);
			root.MenuStack.Pop();

			// Hide everything 
			root.LayerNavigation.Visible = false;
			// Nothing in this method makes these layers visible again.
			root.LayerMenus.Visible = false;

			// A cancelled level token or a failed server call is swallowed so the menus and hub
			// still reload after a cancelled or failed switch.
			try
			{
				await LocalizationManager.LocalizationComponent.SetClientAndServerLanguageAsync
					  (language, stage.Component.World.LevelCancellationToken);
			}
			catch (Exception)
			{
			}

			// Runs whether the await completed, threw or was cancelled, because the catch above
			// swallows every exception.
			Tween.DelayedCall(1f, reloadMenus, null, null);

			// Do final refresh
			root.GetBridge<PlayerProfileBridge>().NeedsChatRefresh(true);
		}

		/// <summary>
		/// Only restores the plain large background; mouse input is re-enabled by
		/// LanguageItemDataHandler, not here. A DisplayItem that is null or not a SimpleButton is
		/// skipped.
		/// </summary>
		private void LanguageItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			SimpleButton simpleButton = e.DisplayItem as SimpleButton;
			bool flag = simpleButton != null;
			if (flag)
			{
				simpleButton.AddBackground(commonButton.btn_large, false, true);
			}
		}
	}
}
