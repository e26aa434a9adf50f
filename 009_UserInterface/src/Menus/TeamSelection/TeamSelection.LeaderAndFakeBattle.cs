/*
 * Handles leader reassignment when a team slot changes and drives a debug fake battle. The touch
 * handler gathers the team's champion IDs, opens a throbber transaction and asks the gameplay
 * bridge to play the level. The callback closes that transaction and routes to the mock action
 * phase, an energy popup or an error alert. A second callback maps a mission result to the Victory
 * or Defeat menu. The class also implements IFastAccess, reading and writing its fields by integer
 * token; the getter and setter share one token numbering, so both switches must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.VFX;
using Game;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Social.VO;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Menus.MockActionPhase;
using UserInterface.Menus.ActionResult;
using UserInterface.Menus.TeamSelection.Controls;
using UserInterface.Utilities;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Menus.TeamSelection
{
    public partial class TeamSelection : Components.MenuBase, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Keeps TeamLeaderIndex and TotalLeaders consistent after the champion at teamIndex is
        /// affected; callers pass the champion and the slot it occupied.
        /// </summary>
        private void CheckForNewLeader(ChampionVO champion, int teamIndex)
        {
            // Champions without a leader skill cannot hold or change leadership, so for them both
            // the leader index and the leader count are left as they are.
            if (champion.HasLeaderSkill)
            {
                // A new leader is searched for only when the affected slot was the current leader;
                // otherwise the existing leader keeps its slot.
                if (TeamLeaderIndex == teamIndex)
                {
                    // FindIndex returns the first matching slot or -1, skipping null slots and the
                    // affected champion by UniqueID. For example, with slots [A(leader skill),
                    // B(none), C(leader skill)], leader index 0 and A affected, the result is 2.
                    // With no other leader-capable champion the index becomes -1.
                    TeamLeaderIndex = list_team.Champions.FindIndex(x => { return x != null && x.HasLeaderSkill && (x.UniqueID != champion.UniqueID); });
                    // The as-cast yields null when the item is missing or is not a portrait, and
                    // the null check then skips setting the flag.
                    var newLeader = list_team.GetItemByDataIndex(TeamLeaderIndex) as TeamSelectionChampionPortrait;
                    if (newLeader != null)
                    {
                        newLeader.IsLeader = true;
                    }
                }

                // Recounted over the whole list instead of adjusted by one, so the total matches
                // the list's current contents, including the affected champion if it is still in
                // Champions.
                TotalLeaders = list_team.Champions.Count(x => { return x != null && x.HasLeaderSkill; });
            }
        }

        private void FakeBattleTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Only occupied slots are sent; null slots are skipped, so the ID list can be shorter
            // than the team size.
            var pickedChampions = new List<int>();

            foreach (var champion in list_team.Champions)
            {
                if (champion != null)
                    pickedChampions.Add(champion.UniqueID);
            }

            // The transaction key must match the TransactionEnd in DebugFakePlayLevelCallback for
            // the throbber to close.
            Root.GetControl<Throbber>().TransactionBegin("TeamSelectionFakeStartBattle", null, true);
            // The request completes asynchronously, through DebugFakePlayLevelCallback.
            _gameplayBridge.DebugFakePlayLevel(DebugFakePlayLevelCallback, pickedChampions);
        }

        private void DebugFakePlayLevelCallback(StartMissionResult obj)
        {
            // When Root is null the callback returns before touching the throbber, the menu stack
            // or any popup, all of which are reached through Root.
            if (Root == null)
            {
                return;
            }
            
            var mresult = obj;
            // The screen's data is flagged as stale after every attempt that reaches this point,
            // whatever the outcome.
            IsDataUpToDate = false;
            Root.GetControl<Throbber>().TransactionEnd("TeamSelectionFakeStartBattle");
            // Three outcomes: success opens the mock action phase, missing energy opens a purchase
            // popup, and every other status shows a generic alert.
            if (mresult.SubStatus == StartMissionStatus.Success)
            {
                MenuStack.Push(typeof(MockActionPhase.MockActionPhase));
            }
            else if (mresult.SubStatus == StartMissionStatus.NotEnoughEnergy)
            {
                // The popup is added to the popup layer before Show is called.
                var missingEnergy = new NotEnoughCurrencyPopUp("Energy", MenuStack, null, Root);
                missingEnergy.Name = "mc_notEnoughEnergy";
                Root.LayerPopUps.AddChild(missingEnergy);
                missingEnergy.Show();
            }
            else
            {
                // The arguments are localization keys for body, title and the two button labels.
                Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel");
            }
        }

        private void DebugBeatLevelCallback(MissionResult result)
        {
            // The key must match the TransactionBegin that started the beat-level request.
            Root.GetControl<Throbber>().TransactionEnd("DebugBeatLevel");
            // Every status other than OK, errors included, leads to the Defeat menu.
            if (result.StatusCode == MissionResult.Status.OK)
            {
                MenuStack.Push(typeof(Victory));
            }
            else
            {
                MenuStack.Push(typeof(Defeat));
            }
        }

        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A nonzero level is handed to __n93c51a8a61f0a7dde6eca4fe with one less, so only
            // level 0 is resolved by this switch. For example, token 74 at level 0 sets
            // TeamLeaderIndex here, while level 2 goes to that method with level 1.
            if (level != 0) {
                __n93c51a8a61f0a7dde6eca4fe(token, level - 1, value); return;
            }
            switch (token) {
            // Tokens 1 to 76 each assign one field; token 77 is accepted and ignored, so ListTeam
            // can be read through token 77 but not written. Each cast throws InvalidCastException
            // for a wrong type, and a null value for an int or bool field throws
            // NullReferenceException.
            case 77: break; case 1: isBossStage = (bool)value; break; case 2: listSettings = (ListSettings)value; break; case 3: friendListSettings = (ListSettings)value; break; case 4: combatChampionFilter = (ChampionFilter)value; break; case 5: _gameplayBridge = (GameplayBridge)value; break; case 6: _missionBridge = (MissionBridge)value; break; case 7: _inventoryBridge = (InventoryBridge)value; break; case 8: _playerProfileBridge = (PlayerProfileBridge)value; break; case 9: _pvpBridge = (AsyncPVPBridge)value; break; case 10: _dragItemIndexOfChampionsList = (int)value; break; case 11: _dragItemIndexOfTeamList = (int)value; break; case 12: map_selectedIndexes = (Dictionary<int, int>)value; break; case 13: _championList = (List<ChampionVO>)value; break; case 14: _friendList = (List<FriendVO>)value; break; case 15: _captchaResult = (CaptchaPopUpParam)value; break; case 16: PlayVo = (bool)value; break; case 17: isContinuosPlayVisible = (bool)value; break; case 18: isContinuosPlayLocked = (bool)value; break; case 19: continuosPlayUnlockBoard = (string)value; break; case 20: ListStrings = (QuestionMarkData)value; break; case 21: _cancellationToken = (TweenCancellationToken)value; break; case 22: HintWidth = (int)value; break; case 23: mc_contentHolder = (Sprite)value; break; case 24: mc_leaderHolder = (Sprite)value; break; case 25: btn_leader = (IconTextButton)value; break; case 26: tf_leaderSkillLabel = (TextBase)value; break; case 27: tf_leaderSkillValue = (TextBase)value; break; case 28: tf_tip = (TextBase)value; break; case 29: list_team = (TeamLoadoutList)value; break; case 30: teamBattleRating = (BattleRating)value; break; case 31: list_opponents = (TeamLoadoutList)value; break; case 32: opponentBattleRating = (BattleRating)value; break; case 33: mc_teamElementBorder = (BitmapBase)value; break; case 34: mc_opponentElementBorder = (BitmapBase)value; break; case 35: mc_teamElementHolder = (Sprite)value; break; case 36: mc_opponentElementHolder = (Sprite)value; break; case 37: tf_teamElementLabel = (TextBase)value; break; case 38: tf_opponentElementLabel = (TextBase)value; break; case 39: mc_tabHolder = (Sprite)value; break; case 40: btn_tabChampions = (CommonTabButton)value; break; case 41: btn_tabFriends = (CommonTabButton)value; break; case 42: mc_championsHolder = (Sprite)value; break; case 43: tf_myChampion = (TextBase)value; break; case 44: mc_tooltip = (SimpleTooltip)value; break; case 45: list_champions = (DragDropScrollList)value; break; case 46: list_friendsRep = (DragDropScrollList)value; break; case 47: btn_fakeBattle = (PlaceholderButton)value; break; case 48: btn_battle = (PurchaseButton)value; break; case 49: btn_autoBattle = (PurchaseButton4)value; break; case 50: btn_help = (SimpleButton)value; break; case 51: btn_bossStrategy = (SimpleButton)value; break; case 52: mc_draggingItem = (ChampionPortraitItem)value; break; case 53: mc_vs = (Sprite)value; break; case 54: mc_elementWheel = (BitmapBase)value; break; case 55: mc_bossDeco = (BitmapBase)value; break; case 56: cmp_vfxPool = (VFXPool)value; break; case 57: vfx_burning = (VFX)value; break; case 58: vfx_vs = (BitmapBase)value; break; case 59: tween_vs = (ITween)value; break; case 60: mc_friendRefreshTimeHolder = (Sprite)value; break; case 61: mc_friendRefreshTimer = (TimerText)value; break; case 62: btn_arenaSeasonEffects = (SimpleButton)value; break; case 63: mc_seasonEndTimer = (TimerText)value; break; case 64: mc_continuosPlayHolder = (Sprite)value; break; case 65: mc_autoReplayCheckBox = (Sprite)value; break; case 66: mc_afterLossCheckBox = (Sprite)value; break; case 67: mc_locked = (Sprite)value; break; case 68: tf_lockedTitle = (TextBase)value; break; case 69: list_locked = (ScrollableListBase)value; break; case 70: Difficulty = (DifficultyVO)value; break; case 71: HasNewSlot = (bool)value; break; case 72: RecommendedChampionIndex = (int)value; break; case 73: TeamFriendRepIndex = (int)value; break; case 74: TeamLeaderIndex = (int)value; break; case 75: IsFriendReps = (bool)value; break; case 76: TotalLeaders = (int)value; break;
            default:
                // Any token outside 1 to 77 is rejected rather than silently ignored.
                throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }

        object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level) 
        {
            // As in SetFastValue, nonzero levels go to __n7e112281d370f3d69a0cd4d1 with level
            // reduced by one.
            if (level != 0) { return __n7e112281d370f3d69a0cd4d1(token, level - 1); }
            switch (token) {
            // Token numbers match SetFastValue's one to one; token 77 exists only here and returns
            // ListTeam. Value-type fields come back boxed.
            case 1: return isBossStage; case 2: return listSettings; case 3: return friendListSettings; case 4: return combatChampionFilter; case 5: return _gameplayBridge; case 6: return _missionBridge; case 7: return _inventoryBridge; case 8: return _playerProfileBridge; case 9: return _pvpBridge; case 10: return _dragItemIndexOfChampionsList; case 11: return _dragItemIndexOfTeamList; case 12: return map_selectedIndexes; case 13: return _championList; case 14: return _friendList; case 15: return _captchaResult; case 16: return PlayVo; case 17: return isContinuosPlayVisible; case 18: return isContinuosPlayLocked; case 19: return continuosPlayUnlockBoard; case 20: return ListStrings; case 21: return _cancellationToken; case 22: return HintWidth; case 23: return mc_contentHolder; case 24: return mc_leaderHolder; case 25: return btn_leader; case 26: return tf_leaderSkillLabel; case 27: return tf_leaderSkillValue; case 28: return tf_tip; case 29: return list_team; case 30: return teamBattleRating; case 31: return list_opponents; case 32: return opponentBattleRating; case 33: return mc_teamElementBorder; case 34: return mc_opponentElementBorder; case 35: return mc_teamElementHolder; case 36: return mc_opponentElementHolder; case 37: return tf_teamElementLabel; case 38: return tf_opponentElementLabel; case 39: return mc_tabHolder; case 40: return btn_tabChampions; case 41: return btn_tabFriends; case 42: return mc_championsHolder; case 43: return tf_myChampion; case 44: return mc_tooltip; case 45: return list_champions; case 46: return list_friendsRep; case 47: return btn_fakeBattle; case 48: return btn_battle; case 49: return btn_autoBattle; case 50: return btn_help; case 51: return btn_bossStrategy; case 52: return mc_draggingItem; case 53: return mc_vs; case 54: return mc_elementWheel; case 55: return mc_bossDeco; case 56: return cmp_vfxPool; case 57: return vfx_burning; case 58: return vfx_vs; case 59: return tween_vs; case 60: return mc_friendRefreshTimeHolder; case 61: return mc_friendRefreshTimer; case 62: return btn_arenaSeasonEffects; case 63: return mc_seasonEndTimer; case 64: return mc_continuosPlayHolder; case 65: return mc_autoReplayCheckBox; case 66: return mc_afterLossCheckBox; case 67: return mc_locked; case 68: return tf_lockedTitle; case 69: return list_locked; case 70: return Difficulty; case 71: return HasNewSlot; case 72: return RecommendedChampionIndex; case 73: return TeamFriendRepIndex; case 74: return TeamLeaderIndex; case 75: return IsFriendReps; case 76: return TotalLeaders; case 77: return ListTeam;
            default:
                // Unknown tokens throw the same exception as in SetFastValue.
                throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }
    }
}
