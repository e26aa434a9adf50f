/*
 * Handles input for the social hub HUD: button taps, mouse input, string requests from the hub
 * scene, live-ops feed list items and chest status events. Most taps push a menu onto MenuStack
 * and usually call hudComponent's DispatchSocialHubPushMenu. Reward claims open a Throbber
 * transaction under a string key, call a bridge with a callback, and the callback ends the same
 * key after showing an alert or the Rewards menu. Mouse handling sets isRightClick, which
 * SocialHUBRequestMenuHandler reads to drop the next request. Chest events keep floating texts in
 * mc_debugTextHolder, tracked by dictionaries keyed by chest ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using Game.Managers;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.Challenge;
using UserInterface.Menus.Debug.Cheat;
using UserInterface.Menus.Gacha;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Leaderboards;
using UserInterface.Menus.Main.Controls;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.Shop;
using UserInterface.Menus.Social;
using KeyMapping = Game.KeyMapping;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Utilities;
using UserInterface.Managers;

namespace UserInterface.Menus.HUD
{
	public partial class SocialHub : MenuBase, IFastAccess
	{
		/// <summary>
		/// The tap does something only when a compliance bridge exists and registration is both not
		/// done and previously skipped; in every other case it is a no-op.
		/// </summary>
		private void RegisterBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			CompliancyBridge compliancyBridge = Root.GetBridge<CompliancyBridge>();

			if (compliancyBridge != null && !compliancyBridge.IsRegistrationDone() && compliancyBridge.IsRegistrationSkipped())
			{
				compliancyBridge.RestartPreviouslySkippedRegistrationProcess();
			}
		}

		void ShopBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The null-conditional means the shop still opens when no HUD component is set.
			hudComponent?.DispatchSocialHubPushMenu();
			MenuStack.Push(typeof(ShopView));
		}
		
		void ChallengeTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
			MenuStack.Push(typeof(Challenge.Challenge));
			hudComponent?.DispatchSocialHubPushMenu();
		}

		/// <summary>
		/// Uses the redirection only when a current challenge exists and the button's item is
		/// present and not completed; any missing piece or a completed item falls back to opening
		/// the challenge menu.
		/// </summary>
		void ChallengeLinkTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_select");
			if (_currentChallengeVO != null && btn_challenge.ChallengeItemVo != null && !btn_challenge.ChallengeItemVo.IsCompleted)
			{
				string url = _challengeBridge.GetMissionRedirection(_currentChallengeVO, false);
				hudComponent.OnPressSocialHUBFeature(url);
			}
			else
			{
				hudComponent?.DispatchSocialHubPushMenu();
				MenuStack.Push(typeof(Challenge.Challenge));
			}
		}

		void ChallengeClaimTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The claim starts only for a completed, unclaimed challenge while no tutorial runs,
			// so repeat taps after a successful claim fail this test.
			if (_unclaimedChallengeVO.IsCompleted &&
			    !_unclaimedChallengeVO.IsClaimed &&
			    !TutorialBridgeRef.IsTutorialRunning)
			{
                var throbber = Root.GetControl<Throbber>();
                // The key "MainChallengeClaim" must match the TransactionEnd in
                // OnClaimChallengeRewardHandler, or the throbber is not closed.
                throbber.TransactionBegin("MainChallengeClaim", btn_challenge.ClaimButton);
                Root.GetBridge<ChallengeBridge>().ClaimReward(_unclaimedChallengeVO, new Action<UserInterfaceRequestResponse>(OnClaimChallengeRewardHandler));
			}
		}

		void OnClaimChallengeRewardHandler(UserInterfaceRequestResponse response)
		{
			// Returns before touching any alert, menu or throbber when Root or Stage is null.
			if (Root == null || Stage == null) return;
			// A null response and any status other than OK or Timeout both show the generic alert;
			// Timeout shows the timeout alert with the response's TimeoutHandled.
			if (response == null)
			{
				Root.UnknownAlert();
			}
			else if (response.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert(false, null, null, response.TimeoutHandled);
			}
			else if (response.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				if (_unclaimedChallengeVO != null)
				{
					// Marking the VO claimed locally makes the guard in
					// ChallengeClaimTouchEndHandler reject further taps.
					_unclaimedChallengeVO.IsClaimed = true;
					hudComponent?.DispatchSocialHubPushMenu();
					var param = new RewardsParams(_unclaimedChallengeVO.Rewards);
					MenuStack.Push(typeof(Rewards), param);
					btn_challenge.RemovePulse();
				}
			}
			else
			{
				Root.UnknownAlert();
			}
            // Runs after every outcome that gets past the null check, so a failed claim still
            // clears the throbber.
            var throbber = Root.GetControl<Throbber>();
            throbber?.TransactionEnd("MainChallengeClaim");
		}

		/// <summary>
		/// Forwards right-button mouse input to the gamepad component as a screen touch. Other
		/// devices and other buttons are ignored.
		/// </summary>
		void InputManager_OnInputReceived(Ixtarex.Engine.IInputDevice obj)
		{
			if (obj is Mouse)
			{
				Mouse mouse = obj as Mouse;
				Vector2 pos = mouse.Position;
				// Scales Y by the stage aspect ratio; on a 1920 by 1080 stage a Y of 0.5 becomes
				// about 0.889. The 1.0f factor keeps the ratio fractional even if the dimensions
				// are integers.
				pos.Y *= 1.0f * Stage.StageWidth / Stage.StageHeight;
				bool rightPress = mouse.IsDown(Mouse.Button.Right);
				// On a change of state, either press or release, the touch is sent once and
				// isRightClick is raised so the hub request it triggers is dropped.
				if (rightPress != mRightPressState)
				{
					isRightClick = true;
					_gamepadComponent.ScreenTouch(pos, rightPress);
					mRightPressState = rightPress;
				}
				else if (rightPress == mRightPressState && rightPress == true)
				{
					// While the button stays down the position keeps being sent each input, so
					// movement is tracked; while it stays up nothing is sent.
					_gamepadComponent.ScreenTouch(pos, rightPress);
				}
			}
		}

		void RoadmapClaimTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The goal must exist, be completed and not yet claimed, and no tutorial may be
			// running.
			if (btn_roadmap.UnclaimedGoal != null &&
			    !TutorialBridgeRef.IsTutorialRunning &&
			    btn_roadmap.UnclaimedGoal.Completed &&
			    !btn_roadmap.UnclaimedGoal.Claimed)
			{
                // The key "MainChallengeRoadmapClaim" is ended in OnClaimRoadmapRewardHandler.
                Root.GetControl<Throbber>().TransactionBegin("MainChallengeRoadmapClaim");
				Root.Profile.ClaimAchievement(AchievementType.Goal, btn_roadmap.UnclaimedGoal.Id, new Action<UserInterfaceRequestResponse>(OnClaimRoadmapRewardHandler));
			}
		}

		void RoadmapGoTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Opens the goal pop-up straight in its Action state for the button's current phase,
			// milestone and uncompleted goal.
			var param = new RoadmapGoalPopUpParam()
			{
				DefaultState = RoadmapGoalPopUpState.Action,
				MilestoneData = btn_roadmap.MilestoneData,
				PhaseIndex = btn_roadmap.PhaseIndex,
				MilestoneIndex = btn_roadmap.MilestoneIndex,
				SelectedGoalData = btn_roadmap.UncompletedGoal,
			};
			Root.MenuStack.Push(typeof(RoadmapGoalPopUp), param);
		}

		void RoadmapTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// needsCompleted ends up true only when the roadmap goal is locked; otherwise the null
			// falls back to false.
			bool? IsCompleteState = null;

			if (!Root.Profile.RoadmapGoalUnlocked)
			{
				IsCompleteState = true;
			}

			RedirectionManager.Redirect(
					Root,
					RedirectionType.RoadmapGoal,
					difficulty: null,
					achievementDefinition: null,
					needsCompleted: IsCompleteState ?? false,
					stage: btn_roadmap.PhaseIndex + 1,
					substage: btn_roadmap.MilestoneIndex + 1,
					shouldSetStates: true
			);
		}

		void OnClaimRoadmapRewardHandler(UserInterfaceRequestResponse response)
		{
			// Same outcome mapping as OnClaimChallengeRewardHandler; only the OK branch differs.
			if (Root == null || Stage == null) return;
			if (response == null)
			{
				Root.UnknownAlert();
			}
			else if (response.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				Root.TimeoutAlert(false, null, null, response.TimeoutHandled);
			}
			else if (response.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				if (btn_roadmap.UnclaimedGoal != null)
				{
					btn_roadmap.UnclaimedGoal.state = AchievementState.State.Claimed;
					// The rewards are read into a local before RefreshData so the list shown comes
					// from the goal just claimed, whatever the refresh does to UnclaimedGoal.
					var rewardsObj = btn_roadmap.UnclaimedGoal.Rewards;

					btn_roadmap.RefreshData(Root);

					var rewards = new List<RewardVO>();
					// Each raw reward is wrapped in a RewardVO with the inventory bridge; null
					// rewards leave the list empty and the Rewards menu still opens.
					rewardsObj?.ForEach((x) =>
					{
						rewards.Add(new RewardVO(x, _inventoryBridge, false));
					});

					var param = new RewardsParams(rewards);
					MenuStack.Push(typeof(Rewards), param);
					btn_roadmap.RemovePulse();
					hudComponent?.DispatchSocialHubPushMenu();
				}
			}
			else
			{
				Root.UnknownAlert();
			}

            Root.GetControl<Throbber>()?.TransactionEnd("MainChallengeRoadmapClaim");
		}

		void CheatBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			hudComponent?.DispatchSocialHubPushMenu();
			MenuStack.Push(typeof(Cheat));
		}

		void JumpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Reads the redeem menu info from the CRM's game component and opens the redeem code
			// pop-up with it.
			var crm = GameApplication.Instance.World.CRM;
			var crmComponent = crm?.GetUserComponent<GameCrmComponent>();

			var redeemMenuInfo = crmComponent.GetRedeemMenuInfo();
			MenuStack.Push(typeof(RedeemCodePopUp), redeemMenuInfo);
		}

	    /// <summary>
	    /// Factory for the tab list. Icon and label use ElementAtOrDefault, so missing entries give
	    /// defaults, but tabIndexArr and redDotTypes are indexed directly and need an entry for
	    /// every itemIndex. Tabs stack vertically 124 units apart, so index 3 sits at Y 372.
	    /// </summary>
	    DisplayObject TabBtnCreateItemHandler(int itemIndex, params object[] args)
		{
			var tabButton = new MainTabButton(tabIconUriArr.ElementAtOrDefault(itemIndex));
			tabButton.Name = "btn_tab" + itemIndex;
	        tabButton.LabelID = tabLabelArr.ElementAtOrDefault(itemIndex);
			tabButton.TabIndex = tabIndexArr[itemIndex];
			tabButton.AssetRedDot.SetType(redDotTypes[itemIndex]);    
			tabButton.Y = itemIndex * 124;

			// Keyboard hints and key bindings are added only on Windows.
			if (PlatformId.Windows == GameApplication.Instance.PlatformId)
			{
			    SetKeyboardHintIDTab(tabButton, itemIndex, isHintKeyPress);

				// COUNT marks "no binding"; tab index 5 and any unlisted index keep it and get no
				// key.
				KeyMapping.KBFUNC keyMapInput = KeyMapping.KBFUNC.COUNT;
				switch (tabButton.TabIndex)
				{
					case 0:
						keyMapInput = KeyMapping.KBFUNC.MAIN_MENU_VIEW;
						break;
					case 1:
						keyMapInput = KeyMapping.KBFUNC.SUMMON;
						break;
					case 2:
						keyMapInput = KeyMapping.KBFUNC.SHOP;
						break;
					case 3:
						keyMapInput = KeyMapping.KBFUNC.BATTLE_FIELD;
						break;
					case 4:
						keyMapInput = KeyMapping.KBFUNC.MAIN_MENU_CHALLENGE;
						break;
					case 5:
						break;
					default:
						break;
				}
				if (keyMapInput != KeyMapping.KBFUNC.COUNT)
				{
					InputBindingHelper.BindKey(tabButton, KeyMapping.KeyMapHelper.GetKey(keyMapInput));
				}
			}

			// The hit bounds become a 110 by 110 rectangle that starts 10 units above and left of
			// the button's origin.
			tabButton.ResetBound(new Rectangle(-10,-10,110,110));
			return tabButton;
		}

		void SocialHUBRequestMenuHandler(object sender, string e)
		{
			// Requests are ignored unless the hub is the top menu and no generic alert is showing.
			var top = MenuStack.Top;
			if (!(top is SocialHub)) return;
			if (Root.GetControl<GenericAlert>().Visible) return;

			// Live-ops redirections are handled before the right-click check, so a pending right
			// click does not drop them.
			if (LiveOpsBridge.IsLiveOpsRedirection(e))
			{
				Root.GetBridge<LiveOpsBridge>().LiveOpRedirection(e);
				return;
			}

			string[] url = e.Split(' ');
			// A request raised by a right click is consumed here and the flag cleared, so only
			// that one request is dropped.
			if (isRightClick)
			{
				isRightClick = false;
				return;
			}

			// Multi-word requests are space-separated: "friend" takes a fed ID and a name and
			// returns; "shop" takes a currency ID and an optional category; "summoning_room" takes
			// a tab index and an optional tab item. The shop and summoning cases do not return and
			// fall through to the switch below.
			if (url.Length > 1) 
			{
				if (url[0] == "friend")
				{
					ShowPlayerProfile(url[1], url[2]);
					return;
				}
				if (url[0] == "shop") 
				{
					if (url.Length > 2)
					{
						RedirectionManager.Redirect(
							Root,
							RedirectionType.Shop,
							currencyId: url[1],
							redirectCategory: url[2]
						);
					}
					else if (url.Length == 2)
					{
						RedirectionManager.Redirect(
							Root,
							RedirectionType.Shop,
							currencyId: url[1]
						);
					}
					else
					{
						RedirectionManager.Redirect(
							Root,
							RedirectionType.Shop
						);
					}
					Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
				}

				if (url[0] == "summoning_room")
				{
					Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");

					var param = new Dictionary<string, object>();
					param["tabIndex"] = url[1];
					if (url.Length > 2)
					{
						param["tabItem"] = url[2];
					}

					Root.MenuStack.Push(typeof(UserInterface.Menus.Gacha.Gacha), param);
				}
			}

			// Runs for every request that reaches this point, including the multi-word shop and
			// summoning cases whose full string then matches no case.
			btn_move.ReleaseHandle();
			switch (e)
			{
				case "arrived":
					// When the arrival follows a go-to-center press with keyboard support, the
					// flag is cleared and nothing opens.
					if (isGotoCenterPress && RootManager.IsKeyboardSupport)
					{
						isGotoCenterPress = false;
						return;
					}
					// With no current challenge the challenge menu opens; otherwise the bridge
					// redirects to that challenge's mission.
					if (_currentChallengeVO == null)
					{
						MenuStack.Push(typeof(Challenge.Challenge));
					}
					else
					{
						_challengeBridge.MissionRedirection(_currentChallengeVO, false);
					}
					break;
				case "bar":
					Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                    MenuStack.Push(typeof(Social.Social));
                    break;
				case "adventure_table":
					Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                    // SoloModes is pushed first so Adventure sits above it on the stack.
                    MenuStack.Push(typeof(SoloModes));
                    MenuStack.Push(typeof(Adventure));
					break;
				case "shop":
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                    MenuStack.Push(typeof(ShopView));
					break;
				case "summoning_room":
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                    MenuStack.Push(typeof(Gacha.Gacha));
					break;
				case "esport_podiums":
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                    var param = new LeaderboardParams(){ LeaderboardType = LeaderboardType.Regular};
                    MenuStack.Push(typeof(Leaderboards.Leaderboards), param);
					break;
				case "pvp_table":
					Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                    MenuStack.Push(typeof(MobaModeSelection));
					break;
			}
            
		}
 
		void ShowPlayerProfile(string fedId, string name)
		{
			// Only the fed ID is passed on, with false as the bridge's second argument.
			Root.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(fedId, false);
		}

		/// <summary>
		/// The CRM's pop-up column that a feed list shows: the first list shows the first of
		/// LiveOpsFeedIndexes, the second the second; -1 for no list or no such column.
		/// </summary>
		int GetIndexByLiveOpsFeedList(ScrollableListBase list)
		{
			// Example: with LiveOpsFeedIndexes holding 4 and 7, list_liveOpsFeed_1 gives 7; with
			// only one entry it gives -1.
			int position = list == null ? -1 : list == list_liveOpsFeed_0 ? 0 : list == list_liveOpsFeed_1 ? 1 : -1;
			if (position < 0 || LiveOpsFeedIndexes == null || position >= LiveOpsFeedIndexes.Count)
				return -1;
			return LiveOpsFeedIndexes[position];
		}

		void LiveOpsFeedItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			// Fills one feed row: the list picks the CRM pop-up column, the row index picks the
			// item, and rows with no item or a view of another type are left untouched.
			var index = GetIndexByLiveOpsFeedList(sender as ScrollableListBase);
			var crm = GameApplication.Instance.World.CRM;
			var crmComponent = crm?.GetUserComponent<GameCrmComponent>();

			var items = crmComponent.GetPopupItems(index);
			var feedItem = items.ElementAtOrDefault(e.ItemIndex);
			var feedItemView = e.DisplayItem as SocialHubLiveOpsFeedItem;
			if (feedItem == null || feedItemView == null) return;

			feedItemView.SetItem(feedItem, Root.Profile);
			// Images flagged as an Iris asset are loaded through the CRM. The row stays unloaded
			// until the callback sets the returned path, and BasePath is cleared because that path
			// comes from the callback rather than the local asset folder.
			if (feedItem.IsIrisAsset)
			{
				feedItemView.IsImageLoaded = false;
				feedItemView.AssetIcon.BasePath = "";
				// Keyed by small image name, so a later row using the same image overwrites the
				// earlier column and row entry.
				if (LiveOpsFeedImages.ContainsKey(feedItem.SmallImage))
					LiveOpsFeedImages[feedItem.SmallImage] = new LiveOpsFeedImage(index, e.ItemIndex);
				else
					LiveOpsFeedImages.Add(feedItem.SmallImage, new LiveOpsFeedImage(index, e.ItemIndex));
				// The callback captures this row's view and writes into it whenever the response
				// arrives.
				Action<GameCrmComponent.NewsfeedRequestResponse> callback = (response) =>
				{
					feedItemView.AssetIcon.ImagePath = response.Path;
					feedItemView.IsImageLoaded = true;
				};
				crmComponent.GetNewsFeedImagePath(feedItem.SmallImage, callback);
			}
			else
			{
				// Other images resolve from the local assets folder and count as loaded at once.
				feedItemView.IsImageLoaded = true;
				feedItemView.AssetIcon.BasePath = "./Menus/assets/png/_loaded/";
			}
			// reset vfx for this object
			feedItemView.ReleaseVFX();
			feedItemView.PlayVFX(
						"Templates/vfx/menus/hud/visual/v_vfx_menus_hud_button_highlight.tx",
				125, 145, 125, 0, 0, Root.VfxManager);
			// If the highlight VFX produced a child, its animator is set to the "Idle" clip.
			if (feedItemView.VfxHolder.Children.Length != 0)
			{
				((feedItemView.VfxHolder.GetChildAt(0) as Ixtarex.Engine.UI.VFX.VFX)).GameObject.
					GetComponent<EmbeddedAnimatorComponent>().CurrentClipName = "Idle";
			}
			// Inserting the holder at index 0 places the VFX beneath the row's other content.
			feedItemView.Content.AddChildAt(feedItemView.VfxHolder, 0);
		}

		void LiveOpsFeedItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			var feedItemView = e.DisplayItem as SocialHubLiveOpsFeedItem;
			// Taps send the row's stored redirection string to the live-ops bridge.
			Root.GetBridge<LiveOpsBridge>().LiveOpRedirection(feedItemView.FeedItem.Redirection);
		}

		/// <summary>
		/// Manages floating texts per chest ID. Timers live in _waitingTimerByID, collect texts in
		/// _collectTextByID, their tweens in _collectTweenByID, and their anchor positions in
		/// _collectPositionByID, keyed by text. ScreenPosition is scaled by the stage size, so
		/// (0.5, 0.25) on 1920 by 1080 gives (960, 270) before conversion to holder coordinates.
		/// </summary>
		void SocialHUBChestStatusHandler(object sender, HudComponent.SocialHUBChestStatusEventArgs e)
		{
			switch (e.Status)
			{
				case HudComponent.SocialHUBChestStatusEventArgs.ChestStatus.WAITING:
					// wait to be openned
					if (_collectTextByID.ContainsKey(e.ID))
					{
						// Updates the anchor of a collect text still fading for this chest, so the
						// fading text follows the chest.
						Vector2 position = mc_debugTextHolder.GlobalToLocal(e.ScreenPosition * new Vector2(
							Stage.StageWidth, Stage.StageHeight));
						TextBase collectText = _collectTextByID[e.ID];
						_collectPositionByID[collectText] = position;
					}

					TextBase waitingTimer;
					// Timer - spin in coords space HUD
					if (!_waitingTimerByID.TryGetValue(e.ID, out waitingTimer))
					{
						waitingTimer = new TextBase();
						waitingTimer.Name = "tf_timer" + e.ID;
						waitingTimer.Width = 400;
						waitingTimer.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.DYNAMIC_SCALING;
						waitingTimer.Multiline = true;
						waitingTimer.FontSize = 35;
						waitingTimer.TextColor = 0xcadefe;
						waitingTimer.UseDefaultShadow = true;
						mc_debugTextHolder.AddChild(waitingTimer);
						_waitingTimerByID.Add(e.ID, waitingTimer);
					}


					waitingTimer.Text = UserInterface.Utilities.TextUtilities.FormatTime(e.RemainingTime);
					Vector2 pos = mc_debugTextHolder.GlobalToLocal(e.ScreenPosition * new Vector2(
						Stage.StageWidth, Stage.StageHeight));
					// Subtracting 200 centres the 400-wide field on the chest.
					waitingTimer.X = pos.X - 200;
					waitingTimer.Y = pos.Y;
					break;
				// Congrats - Collected - fade in&out
				case HudComponent.SocialHUBChestStatusEventArgs.ChestStatus.COLLECTABLE:
					TextBase text;
					// An earlier collect text for the same ID is killed and removed first, so at
					// most one exists per chest.
					if (_collectTextByID.TryGetValue(e.ID, out text))
					{
						_collectTweenByID[e.ID].Kill();
						_collectTweenByID.Remove(e.ID);
						mc_debugTextHolder.RemoveChild(text);
						_collectPositionByID.Remove(text);
						_collectTextByID.Remove(e.ID);
						text = null;
					}
					text = new TextBase();
					text.Name = "tf_collect" + e.ID;
					text.Width = 400;
					text.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.DYNAMIC_SCALING;
					text.Multiline = true;
					text.FontSize = 60;
					// "Hard" currency gets one colour; every other currency gets the other.
					text.TextColor = (uint)(e.CurrencyID == "Hard" ? 0x65fa23 : 0xffcb18);
					text.UseDefaultShadow = true;
					mc_debugTextHolder.AddChild(text);
					text.Text = "+ " + e.Amount;
					Vector2 textPos = mc_debugTextHolder.GlobalToLocal(e.ScreenPosition * new Vector2(
						Stage.StageWidth, Stage.StageHeight));
					_collectTextByID.Add(e.ID, text);
					_collectPositionByID.Add(text, textPos);
					text.X = textPos.X - 200;
					text.Y = textPos.Y - 100;
					text.Alpha = 1f;
					// Removes the text and all its entries using the chest ID passed as
					// onCompleteParams.
					TweenDelegate onCompleteDelegate = (ITween tween, object param) =>
					{
						mc_debugTextHolder.RemoveChild(_collectTextByID[param]);
						_collectPositionByID.Remove(_collectTextByID[param]);
						_collectTextByID.Remove(param);
						_collectTweenByID.Remove(param);
					};
					TweenDelegate onUpdateDelegate = (ITween tween, object param) =>
					{
						tween.Target.X = (_collectPositionByID[tween.Target as TextBase].X - 200);
						// Position is recomputed from the stored anchor each update, so the text
						// rises as it fades: at alpha 0.5, Y is the anchor minus 125 minus 100.
						tween.Target.Y = _collectPositionByID[tween.Target as TextBase].Y - (1f - tween.Target.Alpha) * 250 - 100;
					};
					_collectTweenByID.Add(e.ID, TweenMax.To(text, 2000, new {
						alpha = 0,
						onComplete = onCompleteDelegate,
						onCompleteParams = e.ID,
						onUpdate = onUpdateDelegate,
						onUpdateScope = this
					}, 202020));
					break;
				// remove text - timer
				case HudComponent.SocialHUBChestStatusEventArgs.ChestStatus.CLAIMED:
					TextBase collectedTextObj;
					// Only the timer is removed; any collect text is left to its tween.
					if (_waitingTimerByID.TryGetValue(e.ID, out collectedTextObj))
					{
						mc_debugTextHolder.RemoveChild(collectedTextObj);
						_waitingTimerByID.Remove(e.ID);
					}
					break;
			}
		}

		void OnChatEventHandler(Game.PrivateChat.ChatEvent chat_event, string room_name, string fedId)
		{
			// Any chat event recomputes the red dot from the bridge; the event arguments are not
			// read.
			btn_chat.ShowRedDot = _chatBridge.HasNewPrivateMessages();
		}
    }
}
