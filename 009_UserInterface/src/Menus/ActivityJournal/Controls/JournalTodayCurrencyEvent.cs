/*
 * Builds and runs the activity-journal panel for one spending event. The panel shows the amount
 * spent, the next reward threshold, a countdown, a progress bar with milestone markers, a
 * scrollable reward strip, and help, leaderboard and claim buttons. The constructor lays out every
 * child and adjusts the layout from the event data it receives. Show copies that data into the
 * properties once, and the lists then pull per-item data from Milestones, CurrencySpent and
 * NextRewardAmount through their ItemData callbacks. A claim goes through the player profile, and
 * its reply updates the claim button and reward items, then presents the rewards.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using static Game.PlayerProfileComponent;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Filters;
using UserInterface.Menus.Inbox;
using UserInterface.Config;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.GenericAlert;
using Ixtarex.Engine;

namespace UserInterface.Menus.ActivityJournal.Controls
{
	[HasFastAccess]
	public class JournalTodayCurrencyEvent : ContainerBase
	{
		#region FastAccess
		
		[HasFastAccess]
		private float MilestoneOffset;
		[HasFastAccess]
		private List<int> ClaimedIndexes = new List<int>();
		[HasFastAccess]
		private string _currency;
		[HasFastAccess]
		private DateTime _endTime;
		[HasFastAccess]
		private int _currencySpent;
		[HasFastAccess]
		private int _nextRewardAmount;
		[HasFastAccess]
		private ImageLoaderBase mc_currency;
		[HasFastAccess]
		private TextBase tf_description;
		[HasFastAccess]
		private TimerText mc_timer;
		[HasFastAccess]
		private SimpleButton btn_leaderboard;
		[HasFastAccess]
		private Sprite mc_amountHolder;
		[HasFastAccess]
		private TextBase tf_currentLabel;
		[HasFastAccess]
		private TextBase tf_currentAmount;
		[HasFastAccess]
		private TextBase tf_nextRewardAmount;
		[HasFastAccess]
		private SimpleButton btn_help;
		[HasFastAccess]
		private ListBase list_milestones;
		[HasFastAccess]
		private ProgressBar mc_progression;
		[HasFastAccess]
		private ScrollableListBase list_rewards;
		[HasFastAccess]
		private VFXButton btn_claim;

		#endregion
	
		#region Property

		/// <summary>
		/// Used as the claim request id in ClaimTouchEndHandler and to find this event among the
		/// leaderboard events; nothing in this class assigns it.
		/// </summary>
		public string EventId { get; set; }
		public bool IsDataInitialized { get; set; }
		public SpendingEventInfo EventInfos { get; set; }
		public bool IsPointEvent { get; set; }
		public string Currency { get; set; }
		/// <summary>
		/// Stores the end date and restarts the countdown from the server clock. If the value is
		/// unchanged, nothing happens. If Root or the server time is unavailable, the date is
		/// stored but the timer is left as it was.
		/// </summary>
		public DateTime EndTime
		{
			get => _endTime;
			set
			{
				if (_endTime == value)
				{
					return;
				}
				
				_endTime = value;

				var serverTime = Root?.Profile.GetServerTime();

				if (!serverTime.HasValue)
				{
					return;
				}
                
				// Remaining time is end minus server time, so a date already past yields a
				// negative duration.
				mc_timer.Timer = Time.FromMilliseconds((float)(_endTime - serverTime.Value).TotalMilliseconds);
				mc_timer.ResumeTimer();
			}
		}
		/// <summary>
		/// Writes the label on every assignment, even when the value is unchanged.
		/// </summary>
		public int CurrencySpent
		{
			get => _currencySpent;
			set
			{
				_currencySpent = value;
				tf_currentAmount.Text = _currencySpent.FormatNumber(4, 2, 2);
			}
		}
		/// <summary>
		/// The early return needs both an unchanged value and non-empty text. Because of that, the
		/// first assignment of 0 (the field's default) still writes the "maxed" text.
		/// </summary>
		public int NextRewardAmount
		{
			get => _nextRewardAmount;
			set
			{
				if (_nextRewardAmount == value && !string.IsNullOrEmpty(tf_nextRewardAmount.Text))
				{
					return;
				}
				
				_nextRewardAmount = value;

				// A value of zero or below means no milestone lies above the spent amount, so the
				// "maxed" string is shown instead of a number.
				if (_nextRewardAmount > 0)
				{
					tf_nextRewardAmount.Text = LocalizationManager.ParseStringID("menu.currency_event_next_reward",
						TextUtilities.FormatNumber(_nextRewardAmount, 4, 2, 1));
				}
				else
				{
					tf_nextRewardAmount.Text = LocalizationManager.FromStringID("menu.currency_event_reward_maxed");
				}
			}
		}

		public List<SpendingEventInfo.Milestone> Milestones { get; set; }

		public bool IsDownloading { get; private set; }

		#endregion
		
		#region Constructor
		
		public JournalTodayCurrencyEvent(SpendingEventInfo eventInfos)
		{
			BitmapBase mc_asset = new BitmapBase(menuEvent.event_currency_bg)
			{
				Name = "mc_topBg",
				X = 0,
				Y = 163
			};
			AddChild(mc_asset);

			Rectangle bounds = new Rectangle(0, 0, 1932, 450);
			// The mask starts 16 units above and left of the list's own bounds, so item content
			// overhanging its slot is not clipped at those edges.
			Rectangle mask_boundaries = new Rectangle(-16, -16, 1918, 476);
			list_rewards = new ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.HorizontalStrategy,
				typeof(CurrencyEventRewardItem), bounds, itemScale: 1, topPadding: 17)
			{
				Name = "list_rewards",
				X = 55,
				Y = 514
			};
			list_rewards.AddMask(mask_boundaries);
			AddChild(list_rewards);
			
			mc_progression = new ProgressBar(menuEvent.event_currency_progressBar_empty, menuEvent.event_currency_progressBar_full)
			{
				Name = "mc_progression",
				X = 298,
				Y = 328
			};
			AddChild(mc_progression);

			// Markers are positioned by MilestoneItemCreationHandler using MilestoneOffset, which
			// only has a value once Show has run.
			list_milestones = new ListBase()
			{
				Name = "list_milestones",
				X = 302,
				Y = 332,
				CreateItemFunction = MilestoneItemCreationHandler
			};
			AddChild(list_milestones);
			
			btn_help = new SimpleButton(commonButton.button_help, true)
			{
				Name = "btn_help",
				X = 1890,
				Y = 236
			};
			AddChild(btn_help);
			
			mc_amountHolder = new Sprite
			{
				Name = "mc_amountHolder",
				X = 1417,
				Y = 157
			};
			AddChild(mc_amountHolder);

			NineSliceBase mc_countBg = new NineSliceBase(menuEvent.event_currency_frame_goldCount, 505, 159, 2) {Name = "mc_countBg"};
			mc_amountHolder.AddChild(mc_countBg);
			
			tf_nextRewardAmount = new TextBase()
			{
				Name = "tf_nextRewardAmount",
				X = 18,
				Y = 112,
				Width = 475,
				FontName = "Roboto",
				FontSize = 30,
				TextColor = 0x9698F4,
			};
			mc_amountHolder.AddChild(tf_nextRewardAmount);
			
			// In Arabic the amount and its label swap sides and alignment, mirroring the layout.
			tf_currentAmount = new TextBase()
			{
				Name = "tf_currentAmount",
				X = LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode ? 18 : 285,
				Y = 54,
				Width = 205,
				FontName = "BebasNeue",
				FontSize = 80,
				TextColor = 0xEAECF6,
				Align = LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left,
				Filters = TextColors.GetShadowByColor(0x1175A3, 3)
			};
			mc_amountHolder.AddChild(tf_currentAmount);
			
			tf_currentLabel = new TextBase()
			{
				Name = "tf_currentLabel",
				X = LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode ? 235 : 18,
				Y = 60,
				Width = 260,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 0xFFCB18,
				Align = TextFormatAlign.Right,
			};
			mc_amountHolder.AddChild(tf_currentLabel);
			
			btn_leaderboard = new SimpleButton(commonButton.btn_large)
			{
				Name = "btn_leaderboard",
				X = 955,
				Y = 235,
			};
			btn_leaderboard.AssetBackground.ScaleX = btn_leaderboard.AssetBackground.ScaleY = 0.8f;
			btn_leaderboard.RefreshTextDisplay();
			btn_leaderboard.LabelID = "menu.main_btn_rankings";
			AddChild(btn_leaderboard);
			
			mc_timer = new TimerText()
			{
				Name = "mc_timer",
				X = 860,
				Y = 225
			};
			mc_timer.Textfield.Width = 450;
			mc_timer.Textfield.FontName = "BebasNeue";
			mc_timer.Textfield.FontSize = 50;
			mc_timer.Textfield.TextColor = 0xFF731F;
			mc_timer.Textfield.AntiSpillType = AntiSpillType.AdvancedAutoSharpness;
			mc_timer.Textfield.Align = LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Left : TextFormatAlign.Right;
			mc_timer.Prefix = $"<font color='#ffffff' size='40' face='Roboto'>{LocalizationManager.FromStringID("menu.common_ends_in")} </font>";
			// Counts down toward zero from the duration set in EndTime.
			mc_timer.IsRewinding = true;
			AddChild(mc_timer);
			
			tf_description = new TextBase()
			{
				Name = "tf_description",
				X = 294,
				Y = 178,
				Width = 677,
				Height = 130,
				FontName = "Roboto",
				FontSize = 35,
				TextColor = 0x9698F4,
				Align = TextFormatAlign.Left,
				AntiSpillType = AntiSpillType.None,
			};
			AddChild(tf_description);
			
			mc_currency = new ImageLoaderBase(208, 212)
			{
				Name = "mc_currency",
				X = 52,
				Y = 182
			};
			AddChild(mc_currency);

			NineSliceBase mc_currencyBg = new NineSliceBase(commonMisc.frame_reward, 264, 276, 2) {Name = "mc_currencyBg", X = 24, Y = 150};
			AddChild(mc_currencyBg);
			
			btn_claim = new VFXButton(commonButton.btn_large_orange, true, 0.74f)
			{
				Name = "btn_claim",
				X = 155,
				Y = 450
			};
			
			btn_claim.AssetBackground.ScaleX = 0.47f;
			btn_claim.AssetBackground.ScaleY = 0.47f;
			btn_claim.HeightBoundRatio = 0.74f;
			btn_claim.Center();
	
			btn_claim.LabelID = "menu.common_btn_claim";
			btn_claim.Textfield.Filters = TextColors.BasicShadow;
			btn_claim.Textfield.Width = 230;
			btn_claim.Textfield.X = -113;
			btn_claim.Textfield.Y = -13;
			btn_claim.Textfield.FontSize = 40;
			btn_claim.SfxTouchEnd = "sfx_ui_button_claim_reward";
			

			AddChild(btn_claim);
			// MouseEnabled doubles as the "claimable" flag: Show reads it to start or release the
			// button VFX, and a successful claim clears it.
			btn_claim.MouseEnabled = eventInfos.CanClaim;
			
			EventInfos = eventInfos;
			
			// The null-conditional makes a missing PointActionData count as a plain currency
			// event. Point events show the help button and shift the description, timer and amount
			// box 100 units left.
			if (EventInfos.PointActionData?.Count > 0)
			{
				IsPointEvent = true;
				btn_help.Visible = true;
				{
					tf_description.Width -= 100;
					mc_timer.X -= 100;
					mc_amountHolder.X -= 100;
				}
			}
			else
			{
				IsPointEvent = false;
				btn_help.Visible = false;
			}

			// With the leaderboard button shown, the timer moves up to 175 to sit above it;
			// otherwise it stays at 225.
			if (eventInfos.HasLeaderboardRewards)
			{
				btn_leaderboard.Visible = true;
				mc_timer.Y = 175;
			}
			else
			{
				btn_leaderboard.Visible = false;
				mc_timer.Y = 225;
			}
		}
		
		#endregion
		
	
		#region show / hide
		
		public override void Show()
		{
			base.Show();

			// Runs the data binding only on the first Show; later calls only run base.Show.
			// Changes to EventInfos after that are not reflected.
			if (!IsDataInitialized)
			{
				IsDataInitialized = true;
				Currency = EventInfos.Currency;
				// CurrencySpent is assigned before NextRewardAmount because the lookup below
				// compares objectives against it. NextRewardAmount is the first objective in list
				// order above the spent amount, or 0 if none.
				EndTime = EventInfos.EndDate;
				CurrencySpent = EventInfos.Amount;
				NextRewardAmount = EventInfos.Milestones.FirstOrDefault(x => x.Objective > CurrencySpent)?.Objective ?? 0;
				Milestones = EventInfos.Milestones;
				// MilestoneOffset must be set before list_milestones.ItemCount, because item
				// creation reads it for each marker's X. At least one milestone is required, since
				// Last() below throws on an empty list.
				MilestoneOffset = mc_progression.Width / Milestones.Count;
				list_rewards.ItemCount = Milestones.Count;
				list_milestones.ItemCount = Milestones.Count;
				tf_description.Text = EventInfos.Text;
				
				// Progress is split into equal segments, one per milestone, and the bar is filled
				// proportionally within the current segment. Example: objectives 100, 200, 300 and
				// 150 spent give currentIndex 0 and startRange 100, so the segment fraction is
				// (150-100)/(200-100)=0.5 and Percent is 1/3*1 + 1/3*0.5 = 0.5.
				int maxCurrencySpent = Math.Min(CurrencySpent, EventInfos.Milestones.Last().Objective);
				int currentIndex = EventInfos.Milestones.FindLastIndex(x => x.Objective <= maxCurrencySpent);
				// When nothing is reached yet, currentIndex is -1, ElementAtOrDefault returns null
				// and startRange falls back to 0. For example, 50 spent gives 50/100, so Percent
				// is 1/6.
				int startRange = EventInfos.Milestones.ElementAtOrDefault(currentIndex)?.Objective ?? 0;
				
				float currentMilestoneValue = (float)(maxCurrencySpent - startRange) / (NextRewardAmount - startRange);
				float currentProgress = 1f / Milestones.Count;
				mc_progression.Percent = currentProgress * (currentIndex + 1) + (currentProgress * currentMilestoneValue);

				GameCrmComponent gameCRM = Ixtarex.Engine.GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();

				string currencySprite = CurrencyData.GetCurrencyIconPath(Currency);
				
				// Icon choice: a known currency icon loads from the local loaded-assets folder. A
				// bare image name with no "/" is resolved through the CRM component, which may
				// answer later through DownloadCallback. Anything else falls back to the generic
				// event currency icon.
				if (string.IsNullOrEmpty(currencySprite))
				{
					if (!string.IsNullOrEmpty(EventInfos.Image) && !EventInfos.Image.Contains("/"))
					{
						mc_currency.BasePath = "";
						currencySprite = gameCRM?.GetIconPath(EventInfos.Image, DownloadCallback);

						// If the CRM component is missing or returns no path now, the image stays
						// unset until DownloadCallback supplies one.
						if (!string.IsNullOrEmpty(currencySprite))
						{
							mc_currency.ImagePath = currencySprite;
						}
					}
					else
					{
						currencySprite = CurrencyData.GetCurrencyIconPath("EventCurrency");
						mc_currency.BasePath = "";
						mc_currency.ImagePath = currencySprite;
					}
				}
				else
				{
					mc_currency.BasePath = "./Menus/assets/png/_loaded/";
					mc_currency.ImagePath = currencySprite;
				}

				if (IsPointEvent)
				{
					tf_currentLabel.Text = LocalizationManager.FromStringID("menu.currency_event_points_spent");
				}
				else
				{
					tf_currentLabel.Text = LocalizationManager.ParseStringID("menu.currency_event_currency_spent", CurrencyData.GetCurrencyLocId(Currency));
				}
				
				if (btn_claim.MouseEnabled)
				{
					btn_claim.VfxManager = Root.VfxManager;
					btn_claim.PlayVFX("3d/VFX/menus/missions/vfx_menus_missions_button_claim.bdae", 
						posX: 0, posY: -10, scale: 110);
				}
				else
				{
					btn_claim.ReleaseVFX();
				}
			}
		}

		/// <summary>
		/// Applies the downloaded icon path only on success; on any other status the currency image
		/// is left unchanged.
		/// </summary>
		public void DownloadCallback(DownloadIconUserInterfaceRequestResponse response)
		{
			IsDownloading = false;

			if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
			{
				mc_currency.ImagePath = response.IconPath;
			}
		}
		
		#endregion

		#region listeners

		/// <summary>
		/// Each handler added here is removed in UnregisterEventListeners, so the two lists must be
		/// kept in step.
		/// </summary>
		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();

			btn_help.TouchEnd += HelpTouchEndHandler;
			btn_leaderboard.TouchEnd += LeaderboardTouchEndHandler;
			btn_claim.TouchEnd += ClaimTouchEndHandler;
			
			list_milestones.ItemData += MilestoneItemDataHandler;
			list_rewards.ItemData += RewardItemDataHandler;
			list_rewards.ItemTap += RewardsItemTapHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			
			btn_help.TouchEnd -= HelpTouchEndHandler;
			btn_leaderboard.TouchEnd -= LeaderboardTouchEndHandler;
			btn_claim.TouchEnd -= ClaimTouchEndHandler;

			list_milestones.ItemData -= MilestoneItemDataHandler;
			list_rewards.ItemData -= RewardItemDataHandler;
			list_rewards.ItemTap -= RewardsItemTapHandler;
		}
		
		#endregion
		
		#region Callbacks

		private void RewardsItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			// Shows details for only the first reward of the tapped milestone.
			RewardVO reward = new RewardVO(Milestones.ElementAtOrDefault(e.ItemIndex).Rewards.FirstOrDefault(), Root.GetBridge<InventoryBridge>());
			
			Root.GetBridge<PlayerProfileBridge>().ShowRewardDetails(reward);
		}

		private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The popup is added to the popup layer and shown before SetData receives the event
			// info.
			CurrencyEventInfo mc_asset = new CurrencyEventInfo() { Name = "mc_helpPopUp"};
			Root.LayerPopUps.AddChild(mc_asset);
			mc_asset.Show();
			
			mc_asset.SetData(EventInfos);
		}
		
		private void ClaimTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Throbber throbber = Root.GetControl<Throbber>();
			throbber.TransactionBegin("ClaimSpendingEvent", btn_claim);
			// The throbber transaction is ended inside the reply lambda before ClaimCallBack runs,
			// so it ends even when ClaimCallBack returns early.
			Root.Profile.ClaimSpendingEventMilestoneRewards(EventId, obj => { throbber.TransactionEnd("ClaimSpendingEvent"); ClaimCallBack(obj); });
		}

		/// <summary>
		/// The panel may be gone by the time the server replies; the throbber transaction has
		/// already been ended on the throbber that began it.
		/// </summary>
		private void ClaimCallBack(ClaimedSpendingEventMilestoneRewards obj)
		{
			if (Root == null) { return; }
			InventoryBridge inventory = Root.GetBridge<InventoryBridge>();
			if (inventory == null || obj == null) { return; }
			
			List<RewardVO> Rewards = new List<RewardVO>();
			List<RewardVO> InboxRewards = new List<RewardVO>();
			
			// Only Success and Timeout are handled; any other status leaves the panel untouched,
			// with the claim button still enabled.
			switch (obj.Status)
			{
				case UserInterfaceRequestResponse.RequestStatus.Success:
				{
					foreach (var reward in obj.GivenRewards)
					{
						RewardVO newReward = new RewardVO(reward, inventory);
					   Rewards.Add(newReward);
					}
					
					foreach (var mailedReward in obj.MailedRewards)
					{
						RewardVO newMailedReward = new RewardVO(mailedReward, inventory);
						InboxRewards.Add(newMailedReward);
					}

					btn_claim.MouseEnabled = false;
					btn_claim.ReleaseVFX();

					// Marks completed but unclaimed items as claimed, covering only the items
					// currently returned by GetAllDisplayItems.
					foreach (CurrencyEventRewardItem item in list_rewards.GetAllDisplayItems())
					{
						if (!item.IsClaimed && item.IsCompleted)
						{
							item.IsClaimed = true;
							item.refreshClaim();
						}
					}

					// Rewards granted directly take priority: more than one, or a single
					// full-screen one, opens the Rewards menu, while a single ordinary reward
					// animates in place. The inbox alert appears only when nothing was granted
					// directly and something was mailed.
					if (obj.GivenRewards.Count > 0 && CheckIfFullscreenClaim(Rewards))
					{
						Root.MenuStack.Push(typeof(Rewards), new RewardsParams(Rewards));
					} 
					else if (obj.GivenRewards.Count > 0 && !CheckIfFullscreenClaim(Rewards))
					{
						PlayRewardAnimation(Rewards.ElementAtOrDefault(0));
					}
					else if (InboxRewards.Count > 0)
					{
						Root.GetControl<GenericAlert>()
							.Alert("menu.shop_purchase_body",
								"menu.shop_transaction_success",
								@"menu.main_btn_inbox",
								@"menu.common_btn_cancel",
								InboxConfirmationHandler,
								true);
					}
						
					break;
				}
				case UserInterfaceRequestResponse.RequestStatus.Timeout:
				{
					Root.TimeoutAlert(isTimeoutHandled: obj.TimeoutHandled);
					break;
				}

				default: break;
			}
		}

		private void PlayRewardAnimation(RewardVO reward)
		{
			// The reward is placed at a fixed spot over the panel, with a wider amount field and
			// no text filters.
			SimpleReward rs = new SimpleReward(reward, 1f, 50)
				{X = 210, Y = 90};
			rs.AssetReward.AmountField.Width = 120;
			rs.AssetReward.AmountField.AntiSpillType = AntiSpillType.AdvancedAutoSharpness;
			rs.AssetReward.AmountField.Filters = new Filter[] { };
			
			AddChild(rs);
			rs.PlayAnimation();
		}

		void InboxConfirmationHandler(object sender, PopUpAnswer args)
		{
			// Only the Confirm answer opens the inbox; cancelling does nothing.
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				Root?.MenuStack.Push(typeof(Inbox.Inbox));
			}
		}
		
		/// <summary>
		/// Returns true for any count other than one, or for a single reward flagged full-screen.
		/// For example, three rewards give true, while one ordinary reward gives false. The caller
		/// checks GivenRewards.Count &gt; 0 first, so the zero case does not reach it here.
		/// </summary>
		private bool CheckIfFullscreenClaim(List<RewardVO> Rewards)
		{
			return (Rewards.Count != 1 || Rewards.ElementAtOrDefault(0).IsFullScreenClaim);
		}
		
		private void LeaderboardTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Collects events with leaderboard rewards in the order the profile returns their ids.
			// This event's position among them is then doubled, so the third such event gives 4.
			// If it is not found, FindIndex yields -1 and -2 is passed.
			List<SpendingEventInfo> mEvents = new List<SpendingEventInfo>();
			foreach (var eventId in Root.Profile.GetAllSpendingEventIds())
			{
				SpendingEventInfo info = Root.Profile.GetSpendingEventInfo(eventId);
				if (info.HasLeaderboardRewards)
				{
					mEvents.Add(info);
				}
			}
				
			RedirectionManager.Redirect(Root, RedirectionType.Leaderboard,
				LeaderboardEventId: mEvents.FindIndex((x) => x.Id == EventId) * 2); //special index for stats on open leaderboard
		}

		private DisplayObject MilestoneItemCreationHandler(int itemIndex, object[] args)
		{
			// Markers are spaced one offset apart starting one offset in, so the last one lands at
			// the bar's full width. With a width of 800 and 4 milestones, they sit at 200, 400,
			// 600 and 800.
			return new CurrencyEventMilestoneItem()
			{
				Name = "item_" + itemIndex,
				X = (itemIndex + 1) * MilestoneOffset,
			};
		}

		private void MilestoneItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			CurrencyEventMilestoneItem item = e.DisplayItem as CurrencyEventMilestoneItem;

			int currentMilestone = Milestones.ElementAtOrDefault(e.ItemIndex).Objective;

			item.Milestone = TextUtilities.FormatNumber(currentMilestone, 4, 2, 1);

			// States follow the spent amount, not server claim data: reached objectives show as
			// Claimed, and the next unreached one as Next. Once maxed, NextRewardAmount is 0 and
			// no item is Next. Example: objectives 100, 200, 300 with 150 spent give Claimed,
			// Next, Further.
			if (currentMilestone <= CurrencySpent)
			{
				item.State = MilestoneState.Claimed;
			}
			else if (currentMilestone <= NextRewardAmount)
			{
				item.State = MilestoneState.Next;
			}
			else
			{
				item.State = MilestoneState.Further;
			}
		}
		
		private void RewardItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			CurrencyEventRewardItem item = e.DisplayItem as CurrencyEventRewardItem;
			
			SpendingEventInfo.Milestone milestone = Milestones.ElementAtOrDefault(e.ItemIndex);
			
			item.IsPointEvent = IsPointEvent;
			
			// Completion comes from the spent amount, while the claimed flag comes from the
			// server's milestone data, so an item can be completed but not yet claimed.
			item.IsCompleted = milestone.Objective <= CurrencySpent;

			item.IsClaimed = milestone.Claimed;
			item.refreshClaim();
			
			// True for every objective up to the next reward, which includes already reached ones.
			item.IsCurrent = milestone.Objective <= NextRewardAmount;

			item.IsSpecial = milestone.Showcased;

			item.MilestoneAmount = milestone.Objective;
			
			item.MilestoneCurrencyPath = CurrencyData.GetCurrencyIconPath(Currency);

			item.Reward = new RewardVO(milestone.Rewards.FirstOrDefault(), Root.GetBridge<InventoryBridge>());

			// A claimed milestone whose claim has not yet been displayed is animated once per
			// index. ClaimedIndexes stops rebinding of the same index from replaying it, and the
			// sound plays only for the first such index so it does not repeat.
			if (item.IsClaimed && !milestone.Displayed && !ClaimedIndexes.Contains(e.ItemIndex))
			{
				ClaimedIndexes.Add(e.ItemIndex);

				if(ClaimedIndexes.Count == 1)
					Root?.GetBridge<SoundBridge>().PlaySFX("sfx_ui_button_claim_reward");
				
				item.Claim();
			}
		}
		
		#endregion
	}
}
