/*
 * Handles the team selection screen's input for going back, opening help, choosing a leader,
 * toggling continuous play, starting a battle, and picking or dragging a friend's representative
 * champion into the team. To start a battle, the code builds a loadout of champion ids in
 * list_team order, with -1 for an empty slot and -2 for the slot held by the friend's champion. It
 * then checks event expiry, arena season time and team completeness before giving the loadout to
 * the gameplay bridge, with a captcha step outside arena. Friend selection and drag-and-drop share
 * map_selectedIndexes, keyed by champion UniqueID, and TeamFriendRepIndex; both must stay in step
 * with list_team so the loadout and later removals match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using UserInterface.Utilities;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.Help;
using UserInterface.Menus.Help.Controls;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Social.VO;
using UserInterface.Managers;
using UserInterface.Menus.Arena;
using UserInterface.Menus.BossDungeon;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Menus.SOLO.WorldMap.Controls;
using UserInterface.Menus.TeamSelection.Controls;


using Text = Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.Tutorial;

namespace UserInterface.Menus.TeamSelection
{
  public partial class TeamSelection : MenuBase
  {
		#region Base Member functions
		/// <summary>
		/// Writes which menu to return to under "UI_Redirection" in the world's temporary cache,
		/// plus the ids that menu needs, before calling LoadHUB. Level types without a case write
		/// nothing to the cache.
		/// </summary>
		private void OnBackPressed()
		{
			
			switch(GameplayBridge.LevelType)
			{
				case Game.LevelType.Mission:
          // Mission returns to Adventure and stores the scenario id, mission id and difficulty
          // beside the redirection.
          Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(Adventure));
          Stage.World.TemporaryCache.SetData<string>("UI_PrevScenarioId", GameplayBridge.ScenarioID);
          Stage.World.TemporaryCache.SetData<string>("UI_PrevMissionId", GameplayBridge.MissionID);
          Stage.World.TemporaryCache.SetData<Game.Difficulty>("UI_PrevScenarioDifficulty", GameplayBridge.Difficulty);
				break;
				
				// Dungeon and Coop share one path; the scenario id is stored under the dungeon
				// boss key.
				case Game.LevelType.Dungeon:
				case Game.LevelType.Coop:
					Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(BossDungeon.BossDungeon));
					Stage.World.TemporaryCache.SetData<string>("UI_PrevDungeonBossId", GameplayBridge.ScenarioID);
					Stage.World.TemporaryCache.SetData<string>("UI_PrevMissionId", GameplayBridge.MissionID);
				break;
				
				case Game.LevelType.Rivals:
					Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(Rivals));
				break;
				
				case Game.LevelType.Arena:
					Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(Arena.Arena));
				break;
				
				default:
				break;
			}

			_gameplayBridge.LoadHUB();
		}
		/// <summary>
		/// Animate the VFX "box"
		/// </summary>
		/// <param name="tween"></param>
		/// <param name="param"></param>
		private void OnIntroCompleteHandler(ITween tween, object param)
		{
			// When a new slot exists and the last team slot is still empty, that slot pulses to
			// 0.7 scale three times with yoyo.
			if(HasNewSlot)
			{
				var item = list_team.GetItemByDataIndex(list_team.ItemCount - 1) as ChampionPortraitItem;
				
				if( item.IsEmpty)
				{	
					TweenMax.To(item, 80, new { scale = 0.7f, ease = new EaseDelegate(Easing.Exponential.EaseIn), repeat = 3, yoyo = true });
				}
			}
			
			// An empty array removes every filter from this menu once the intro ends.
			Filters = new Filter[0];
			
			// A repeat of -1 loops the vs effect without end; tween_vs keeps the handle to that
			// tween.
			tween_vs = TweenMax.To(vfx_vs, 1000, new { frame = 1, scale = 0.7f, delay = 0.11f, frameDelay = 0.1f, repeat = -1, yoyo = true });
		}
		/// <summary>
		/// VS片段动画
		/// </summary>
		/// <param name="tween"></param>
		/// <param name="param"></param>
		private void OnStartAniVSHandler(ITween tween, object param)
		{
			mc_vs.Visible = true;
		}
		/// <summary>
		/// 显示帮助界面
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="touchEvent"></param>
		private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Arena game mode takes precedence, then a visible continuous-play option, and
			// otherwise the general team selection help group.
			HelpParams _params = new HelpParams(
				Root.ActiveGameMode == RootManager.MenuGameMode.Arena ? HelpGroups.TeamSelectionArena : isContinuosPlayVisible ? HelpGroups.TeamSelectionAutoReplay : HelpGroups.TeamSelection);
			
			MenuStack.Push(typeof(Help.Help), _params);
		}
		/// <summary>
		/// 选取队长
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="touchEvent"></param>
		private void LeaderTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The bridge receives the current team and leader index, and reports the chosen index
			// through ChooseLeaderCallback.
			_gameplayBridge.ChooseLeaderFromLoadout(list_team.Champions, TeamLeaderIndex, ChooseLeaderCallback);
		}
		
		private void ChooseLeaderCallback(int result)
		{
			// A negative result leaves the leader unchanged; otherwise the index is stored and
			// both the team list and leader skill are redrawn for it.
			if (result >= 0)
			{
				TeamLeaderIndex = result;
				list_team.DisplayList();
				RefreshLeaderSkill();
			}
		}
		/// <summary>
		/// 连续战斗回调
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="touchEvent"></param>
		private void AutoReplayCheckBoxTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_move");
			// While continuous play is locked, a tap only flashes mc_locked: it fades in over 300,
			// then fades out over 300 after a 4000 delay. Any running flash is cancelled and a
			// fresh token made first, so repeated taps restart the sequence instead of overlapping
			// fades.
			if (isContinuosPlayLocked) {
				if (!_cancellationToken.HasBeenInvoked) {
					_cancellationToken.Invoke();
				}
				_cancellationToken = new TweenCancellationToken();
				
				TweenDelegate tweenCompleteCallback = delegate(ITween tween, object param) {
					TweenLite.To(mc_locked, 300, new TweenLiteArgs(alpha: 0, delay: 4000), int.MinValue, _cancellationToken);
				};
				
				mc_locked.Alpha = 0;
				TweenLite.To(mc_locked, 300, new TweenLiteArgs(alpha: 1, onComplete: tweenCompleteCallback), int.MinValue, _cancellationToken);
			} else {
				// The visibility of the mc_fullAuto child is the checkbox state that is flipped
				// here before RefreshContinuosPlay runs.
				DisplayObject fullAutoCheck = mc_autoReplayCheckBox.GetChildByName("mc_fullAuto");
				fullAutoCheck.Visible = !fullAutoCheck.Visible;
				
				RefreshContinuosPlay();
			}
			return;
		}
		/// <summary>
		/// 战败停止回调
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="touchEvent"></param>
		private void AfterLossCheckBoxTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_move");
			// Same toggle pattern as auto replay, using the mc_fullLoss child of the after-loss
			// checkbox.
			DisplayObject fullLoss = mc_afterLossCheckBox.GetChildByName("mc_fullLoss");
			fullLoss.Visible = !fullLoss.Visible;
			
			RefreshContinuosPlay();
			return;
		}
    private void LockedItemDataHandler(object sender, ListViewItemEventArgs e)
    {
      HintListItem item = e.DisplayItem as HintListItem;
      if (item == null)
        return;
      // ItemIndex indexes ListStrings.DescID directly, so the list must not hold more items than
      // that array.
      item.SetText(ListStrings.DescID[e.ItemIndex], HintWidth);
    }
		/// <summary>
		/// 世界战队副本时间结束提示后pop该页面
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
    private void OnFinishedChampionEventCallback(object sender, PopUpAnswer args)
    {
      // Answer handler for the event-finished alert; any answer closes this menu.
      MenuStack.Pop();
    }
		/// <summary>
		/// 进入对战
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="touchEvent"></param>
		private void BattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if(Root==null || _gameplayBridge==null)
				return;
			
			// For Coop and Dungeon, a scenario whose end time is at or before server time blocks
			// the battle. The alert's answer pops this menu, and a running tutorial is cancelled.
			// For example, an end time five seconds before server time gives -5 seconds and stops
			// here.
			if ((GameplayBridge.LevelType == Game.LevelType.Coop
				|| GameplayBridge.LevelType == Game.LevelType.Dungeon))
			{
				ScenarioVO scenario = _gameplayBridge.GetScenario(GameplayBridge.LevelType, GameplayBridge.ScenarioID);
				
				if (scenario != null && scenario.ScenarioTime != null && (scenario.ScenarioTime.Value - _gameplayBridge.Profile.GetServerTime()).TotalSeconds <= 0)
				{
          
          Root.GetControl<GenericAlert>().Alert("menu.Champion_Event_Finished_body", "menu.Champion_Event_Finished_title",
										"menu.common_btn_ok", "menu.common_btn_cancel",
										OnFinishedChampionEventCallback, false, false, null, null, true, true, false, false);
					
					if(Root.GetBridge<TutorialBridge>().IsTutorialRunning)
					{
						Root.GetBridge<TutorialBridge>().CancelContextualTutorial();
					}
					return;
				}
			}
			
			// Loadout follows team slot order. For example, a team [A, empty, B] gives
			// [A.UniqueID, -1, B.UniqueID] with teamSize 2.
			List<int> loadout = new List<int>();
			int teamSize = 0;
			foreach (var champion in list_team.Champions)
			{
				if (champion != null)
				{
					++teamSize;
					loadout.Add(champion.UniqueID);
				}
				else
				{
					loadout.Add(-1);
				}
			}
			
			// The friend's slot is overwritten with -2 whatever champion id it held, so the bridge
			// sees that slot as the friend's champion.
			if (TeamFriendRepIndex >= 0)
			{
				loadout[TeamFriendRepIndex] = -2;
			}
			
			// When the arena timer is not positive, the menu stack pops back to MobaModeSelection
			// if it is on the stack, or else to the root class. The closed-arena alert then shows
			// and no battle starts.
			if(GameplayBridge.LevelType == Game.LevelType.Arena || Root.ActiveGameMode == RootManager.MenuGameMode.Arena)
			{
				// The engine's Time gives the whole remaining season time in milliseconds.
				if (Root.GetBridge<GameplayBridge>().GetModeRemainedSeasonTimer(Game.LevelType.Arena).Milliseconds <= 0)
				{
					// Root is held in a local before the pops, and that local is used for the
					// alert afterwards.
					var rootManager = Root;
					if (MenuStack.GetMenuByType(typeof(MobaModeSelection)) != null)
					{
					   MenuStack.PopAllAbove(typeof(MobaModeSelection));
					}
					else
					{
						MenuStack.PopAllAbove(rootManager.RootClass);
					}
					rootManager.GetControl<GenericAlert>().Alert("menu.error_arena_closed_maintenance_body", "menu.error_arena_closed_maintenance_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false, false);
					return;
				}
			}
			
			// A team with any empty slot asks for confirmation first. The loadout rides along as
			// the alert's params, so BattleValidationCallback reads it back from args.Params.
			if (teamSize < list_team.ItemCount)
			{
				Root.GetControl<GenericAlert>().Alert("menu.teamselection_warning_partial_loadout", "menu.common_alert_title_warning", 
										   "menu.common_btn_yes", "menu.common_btn_no",
										   BattleValidationCallback, true, false, null, loadout, true, true, false, false);
			}
			else
			{
				// The throbber transaction begins before the level request, and the
				// PlayLevelCallback path handles the response.
				Root.GetControl<Throbber>().TransactionBegin("TeamSelectionStartBattle");
				if (Root.ActiveGameMode == RootManager.MenuGameMode.Arena && _pvpBridge.PreSelectedOpponent != null)
				{
					if (!string.IsNullOrEmpty(_pvpBridge.PreSelectedOpponent.UniqueID))
					{
						SoloScenarioItem.missionItemPool.Clear();
						// A revenge opponent sets the revenge flag and passes its RevengeId; any
						// other opponent passes false and -1.
						RevengeOpponentVO revengeOpponent = ((_pvpBridge.PreSelectedOpponent is RevengeOpponentVO) ? (_pvpBridge.PreSelectedOpponent as RevengeOpponentVO) : null);
						_gameplayBridge.PlayArenaLevel(PlayLevelCallback,
													   loadout, 
													   _pvpBridge.PreSelectedOpponent.UniqueID, 
													   TeamLeaderIndex, 
													   null, 
													   (revengeOpponent != null),
													   ((revengeOpponent != null) ? revengeOpponent.RevengeId : -1));
					}
				}
				else
				{
					// Non-arena battles, and arena without a preselected opponent, go through the
					// captcha check.
					ProcessCaptcha(loadout);
				}
			}
		}
		/// <summary>
		/// 再次确认对战
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private void BattleValidationCallback(object sender, PopUpAnswer args)
		{
			// Runs only on Confirm and repeats the arena or captcha branch of
			// BattleTouchEndHandler, using the loadout carried in the alert params.
			if(_gameplayBridge==null || Root==null)
			  return;
			
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				Root.GetControl<Throbber>().TransactionBegin("TeamSelectionStartBattle");
				if (Root.ActiveGameMode == RootManager.MenuGameMode.Arena)
				{
					if (_pvpBridge != null && _pvpBridge.PreSelectedOpponent != null && !string.IsNullOrEmpty(_pvpBridge.PreSelectedOpponent.UniqueID))
					{
						SoloScenarioItem.missionItemPool?.Clear();
						RevengeOpponentVO revengeOpponent = ((_pvpBridge.PreSelectedOpponent is RevengeOpponentVO) ? (_pvpBridge.PreSelectedOpponent as RevengeOpponentVO) : null);
						_gameplayBridge.PlayArenaLevel(PlayLevelCallback,
													   args.Params as List<int>, 
													   _pvpBridge.PreSelectedOpponent.UniqueID, 
													   TeamLeaderIndex, 
													   null, 
													   (revengeOpponent != null),
													   ((revengeOpponent != null) ? revengeOpponent.RevengeId : -1));
					}
				}
				else
				{
					ProcessCaptcha(args.Params as List<int>);
				}
			}
		}

		private bool IsAutoReplay()
		{
			// A missing "AutoReplay" entry in cached data counts as false.
			var autoReplay = Root.GetCachedData<bool>("AutoReplay", false);

			return autoReplay;
		}

		/// <summary>
		/// Wraps the battle start in processBattle. If no captcha result exists yet or it is not
		/// validated, CaptchaPopUp is pushed with a new param object, kept in _captchaResult, and
		/// it gets processBattle as its callback. Once that result is validated, later battles
		/// start at once.
		/// </summary>
		private void ProcessCaptcha(List<int> loadout)
		{
			Action processBattle = () =>
			{
				Root.GetControl<Throbber>().TransactionBegin("TeamSelectionStartBattle");
				SoloScenarioItem.missionItemPool?.Clear();
				string repFriendId = string.Empty;
				// With no friend selected, repFriendId stays empty and the level is requested
				// without a friend.
				if (list_friendsRep.SelectedIndex >= 0)
				{
					repFriendId = _friendList[list_friendsRep.SelectedIndex].Id;
				}
				_gameplayBridge.PlayLevel(PlayLevelCallback, loadout, repFriendId, null, "unassigned", "unassigned", Game.Difficulty.Normal, TeamLeaderIndex, null, false, IsAutoReplay());
			};
			
			if (_captchaResult == null || !_captchaResult.Validated)
			{
				MenuStack.Push(typeof(CaptchaPopUp), _captchaResult = new CaptchaPopUpParam());
				MenuStack.GetMenuByType<CaptchaPopUp>().Callback = processBattle;
			}
			else
			{
				processBattle.Invoke();
			}
		}

		

		/// <summary>
		/// 初始化排位队列槽位
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FriendRepItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			// Each bind reloads the friend's full champion into RepChampion.
			// FriendRepItemDeselectHandler later reads that field, so it is set for any friend
			// that has been shown.
			FriendRepChampionItem item = e.DisplayItem as FriendRepChampionItem;
			item.UseBitmapBase = true;
			item.ShowLeaderSkillIcon = true;
			
			FriendVO friend = _friendList[e.ItemIndex];
			friend.RepChampion = friend.LoadFullChampion(Root);
			item.FriendVO = friend;
			item.SfxTouchEnd = "";
			item.ShowChampionPreveiwMethod = FriendChampionRepPreview;
			// Selection follows the single SelectedIndex of list_friendsRep, because only one
			// friend champion may be chosen.
			item.IsSelected = list_friendsRep.SelectedIndex == e.ItemIndex;
		}
		/// <summary>
		/// 显示队列英雄预览图
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TeamItemHoldHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as ChampionPortraitItem;
			
			// Root, a champion and an enabled hold are all needed before any preview opens.
			if (Root == null || item.ChampionVO == null || item.IsHoldDisabled || item.ChampionVO == null)
			{
			  return;
			}
			
			// The friend's slot previews the selected friend's champion, so
			// list_friendsRep.SelectedIndex must be valid whenever TeamFriendRepIndex points at a
			// slot. A valid but unloaded rep is fetched first, and FriendRepCallback opens the
			// preview.
			if (e.ItemIndex == TeamFriendRepIndex)
			{
				var friendVo = _friendList[list_friendsRep.SelectedIndex];
				if (friendVo.IsValidRep && !friendVo.IsRepChampionLoaded) {
					Root.GetControl<Throbber>().TransactionBegin("GetFriendChampionLending");
					Root.GetBridge<InventoryBridge>().GetChampionLendingTask(friendVo.Id, FriendRepCallback);
					return;
				}
				var vo = friendVo.LoadFullChampion(Root);
				if (vo != null)
				{
					Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(vo, false));
				}
			}
			else
			{
				Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(item.ChampionVO, false));
			}
		}
		/// <summary>
		/// 预览排位英雄详情
		/// </summary>
		/// <param name="friendVo"></param>
		private void FriendChampionRepPreview(FriendVO friendVo)
		{
			// The id "friend" skips the lending fetch and previews RepChampion as it is.
			if (friendVo.Id == "friend") {
				Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(friendVo.RepChampion, false));
				return;
			}
			// For other friends, an unloaded valid rep is requested under the
			// "GetFriendChampionLending" throbber transaction, which FriendRepCallback ends.
			if (friendVo.IsValidRep && !friendVo.IsRepChampionLoaded) {
				Root.GetControl<Throbber>().TransactionBegin("GetFriendChampionLending");
				Root.GetBridge<InventoryBridge>().GetChampionLendingTask(friendVo.Id, FriendRepCallback);
				return;
			}
			var vo = friendVo.LoadFullChampion(Root);
			if (vo != null)
			{
				Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(vo, false));
			}
		}
		
		/// <summary>
		/// 显示排位英雄详情
		/// </summary>
		/// <param name="obj"></param>
		private void FriendRepCallback(Game.PlayerProfileComponent.ChampionLendingResponse obj)
		{
			// Responses already handled as timed out are dropped before the throbber transaction
			// is ended.
			if (Root == null || obj == null || obj.TimeoutHandled)
		  	return;
			
			Root.GetControl<Throbber>().TransactionEnd("GetFriendChampionLending");
			var championvo = Root.GetBridge<InventoryBridge>().CreateChampionVO(null, obj.ChampionLending);
			if (championvo != null)
			{
				// Battle rating falls back to 0 when any link from Root to the meta component is
				// null.
				championvo.BattleRating = Root?.Stage?.World?.GetGlobalComponent<Game.MetaComponent>()?.GetChampionBattleRating(obj.ChampionLending) ?? 0;
				Root.GetBridge<InventoryBridge>()?.FillChampionSkillVO(championvo, obj.ChampionLending);
				Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(championvo, false));
			}
		}
		/// <summary>
		/// 排位点击数据处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FriendRepItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			// Tapping a different friend while one is selected raises the shared-champion limit
			// alert, so at most one friend champion enters the team.
			if (list_friendsRep.SelectedIndex > -1 && list_friendsRep.SelectedIndex != e.ItemIndex)
			{
				Root.GetControl<GenericAlert>().Alert("menu.teamselection_shared_champion_limit_body", "menu.teamselection_shared_champion_limit_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false, false);
			}
		}
		
		/// <summary>
		/// 排位选择数据处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FriendRepItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			ChampionVO item = _friendList[e.ItemIndex].LoadFullChampion(Root);
			TeamSelectionChampionPortrait portrait = e.DisplayItem as TeamSelectionChampionPortrait;
			// A locked portrait cancels the selection by resetting SelectedIndex to INVALID_INDEX,
			// and nothing is added.
			if (portrait.IsLocked)
			{
				list_friendsRep.SelectedIndex = ScrollableListView.INVALID_INDEX;
				return;
			}
			// The friend's champion takes the first empty team slot, and that slot becomes
			// TeamFriendRepIndex. The -1 passed to AddChampionToTeam gives no explicit slot.
			TeamFriendRepIndex = list_team.GetFirstEmptySlot();
			if (item != null)
			{
				AddChampionToTeam(item, portrait, -1);
				// The list index is recorded by champion UniqueID so a later drag onto this slot
				// can find and unselect the source item.
				map_selectedIndexes[item.UniqueID] = e.ItemIndex;
			}
		}
		
		/// <summary>
		/// 移除选择的数据
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FriendRepItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			// A negative index ends the handler before the friend list is read.
			if (e.ItemIndex < 0)
				return;
			
			ChampionVO fullChampion = _friendList[e.ItemIndex].RepChampion;
			TeamSelectionChampionPortrait item = (e.DisplayItem as TeamSelectionChampionPortrait);
			
			// The friend slot is cleared first; the champion is removed and its map entry dropped
			// only when RepChampion is set, and otherwise the portrait is just grayed out.
			TeamFriendRepIndex = -1;
			
			if (fullChampion != null)
			{
				RemoveChampionFromTeam(fullChampion, item);
				map_selectedIndexes.Remove(fullChampion.UniqueID);
			}
			else
			{
				item.IsGrayedOut = true;
			}
		}
		/// <summary>
		/// 控制列表滚动
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FriendRepItemHoldHandler(object sender, ListViewItemEventArgs e)
		{
			// Holding stops list scrolling; FriendRepItemDragEndHandler turns it back on.
			list_friendsRep.IsScrollable = false;
		}
		
		/// <summary>
		/// 初始化拖动数据(开始)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FriendRepItemDragBeginHandler(object sender, DragDropListViewItemEventArgs e)
		{
			// No drag starts while a friend is already selected, or from a locked or selected
			// portrait, or while another drag copy exists.
			if (list_friendsRep.SelectedIndexes.Count > 0)
				return;
			
			if (mc_draggingItem == null)
			{
				ChampionPortraitItem item = e.DisplayItem as ChampionPortraitItem;
				
				if (item.IsLocked || item.IsSelected)
				{
					return;
				}
				
				// A floating copy of the portrait is made with hold disabled and placed 5 units up
				// and left of the item's center in this menu's coordinates.
				mc_draggingItem = new TeamSelectionChampionPortrait();
				mc_draggingItem.IsHoldDisabled = true;
				mc_draggingItem.UseBitmapBase = true;
				mc_draggingItem.ChampionVO = item.ChampionVO;
				
				Rectangle itemBounds = item.GetBounds(Stage);
				Vector2 position = GlobalToLocal(itemBounds.Center);
				mc_draggingItem.X = position.X - 5.0f;
				mc_draggingItem.Y = position.Y - 5.0f;
				
				AddChild(mc_draggingItem);
				
				_dragItemIndexOfChampionsList = e.ItemIndex;
				
				list_friendsRep.IsScrollable = false;
				
				// Animation
				TweenMax.From(mc_draggingItem, 100, new { scaleX = 0.8f, scaleY = 0.8f, ease = new EaseDelegate(Easing.Back.EaseOut) });
			}
		}
		/// <summary>
		/// 拖动过程数据更新
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FriendRepItemDragMoveHandler(object sender, DragDropListViewItemEventArgs e)
		{
			// Move events go to ChampionsItemDragMoveHandler, shared with the champion list drag.
			ChampionsItemDragMoveHandler(sender, e);
		}
		
		/// <summary>
		/// 拖动结束数据处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void FriendRepItemDragEndHandler(object sender, DragDropListViewItemEventArgs e)
		{
			// On drop, the first team slot whose center lies within 150 units of the dragged
			// copy's center on both axes takes the champion. For example, centers (400,300) and
			// (500,420) differ by 100 and 120, so the slot is hit.
			if (mc_draggingItem != null)
			{
				var itemBounds = mc_draggingItem.GetBounds(Stage);
				var draggingItemPosition = GlobalToLocal(itemBounds.Center);
				var teamItems = list_team.GetAllItems();
				foreach (var teamItem in teamItems)
				{
					var itemTeamBounds = teamItem.GetBounds(Stage);
					var itemTeamPosition = GlobalToLocal(itemTeamBounds.Center);
					
					var collisionThreshold = 150;
					
					if (Math.Abs(draggingItemPosition.X - itemTeamPosition.X) < collisionThreshold &&
						Math.Abs(draggingItemPosition.Y - itemTeamPosition.Y) < collisionThreshold)
					{
						// An occupied slot is emptied first: its source list index comes from
						// map_selectedIndexes, is unselected in that list, and the champion is
						// removed from the team.
						if (teamItem.ChampionVO != null)
						{
							// Picks champion from set map of selected indexes, by id of champion
							var dataIndexOfChampionFromSelectedIndexes = map_selectedIndexes[teamItem.ChampionVO.UniqueID];
							map_selectedIndexes.Remove(teamItem.ChampionVO.UniqueID);

							// Removes data index from selected indexes of friendsRep or list_champions
							var scrollableListViewToBeRemovedFrom = (teamItem.ChampionVO.UniqueID == -2) ? list_friendsRep : list_champions;
							scrollableListViewToBeRemovedFrom.SelectedIndexes.Remove(dataIndexOfChampionFromSelectedIndexes);

							// Removes championPortrait from team
							var removedPortrait = scrollableListViewToBeRemovedFrom.GetItemByDataIndex(dataIndexOfChampionFromSelectedIndexes) as TeamSelectionChampionPortrait;
							RemoveChampionFromTeam(teamItem.ChampionVO, removedPortrait);
						}

						// Animate listItem
						teamItem.ChampionVO = mc_draggingItem.ChampionVO;
						TweenMax.To(teamItem, 30, new { scaleX = 0.15f, scaleY = 0.15f, repeat = 1, yoyo = true, relative = true });
						TweenMax.From(teamItem, 60, new { scaleX = 0.8f, scaleY = 0.8f, ease = new EaseDelegate(Easing.Back.EaseOut) });
						
						// Sound
						Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_select_hero");

						// The dropped champion is recorded in the map and in the friend list's
						// selected indexes before it is added at that slot's index.
						map_selectedIndexes[mc_draggingItem.ChampionVO.UniqueID] = _dragItemIndexOfChampionsList;
						list_friendsRep.SelectedIndexes.Add(_dragItemIndexOfChampionsList);
						var friendPortrait = list_friendsRep.GetItemByDataIndex(_dragItemIndexOfChampionsList) as TeamSelectionChampionPortrait;
						AddChampionToTeam(mc_draggingItem.ChampionVO, friendPortrait, list_team.GetItemIndex(teamItem));
						break;
					}
				}

				// TeamFriendRepIndex is rebuilt by scanning the team for UniqueID -2. It stays -1
				// when none is found, and the last match wins if there are several.
				TeamFriendRepIndex = -1;
				foreach (var teamItem in teamItems)
				{
					if (teamItem.ChampionVO?.UniqueID == -2)
					{
						TeamFriendRepIndex = list_team.GetItemIndex(teamItem);
					}
				}
				RefreshContinuosPlay();
				
				// The floating copy is removed and cleared whether or not it landed on a slot.
				RemoveChild(mc_draggingItem);
				mc_draggingItem = null;
			}
			
			// Scrolling comes back on every drag end, including drags that never made a copy after
			// a hold turned it off.
			if (!list_friendsRep.IsScrollable)
			{
				list_friendsRep.IsScrollable = true;
			}
		}
		
		/// <summary>
		/// 初始化游戏界面英雄列表
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event.</param>
		private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			// Selection state comes from list_champions.SelectedIndexes, so reused list items show
			// the right state for their data index.
			ChampionVO vo = _championList[e.ItemIndex];
			TeamSelectionChampionPortrait item = (TeamSelectionChampionPortrait)e.DisplayItem;
			
			item.ShowLeaderSkillIcon = true;
			item.UseBitmapBase = true;
			item.ChampionVO = vo;
			item.IsSelected = list_champions.SelectedIndexes.Contains(e.ItemIndex);

			item.SfxTouchEnd = "";
			
			// Only the item at RecommendedChampionIndex is marked strongest; -1 means no champion
			// is recommended.
			if (RecommendedChampionIndex != -1 && RecommendedChampionIndex == e.ItemIndex)
			{
				item.IsStrongest = true;
			}
		}
		#endregion
  }
}
