/*
 * Shows a pop-up in which the player picks champion portraits that match a puzzle question sent by
 * the server, then submits the picks for validation. On push it keeps the CaptchaPopUpParam. On
 * first focus it asks CaptchaComponent for a captcha, and the response decides whether the pop-up
 * shows the puzzle, shows a ban alert, or runs Callback and closes. The horizontal list draws one
 * portrait per puzzle entry and tracks picks in SelectedIndexes; Submit maps those indexes back to
 * puzzle entries. Both requests run fire-and-forget on taskTokenSource's token, each wrapped in a
 * Throbber transaction.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonMisc
{
	using GenericAlert = UserInterface.Controls.GenericAlert.GenericAlert;
	using Throbber = UserInterface.Controls.Throbber.Throbber;
	public class CaptchaPopUp : PopUpMenu
	{
		/// <summary>
		/// Set in OnPush and read by GetCaptcha for SkipTimeInterval with no null check, so the
		/// pop-up must be pushed with a CaptchaPopUpParam before it gains focus; ValidateAnswer
		/// sets Validated on it after a correct answer.
		/// </summary>
		private CaptchaPopUpParam _param;

		/// <summary>
		/// Latest captcha, replaced on every GetCaptcha; its Puzzle list is indexed by list item
		/// index both when filling portraits and when building the answer, so item i always shows
		/// and answers Puzzle[i].
		/// </summary>
		private CaptchaResponse _captchaResponse;

		private CaptchaValidationResponse _validationResponse;

		/// <summary>
		/// Runs when the server reports no captcha is needed or when an answer is accepted; in both
		/// cases the pop-up then pops itself.
		/// </summary>
		public Action Callback
		{
			get;
			set;
		}

		private NineSliceBase mc_background;

		private NineSliceBase mc_listBg;

		private TextBase tf_title;

		private TextBase tf_question;

		private SimpleButton btn_submit;

		private CloseButton btn_close;

		private ScrollableListBase list_champions;

		public CaptchaPopUp()
		{
			base.Name = "menu_captcha";
		}

		/// <summary>
		/// Positions are fixed pixels inside the 1466 by 935 background; everything is added to
		/// mc_content, which is centred on screen and kept hidden until a puzzle arrives.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			mc_background = new NineSliceBase(menuPopup.popup_strechable, 1466f, 935f);
			mc_background.Name = "mc_background";
			mc_background.MouseChildren = false;
			mc_background.MouseEnabled = false;
			mc_content.AddChild(mc_background);

			mc_listBg = new NineSliceBase(menuPlayerProfile.playerProfile_frame_arena, 1000f, 400f);
			mc_listBg.Name = "mc_listBg";
			mc_listBg.X = 233f;
			mc_listBg.Y = 325f;
			mc_listBg.MouseChildren = false;
			mc_listBg.MouseEnabled = false;
			mc_content.AddChild(mc_listBg);

			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 80;
			tf_title.TextColor = 13686517u;
			tf_title.Filters = new Filter[1]
			{
				new GlowFilter(Color32.FromARGB(2856795591u), 28f, 24f)
			};
			tf_title.MouseEnabled = false;
			tf_title.Y = 80f;
			tf_title.Width = mc_background.Width;
			tf_title.StringID = "events.captcha_title";
			mc_content.AddChild(tf_title);

			tf_question = new TextBase();
			tf_question.Name = "tf_quiz";
			tf_question.FontName = "Roboto";
			tf_question.FontSize = 35;
			tf_question.TextColor = 9869556u;
			tf_question.MouseEnabled = false;
			tf_question.X = mc_listBg.X - 10f;
			tf_question.Y = 180f;
			tf_question.Width = mc_listBg.Width + 20f;
			tf_question.Height = 100f;
			tf_question.Align = TextFormatAlign.Center;
			tf_question.AntiSpillType = AntiSpillType.Positive;
			mc_content.AddChild(tf_question);

			Rectangle rectangle = new Rectangle(-50f, -28f, 1270f, 550f);
			list_champions = new ScrollableListBase(ListStrategies.Horizontal, typeof(ChampionCaptchaPortraitView), rectangle, rectangle, 0.625f, 5, 26f, 36f);
			list_champions.Name = "list_champions";
			list_champions.X = 336f;
			list_champions.Y = 380f;
			list_champions.SfxItemSelect = "sfx_ui_item_select";
			list_champions.SfxItemDeselect = "sfx_ui_item_deselect";
			list_champions.SfxItemTap = null;
			list_champions.AddMask(new Rectangle(-75f, -58f, 1242f, 515f));
			list_champions.DeselectWhenSelected = true;
			mc_content.AddChild(list_champions);

			btn_close = new CloseButton();
			btn_close.Name = "btn_close";
			btn_close.ScaleX = 1.2f;
			btn_close.ScaleY = 1.2f;
			btn_close.X = 1382f;
			btn_close.Y = 83f;
			mc_content.AddChild(btn_close);

			btn_submit = new SimpleButton(commonButton.btn_large, true);
			btn_submit.Name = "btn_submit";
			btn_submit.Textfield.Filters = Config.TextColors.BasicShadow;
			btn_submit.LabelID = "events.captcha_btn_submit";
			// Half the background width, so 1466 * 0.5 puts the button at x = 733.
			btn_submit.X = mc_background.Width * 0.5f;
			btn_submit.Y = 820f;
			mc_content.AddChild(btn_submit);

			// With a ResizedWidth of 1466 the content starts at Center.X - 733, which centres the
			// background on screen; the same is done vertically with ResizedHeight.
			mc_content.X = Master.Center.X - mc_background.ResizedWidth * 0.5f;
			mc_content.Y = Master.Center.Y - mc_background.ResizedHeight * 0.5f;

			// Stays hidden so that responses which only pop the menu (no captcha needed, ban,
			// timeout, error) never show an empty puzzle.
			mc_content.Visible = false;
		}

		protected override void Destroy()
		{
			base.Destroy();
		}

		/// <summary>
		/// List and button handlers live only while the pop-up has focus; every += here needs the
		/// matching -= in UnregisterFocusedListeners, or a handler would run twice after focus
		/// returns.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_champions.ItemData += ChampionsItemDataHandler;
			list_champions.ItemSelect += ChampionsItemSelectionHandler;
			list_champions.ItemDeselect += ChampionsItemDeselectionHandler;

			btn_close.TouchEnd += CloseBtnTouchEndHandler;
			btn_submit.TouchEnd += SubmitBtnTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_champions.ItemData -= ChampionsItemDataHandler;
			list_champions.ItemSelect -= ChampionsItemSelectionHandler;
			list_champions.ItemDeselect -= ChampionsItemDeselectionHandler;

			btn_close.TouchEnd -= CloseBtnTouchEndHandler;
			btn_submit.TouchEnd -= SubmitBtnTouchEndHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			// The as cast yields null for a param of another type, which leaves _param null.
			if (e.Param != null)
			{
				_param = (e.Param as CaptchaPopUpParam);
			}
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// The flag is set as soon as the request starts, not when it finishes, so regaining
			// focus while the request is running does not start a second one.
			if (!IsDataUpToDate)
			{
				GetCaptcha(taskTokenSource.Token).FireAndForgetTask();
				IsDataUpToDate = true;
			}
		}

		private void SubmitBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// With nothing selected, an empty answer list is still sent.
			ValidateAnswer(taskTokenSource.Token).FireAndForgetTask();
		}

		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Pops only when this pop-up is topmost, so a tap while an alert sits above it does
			// not pop that alert instead.
			if (base.MenuStack.Top == this)
			{
				base.MenuStack.Pop();
			}
		}

		/// <summary>
		/// Fills the portrait for one list index from Puzzle[index]: Key is looked up as a hero ID,
		/// and Value goes to MakeHeroDef less one, so a value of 3 is passed as 2.
		/// </summary>
		private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionCaptchaPortraitView championCaptchaPortraitView = (ChampionCaptchaPortraitView)e.DisplayItem;
			KeyValuePair<string, int> keyValuePair = _captchaResponse.Captcha.Puzzle[e.ItemIndex];
			HeroData heroData = base.Root.Stage.World.GetGameDatabase().GetHeroData(keyValuePair.Key);
			HeroDef heroDef = base.Root.Stage.World.GetGameDatabase().MakeHeroDef(heroData.HeroID, heroData.ZeroBasedMinStar, keyValuePair.Value - 1);
			championCaptchaPortraitView.ChampionVO = base.Root.GetBridge<InventoryBridge>().CreateChampionVO(heroData, heroDef, true);
			// Each fill starts unselected; only the select and deselect handlers set the mark
			// afterwards.
			championCaptchaPortraitView.IsSelected = false;
		}

		private void ChampionsItemSelectionHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionCaptchaPortraitView championCaptchaPortraitView = (ChampionCaptchaPortraitView)e.DisplayItem;
			// A null display item is skipped, so only the list's own selection state changes.
			if (championCaptchaPortraitView == null)
			{
				return;
			}
			championCaptchaPortraitView.IsSelected = true;
		}

		private void ChampionsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionCaptchaPortraitView championCaptchaPortraitView = (ChampionCaptchaPortraitView)e.DisplayItem;
			if (championCaptchaPortraitView == null)
			{
				return;
			}
			championCaptchaPortraitView.IsSelected = false;
		}

		/// <summary>
		/// Maps SelectedIndexes to their puzzle entries in the order the list holds them, sends
		/// them with the captcha Id, and then acts on the response status.
		/// </summary>
		private async Task ValidateAnswer(CancellationToken ct)
		{
			CaptchaComponent captchaComponent = base.Root.Stage.World.GetGlobalComponent<CaptchaComponent>();
			Root.GetControl<Throbber>().TransactionBegin("CaptchaValidationRequest");
			List<KeyValuePair<string, int>> answer = new List<KeyValuePair<string, int>>();
			list_champions.SelectedIndexes.ForEach(delegate (int x)
			{
				answer.Add(_captchaResponse.Captcha.Puzzle[x]);
			});
			_validationResponse = await captchaComponent.ValidateAnswerTask(ct, base.Root.Profile, _captchaResponse.Captcha.Id, answer);
			// If the token was cancelled during the await, the method stops here, before any UI
			// update.
			ct.ThrowIfCancellationRequested();
			// The validation transaction is ended before the response is checked, so it closes
			// even for a null response, which leaves the pop-up on the stack.
			Root.GetControl<Throbber>().TransactionEnd("CaptchaValidationRequest");
			if (_validationResponse != null)
			{
				switch (_validationResponse.Status)
				{
					case UserInterfaceRequestResponse.RequestStatus.SUCCESS:
						if (_validationResponse.isValidAnswer)
						{
							// A correct answer marks the caller's param validated, runs Callback
							// and then falls through to the Pop below.
							if (_param != null)
								_param.Validated = true;
							Callback?.Invoke();
						}
						else
						{
							// A wrong answer keeps the pop-up open, returning before the Pop; the
							// alert's callback fetches a new captcha unless the token has been
							// cancelled.
							Root.GetControl<GenericAlert>().Alert("events.captcha_invalid_body", "events.captcha_invalid_title", "menu.common_btn_ok", "menu.common_btn_cancel", delegate
							{
								if (!ct.IsCancellationRequested)
								{
									GetCaptcha(ct).FireAndForgetTask();
								}
							});
							return;
						}
						break;
					case UserInterfaceRequestResponse.RequestStatus.TIMEOUT:
						Root.GetControl<Throbber>().TransactionEnd("TeamSelectionStartBattle");
						Root.TimeoutAlert(false, null, null, _validationResponse.TimeoutHandled);
						break;
					default:
						{
							Root.GetControl<Throbber>().TransactionEnd("TeamSelectionStartBattle");
							Root.GetControl<GenericAlert>().Alert("menu.error_transaction_canceled_body", "menu.error_shop_title_generic", "menu.common_btn_ok", "menu.common_btn_cancel");
							break;
						}
				}
				// Reached for accepted answers, timeouts and other statuses, but not for a wrong
				// answer (which returns early) or a null response.
				base.MenuStack.Pop();
			}
		}

		/// <summary>
		/// Requests a captcha, passing SkipTimeInterval from the param, and either shows the puzzle
		/// or closes the pop-up depending on the session status.
		/// </summary>
		private async Task GetCaptcha(CancellationToken ct)
		{
			CaptchaComponent captchaComponent = base.Root.Stage.World.GetGlobalComponent<CaptchaComponent>();
			Root.GetControl<Throbber>().TransactionBegin("CaptchaRequest");
			_captchaResponse = await captchaComponent.GetCaptchaTask(ct, base.Root.Profile, _param.SkipTimeInterval);
			ct.ThrowIfCancellationRequested();
			Root.GetControl<Throbber>().TransactionEnd("CaptchaRequest");
			if (_captchaResponse != null)
			{
				switch (_captchaResponse.Status)
				{
					case UserInterfaceRequestResponse.RequestStatus.SUCCESS:
						// Only a Valid session with a puzzle shows it (a Valid one without is a player
						// who needs none); mc_content stays hidden from
						// Init until this point.
						if (_captchaResponse.SessionStatus == CaptchaComponent.CaptchaSessionStatus.Valid && _captchaResponse.Captcha != null)
						{
							Root.GetControl<Throbber>().TransactionEnd("TeamSelectionStartBattle");
							mc_content.Visible = true;
							// The question text is built by ParseStringID from the captcha's
							// Element and Parity values.
							tf_question.StringID = LocalizationManager.ParseStringID("events.captcha_body", _captchaResponse.Captcha.Question.Element, _captchaResponse.Captcha.Question.Parity);
							// Any number of portraits, from none to all, may be picked; clearing
							// SelectedIndexes keeps picks from a previous puzzle, fetched again
							// after a wrong answer, out of the new answer.
							list_champions.MaxSelectableItems = _captchaResponse.Captcha.Puzzle.Count;
							list_champions.ItemCount = _captchaResponse.Captcha.Puzzle.Count;
							list_champions.SelectedIndexes.Clear();
							break;
						}
						if (_captchaResponse.SessionStatus == CaptchaComponent.CaptchaSessionStatus.Banned)
						{
							Root.GetControl<Throbber>().TransactionEnd("TeamSelectionStartBattle");
							// Time left on the ban is BannedPeriod minus the time since
							// BannedTime; for a 3600 s period that started 600 s ago the result is
							// 3000 s, formatted from 3,000,000 ms.
							TimeSpan timeSpan = Root.Profile.GetServerTime() - Root.Profile.CaptchaData.BannedTime;
							timeSpan = timeSpan.Subtract(TimeSpan.FromSeconds(Root.Profile.CaptchaData.BannedPeriod)).Negate();
							string message = LocalizationManager.ParseStringID("events.captcha_banned_body", TextUtilities.FormatTime(timeSpan.TotalMilliseconds));
							// The confirm button is labelled as customer care and is handled by
							// OnBanPopUpCallback; the pop-up pops right away while the alert stays
							// up.
							Root.GetControl<GenericAlert>().Alert(message, "events.captcha_title", "menu.settings_customer_care", "menu.common_btn_cancel", OnBanPopUpCallback, true);
							MenuStack.Pop();
							break;
						}
						// A status other than Valid or Banned is taken as no captcha needed: Callback
						// runs and the pop-up closes.
						Callback?.Invoke();
						MenuStack.Pop();
						break;
					case UserInterfaceRequestResponse.RequestStatus.TIMEOUT:
						Root.GetControl<Throbber>().TransactionEnd("TeamSelectionStartBattle");
						Root.TimeoutAlert(false, null, null, _captchaResponse.TimeoutHandled);
						MenuStack.Pop();
						break;
					default:
						Root.GetControl<Throbber>().TransactionEnd("TeamSelectionStartBattle");
						Root.GetControl<GenericAlert>().Alert("menu.error_transaction_canceled_body", "menu.error_shop_title_generic", "menu.common_btn_ok", "menu.common_btn_cancel");
						MenuStack.Pop();
						break;
				}
			}
		}

		/// <summary>
		/// Only Confirm redirects to customer care; any other answer just closes the alert.
		/// </summary>
		private void OnBanPopUpCallback(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				RedirectionManager.Redirect(RootManager.RootInstance, RedirectionType.CustomerCare);
			}
		}
	}
}
