/*
 * Builds the opponent and team panels of the team-selection menu. SetOpponent fills the opponent
 * list, battle costs, boss layout and tip from the active game mode and Difficulty, and
 * RefreshElementIcons draws the opponent's elements and the recommended counters. Adding or
 * removing a champion updates list_team and the leader state, then runs RefreshBattleState,
 * RefreshLeaderSkill, RefreshCapacities and RefreshContinuosPlay in that order. RefreshBattleState
 * sets isContinuosPlayVisible and isContinuosPlayLocked, and RefreshContinuosPlay reads them, sets
 * the auto-replay icons and buttons, and stores the result in the temporary cache.
 * PlayLevelCallback handles the start-mission response, turning each failure sub-status into a
 * popup, an alert or a menu change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.TeamSelection.Controls;
using UserInterface.Utilities;
using UserInterface.Menus.MOBA;
using UserInterface.Config;
using UserInterface.Menus.Arena;
using UserInterface.Bridges.Gameplay;

namespace UserInterface.Menus.TeamSelection
{
    public partial class TeamSelection : MenuBase, IFastAccess
    {
        #region Private Methods

        /// <summary>
        /// Does nothing while Difficulty is null, because both paths read its energy cost or
        /// loadout. Arena takes the opponent from the PVP bridge's preselected opponent. Every
        /// other mode takes the portraits from Difficulty.LoadoutVO and the elements from the
        /// gameplay bridge's enemy loadout. PlayLevelCallback also calls this after it replaces an
        /// outdated arena opponent.
        /// </summary>
        private void SetOpponent()
        {
            if (Difficulty == null)
            {
                return;
            }

            tf_tip.Text = "";

            RootManager.MenuGameMode gameMode = Root.ActiveGameMode;
            // The switch only sets the visibility of the battle ratings, plus the arena cost and
            // opponent. Tower and Rivals hide the opponent rating. Modes not listed keep whatever
            // visibility the ratings already had.
            switch (gameMode)
            {
                case RootManager.MenuGameMode.Arena:
                    {
                        btn_battle.Cost = 1;
                        btn_battle.CurrencyId = "EnergyPVP";
                        btn_battle.Cost = Difficulty.EnergyQty;
                        btn_battle.CurrencyId = Difficulty.EnergyId;

                        // With no preselected opponent, the opponent list and element icons keep
                        // their previous content.
                        if (_pvpBridge.PreSelectedOpponent != null)
                        {
                            List<ChampionVO> loadout = _pvpBridge.PreSelectedOpponent.Loadout;
                            RefreshElementIcons(loadout);
                            list_opponents.SetLoadout(loadout, 5);
                            list_opponents.Type = LoadoutTypes.NPCTeam;
                            list_opponents.SetLeader(_pvpBridge.PreSelectedOpponent.LeaderIndex);
                        }

                        opponentBattleRating.Visible = true;
                        teamBattleRating.Visible = true;
                        break;
                    }
                case RootManager.MenuGameMode.DungeonBoss:
                    {
                        opponentBattleRating.Visible = true;
                        teamBattleRating.Visible = true;
                        break;
                    }
                case RootManager.MenuGameMode.Tower:
                case RootManager.MenuGameMode.Rivals:
                    {
                        opponentBattleRating.Visible = false;
                        teamBattleRating.Visible = true;
                        break;
                    }
                case RootManager.MenuGameMode.Scenario:
                    {
                        opponentBattleRating.Visible = true;
                        teamBattleRating.Visible = true;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // Outside Arena both battle buttons take their price from Difficulty. Auto battle also
            // costs one SpeedShard as a secondary currency, and RefreshDisplay runs only after all
            // four currency values are set.
            if (gameMode != RootManager.MenuGameMode.Arena)
            {
                btn_battle.Cost = Difficulty.EnergyQty;
                btn_battle.CurrencyId = Difficulty.EnergyId;

                btn_autoBattle.PrimaryCurrencyId = Difficulty.EnergyId;
                btn_autoBattle.PrimaryCurrencyQty = Difficulty.EnergyQty;
                btn_autoBattle.SecondaryCurrencyId = "SpeedShard";
                btn_autoBattle.SecondaryCurrencyQty = 1;
                btn_autoBattle.RefreshDisplay();

                // The element icons use the bridge's enemy loadout, while the portraits use
                // Difficulty.LoadoutVO. A stage counts as a boss stage when that enemy loadout
                // holds exactly one champion.
                List<ChampionVO> enemyLoadout = _gameplayBridge.GetEnemyLoadout();
                RefreshElementIcons(enemyLoadout);

                list_opponents.SetLoadout(Difficulty.LoadoutVO, 5);
                list_opponents.Type = LoadoutTypes.NPCTeam;
                isBossStage = enemyLoadout.Count == 1;

                // Boss preview override
                ChampionPortraitItem championPortrait = list_opponents.GetItemByDataIndex(0) as ChampionPortraitItem;
                // The portrait at data index 0 is taken as the boss. When the mission defines
                // BossSkillOverride, that champion's skills are replaced through the inventory
                // bridge. A null override or a missing portrait skips the replacement.
                List<SkillData> skillsOverride = _gameplayBridge.GetMission().BossSkillOverride;
                if (skillsOverride != null && championPortrait != null)
                {
                    _inventoryBridge.OverrideChampionSkills(championPortrait.ChampionVO, skillsOverride);
                }

                // Every opponent portrait is hidden first, so only index 0 comes back. It is
                // enlarged 1.4 times, and the list and opponent rating move to fixed coordinates.
                // If there is no portrait at index 0, the list stays fully hidden and no boss
                // decoration or strategy button appears.
                if (isBossStage)
                {
                    // Hide all enemies but the boss
                    foreach (ChampionPortraitItem item in list_opponents.GetAllItems())
                    {
                        item.Visible = false;
                    }
                    if (championPortrait != null)
                    {
                        // An overridden skill set gets the full ChampionPreview. Otherwise the
                        // portrait uses SimpleChampionPreview.
                        championPortrait.ChampionPreviewType = skillsOverride != null ? typeof(ChampionPreview) : typeof(SimpleChampionPreview);
                        championPortrait.ScaleX = 1.4f;
                        championPortrait.ScaleY = 1.4f;
                        list_opponents.X = 1328;
                        list_opponents.Y = 255;
                        opponentBattleRating.X = 1205;
                        opponentBattleRating.Y = 615;
                        championPortrait.Visible = true;
                        mc_bossDeco.Visible = true;
                        btn_bossStrategy.Visible = true;
                    }
                }
                else if (championPortrait?.ChampionVO != null && championPortrait.ChampionVO.Type == CharacterComponent.CharClass.Ally)
                {
                    championPortrait.ChampionPreviewType = skillsOverride != null ? typeof(ChampionPreview) : typeof(SimpleChampionPreview);
                }
            }
            
            // The tip is a string id from the gameplay bridge, resolved through localization
            // before its line count is checked.
            tf_tip.Text = LocalizationManager.FromStringID(_gameplayBridge.GetTip());
            if (tf_tip.NumLines > 5)
            {
                // Move the tip to the left to avoid Battle button
                tf_tip.X = 350;
                tf_tip.Width = 800;
            }

            // Label, font sizes and label visibility are applied after the mode-specific code, so
            // every mode ends with the same battle-button styling.
            btn_battle.LabelID = "menu.common_btn_battle";
            btn_battle.CostAsset.FontSize = 70;
            btn_battle.LabelAsset.FontSize = 70;
            btn_battle.LabelAsset.Visible = true;
        }

        /// <summary>
        /// Both holders are emptied first, so repeated calls replace icons instead of stacking
        /// them. The mode test uses GameplayBridge.LevelType, not Root.ActiveGameMode. Arena and
        /// Rivals hide the whole element panel, including the wheel and help button, and return
        /// before any icon is built.
        /// </summary>
        private void RefreshElementIcons(List<ChampionVO> opponentLoadout)
        {
            mc_teamElementHolder.RemoveAllChildren();
            mc_opponentElementHolder.RemoveAllChildren();

            if (GameplayBridge.LevelType == LevelType.Arena || GameplayBridge.LevelType == LevelType.Rivals)
            {
                tf_teamElementLabel.Visible = false;
                tf_opponentElementLabel.Visible = false;
                mc_teamElementBorder.Visible = false;
                mc_opponentElementBorder.Visible = false;
                mc_teamElementHolder.Visible = false;
                mc_opponentElementHolder.Visible = false;
                mc_elementWheel.Visible = false;
                btn_help.Visible = false;
                return; // No elements to display in this mode
            }

            List<Element> opponentElements = _missionBridge.GetUniqueElements(opponentLoadout);
            int cnt = 0;

            // Icons are drawn only when the opponent has fewer than three unique elements. With
            // three or more, the labels and wheel are hidden, and the holders stay empty but keep
            // their visibility.
            if (opponentElements.Count < 3)
            {
                // cnt is captured by the lambda and goes up once per icon, so half-scale icons sit
                // 55 px apart. For example, two elements get X = 0 and X = 55.
                opponentElements.ForEach(element =>
                {
                    ElementIcon mc_championElement = new ElementIcon
                    {
                        Name = "mc_element",
                        Element = element,
                        ScaleX = 0.5f,
                        ScaleY = 0.5f,
                        X = cnt * 55
                    };
                    mc_opponentElementHolder.AddChild(mc_championElement);
                    ++cnt;
                });

                // Two elements move the opponent holder to X 890. With one element the holder
                // keeps whatever X it already has.
                if (opponentElements.Count > 1)
                {
                    mc_opponentElementHolder.X = 890;
                }

                // The label shows only when the first element is not Neutral. An empty list hides
                // it through the Count check, before any indexing.
                tf_opponentElementLabel.Visible = opponentElements.Count > 0 && opponentElements[0] != Element.Neutral;

                // The recommended team elements come from the mission bridge, based on the
                // opponent's elements. cnt is reset so the team icons also start at X 0.
                List<Element> recommendedElements = _missionBridge.GetRecommendedElements(opponentElements);
                cnt = 0;
                recommendedElements.ForEach(element =>
                {
                    ElementIcon mc_championElement = new ElementIcon
                    {
                        Name = "mc_element",
                        Element = element,
                        ScaleX = 0.5f,
                        ScaleY = 0.5f,
                        X = cnt * 55
                    };
                    mc_teamElementHolder.AddChild(mc_championElement);
                    ++cnt;
                });

                tf_teamElementLabel.Visible = recommendedElements.Count > 0 && recommendedElements[0] != Element.Neutral;
            }
            else
            {
                tf_opponentElementLabel.Visible = false;
                tf_teamElementLabel.Visible = false;
                mc_elementWheel.Visible = false;
            }
        }

        /// <summary>
        /// The battle, auto-battle and fake-battle buttons accept clicks only when at least one
        /// champion or friend rep is selected. The ratings are copied from both lists'
        /// TeamBattleRating. Each level type then sets the continuous-play flags, and the freemium
        /// bar is refreshed last.
        /// </summary>
        private void RefreshBattleState()
        {
            btn_autoBattle.MouseEnabled = btn_fakeBattle.MouseEnabled = btn_battle.MouseEnabled = list_champions.SelectedIndexes.Count > 0 || list_friendsRep.SelectedIndexes.Count > 0;

            teamBattleRating.BattleRatingAmount = list_team.TeamBattleRating;
            opponentBattleRating.BattleRatingAmount = list_opponents.TeamBattleRating;

            switch (GameplayBridge.LevelType)
            {
                // In Mission, continuous play becomes visible, and the currency bar gains
                // SpeedShard, only when the CRM component reports it active. Otherwise
                // isContinuosPlayVisible keeps its earlier value in this branch.
                case LevelType.Mission:
                {
                    MissionVO currentMission = _gameplayBridge.GetMission();
                    // A missing CRM yields null through the null-conditional call, and the check
                    // below then skips.
                    GameCrmComponent gameCrmComponent = base.Stage.World.CRM?.GetUserComponent<GameCrmComponent>(Root.Profile.FedId);

                    if (gameCrmComponent != null && gameCrmComponent.IsContinuosPlayActive())
                    {
                        isContinuosPlayVisible = true;
                        Currencies = new List<string>() { "Soft", "Hard", "SpeedShard" };
                    }

                    // Continuous play is unlocked only when the mission exists, is completed at
                    // the current difficulty, the unlock board is empty or cleared, and the
                    // mission is repeatable. The break inside skips the lock below, and every
                    // other path falls through to it.
                    if (currentMission != null && _gameplayBridge.IsMissionCompleted(GameplayBridge.LevelType, currentMission.Scenario, currentMission.Mission, GameplayBridge.Difficulty)
                        && (string.IsNullOrEmpty(continuosPlayUnlockBoard) || _gameplayBridge.IsScenarioCleared(LevelType.Mission, continuosPlayUnlockBoard)))
                    {
                        if (currentMission.IsRepeatable)
                        {
                            isContinuosPlayLocked = false;
                            break;
                        }
                    }

                    isContinuosPlayLocked = true;
                    break;
                }
                case LevelType.Tower:
                case LevelType.Rivals:
                {
                    isContinuosPlayVisible = false;
                    break;
                }                
                case LevelType.Arena:
                {
                    // The season-effects button shows when either season-bonus list is non-empty,
                    // and the season-end timer shares that visibility.
                    btn_arenaSeasonEffects.Visible = Root.Profile.GetArenaSeasonBonus(true).Count > 0 || Root.Profile.GetArenaSeasonBonus(false).Count > 0;
                    mc_seasonEndTimer.Visible = btn_arenaSeasonEffects.Visible;

                    GameplayBridge gameplayBridge = Root.GetBridge<GameplayBridge>();
                    Ixtarex.Engine.Time timer = gameplayBridge.GetModeRemainedSeasonTimer(LevelType.Arena);

                    // The timer only runs when time remains. Removing the handler before adding it
                    // keeps OnArenaSeasonEnd subscribed once, however often this refresh runs.
                    if (timer.Milliseconds > 0)
                    {
                        mc_seasonEndTimer.Timer = timer;
                        mc_seasonEndTimer.ResumeTimer();
                        mc_seasonEndTimer.TimerComplete -= OnArenaSeasonEnd;
                        mc_seasonEndTimer.TimerComplete += OnArenaSeasonEnd;
                    }

                    isContinuosPlayVisible = false;
                    break;
                }
                default:
                {
                    isContinuosPlayVisible = false;
                    break;
                }
            }
            RefreshFreemiumBarDisplay();
        }

        /// <summary>
        /// ElementAtOrDefault returns null for an empty slot or an out-of-range TeamLeaderIndex,
        /// including a negative one. In that case the label is dimmed to half alpha and the leader
        /// button is disabled.
        /// </summary>
        private void RefreshLeaderSkill()
        {
            ChampionVO leader = list_team.Champions.ElementAtOrDefault(TeamLeaderIndex);

            if (leader == null)
            {
                tf_leaderSkillLabel.Alpha = 0.5f;
                tf_leaderSkillValue.Visible = false;

                btn_leader.MouseEnabled = false;
                btn_leader.AssetBackground.Visible = false;
            }
            else
            {
                tf_leaderSkillLabel.Alpha = 1;
                tf_leaderSkillValue.Visible = true;

                tf_leaderSkillValue.Text = leader.GetLeaderSkillDescriptionText();

                // The leader button is clickable only when more than one team member has a leader
                // skill. TotalLeaders is recounted in AddChampionToTeam.
                if (TotalLeaders > 1)
                {
                    btn_leader.MouseEnabled = true;
                    btn_leader.AssetBackground.Visible = true;
                }
                else
                {
                    btn_leader.MouseEnabled = false;
                    btn_leader.AssetBackground.Visible = false;
                    btn_leader.Content.Alpha = 1;
                }
            }
        }

        private void RefreshContinuosPlay()
        {
            // The lock only ever gets added here, never cleared. Having a friend rep in the team
            // (TeamFriendRepIndex >= 0) also locks continuous play. Only the Mission branch of
            // RefreshBattleState sets the flag both ways.
            isContinuosPlayLocked = isContinuosPlayLocked || TeamFriendRepIndex >= 0;

            mc_continuosPlayHolder.Visible = isContinuosPlayVisible;

            tf_leaderSkillLabel.Visible = !isContinuosPlayVisible;
            // The visible continuous-play holder pushes the fake battle button down and shrinks
            // the leader-skill text to 500x200. The hidden state uses the wider 800x100 layout.
            if (isContinuosPlayVisible)
            {
                btn_fakeBattle.X = 1000;
                btn_fakeBattle.Y = 1085;

                tf_leaderSkillValue.Width = 500;
                tf_leaderSkillValue.Height = 200;
                tf_leaderSkillValue.Y = 20;
            }
            else
            {
                btn_fakeBattle.X = 1335;
                btn_fakeBattle.Y = 995;

                tf_leaderSkillValue.Width = 800;
                tf_leaderSkillValue.Height = 100;
                tf_leaderSkillValue.Y = 70;
            }

            // The icons' visibility serves as the checkbox state. Full auto stays on only if it
            // was already on and play is unlocked, so locking clears it. Go-on-after-loss in turn
            // needs full auto.
            DisplayObject fullAuto = mc_autoReplayCheckBox.GetChildByName("mc_fullAuto");
            mc_autoReplayCheckBox.GetChildByName("mc_lockedAuto").Visible = isContinuosPlayLocked;
            fullAuto.Visible = fullAuto.Visible && !isContinuosPlayLocked;

            DisplayObject fullLossIcon = mc_afterLossCheckBox.GetChildByName("mc_fullLoss");
            fullLossIcon.Visible = fullLossIcon.Visible && fullAuto.Visible;

            // Exactly one of the battle and auto-battle buttons ends up visible, depending on full
            // auto.
            ShowGoOnAfterLoss(fullAuto.Visible);

            btn_battle.Visible = !fullAuto.Visible;
            btn_autoBattle.Visible = fullAuto.Visible;

            // The resulting auto-replay and go-on-after-loss states are stored under the
            // "AutoReplay" and "GoOnAfterLoss" keys of the world's temporary cache.
            base.Stage.World.TemporaryCache.SetData("AutoReplay", fullAuto.Visible);
            base.Stage.World.TemporaryCache.SetData("GoOnAfterLoss", fullLossIcon.Visible);
        }

        /// <summary>
        /// Showing places the box at Global.Master.Bottom minus the holder's Y and slides it to Y
        /// 80. This runs only when the box is hidden, so a visible box is not restarted. Hiding
        /// slides it back to that start position and sets it invisible when the tween completes.
        /// </summary>
        private void ShowGoOnAfterLoss(bool show)
        {
            if (show)
            {
                if (!mc_afterLossCheckBox.Visible)
                {
                    mc_afterLossCheckBox.Y = Global.Master.Bottom - mc_continuosPlayHolder.Y;
                    mc_afterLossCheckBox.Visible = true;
                    TweenMax.To(mc_afterLossCheckBox, 100, new { delay = 0, Y = 80 });
                }
            }
            else
            {
                float yPos = Global.Master.Bottom - mc_continuosPlayHolder.Y;
                TweenMax.To(mc_afterLossCheckBox, 100, new { delay = 0, Y = yPos, onComplete = new TweenDelegate(OnCompleteCheckBoxAnimation) });
            }
        }

        /// <summary>
        /// Tween completion callback for the slide-out, so the box disappears only after it has
        /// moved away.
        /// </summary>
        private void OnCompleteCheckBoxAnimation(ITween tween, object param)
        {
            mc_afterLossCheckBox.Visible = false;
        }

        /// <summary>
        /// Returns early when Root or Stage is gone, meaning the menu is no longer attached. The
        /// success path leaves the throbber transaction open, while every other path ends
        /// "TeamSelectionStartBattle" before showing feedback.
        /// </summary>
        private void PlayLevelCallback(Game.StartMissionResult obj)
        {
            if (Root == null || base.Stage == null)
            {
                return;
            }

            if (obj == null || obj == null)
            {
                Root.GetControl<Throbber>().TransactionEnd("TeamSelectionStartBattle");
                Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null);
                return;
            }
            Game.StartMissionResult response = obj;
            if (obj.SubStatus == Game.StartMissionStatus.Success)
            {
                Root.GetBridge<SoundBridge>().StopVOSFX();
                Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_battle");
                TutorialBridgeRef.DispatchExitView(ViewId);
                Root.GetBridge<SoundBridge>().RemoveReverbOverride();
            }
            else
            {
                Root.GetControl<Throbber>().TransactionEnd("TeamSelectionStartBattle");
                if (response.SubStatus == Game.StartMissionStatus.NotEnoughEnergy)
                {
                    // The energy currency defaults to "Energy". Arena and Rivals use "EnergyPVP",
                    // and a Mission whose ScenarioID is "10" uses "EnergySNK". That id picks which
                    // out-of-energy popup opens.
                    string currencyId = "Energy";

                    switch (GameplayBridge.LevelType)
                    {
                        case LevelType.Arena:
                        case LevelType.Rivals:
                        currencyId = "EnergyPVP";
                        break;
                        case LevelType.Mission:
                        if (GameplayBridge.ScenarioID == "10")
                        {
                            currencyId = "EnergySNK";
                        }
                        break;
                    }

                    NotEnoughCurrencyPopUp notEnoughEnergy = new NotEnoughCurrencyPopUp(currencyId, base.MenuStack, null, Root)
                    {
                        Name = "mc_notEnoughEnergy"
                    };
                    Root.LayerPopUps.AddChild(notEnoughEnergy);
                    notEnoughEnergy.Show();
                    return;
                }
                if (response.SubStatus == Game.StartMissionStatus.SSNoShards)
                {
                    NotEnoughCurrencyPopUp notEnoughSpeedShards = new NotEnoughCurrencyPopUp("SpeedShard", base.MenuStack, null, Root)
                    {
                        Name = "mc_notEnoughSpeedShards"
                    };
                    Root.LayerPopUps.AddChild(notEnoughSpeedShards);
                    notEnoughSpeedShards.Show();
                    return;
                }
                // Unavailable is treated as arena maintenance only in Arena mode. In other modes
                // it falls through to the generic error alert.
                if (Root.ActiveGameMode == RootManager.MenuGameMode.Arena && response.SubStatus == Game.StartMissionStatus.Unavailable)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.error_arena_closed_maintenance_body", "menu.error_arena_closed_maintenance_title", "menu.common_btn_ok", "menu.common_btn_cancel", OnArenaClosedHandler, false, false, null);
                    return;
                }
                if (response.SubStatus == Game.StartMissionStatus.FailedToRetreiveOpponent)
                {
                    // The opponent is looked up by the current UniqueID, first in the arena list
                    // and then in the revenge list, if the first gives no match or is null. The
                    // rebuilt VO replaces the preselected opponent and SetOpponent redraws it. The
                    // Arena menu is then marked stale, an alert is shown and this menu is popped.
                    _pvpBridge.PreSelectedOpponent = _pvpBridge.CreateOpponentVO(Root.Profile.ArenaOpponentList?.FirstOrDefault(x => x.FedId == _pvpBridge.PreSelectedOpponent.UniqueID) ?? Root.Profile.GetRevengeOpponentList()?.FirstOrDefault(x => x.FedId == _pvpBridge.PreSelectedOpponent.UniqueID));
                    SetOpponent();

                    Arena.Arena arenaMenu = base.MenuStack.GetMenuByType<Arena.Arena>();
                    if (arenaMenu != null)
                    {
                        arenaMenu.IsDataUpToDate = false;
                    }
                        
                    Root.GetControl<GenericAlert>().Alert("menu.error_arena_outdated_opponent_body", "menu.error_arena_outdated_opponent_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null);

                    base.MenuStack.Pop();
                    return;
                }
                
                if (response.SubStatus == Game.StartMissionStatus.HeroInventoryFull)
                {
                    Root.ChampionInventoryFullAlert();
                    return;
                }
                
                if (response.SubStatus == Game.StartMissionStatus.GearInventoryFull)
                {
                    Root.GearInventoryFullAlert();
                    return;
                }
                
                // An already-completed mission alerts the player and unwinds the menu stack back
                // to the root class.
                if (response.SubStatus == Game.StartMissionStatus.AlreadyCompleted)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.error_mission_already_completed_body", "menu.error_mission_already_completed_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null);
                    base.MenuStack.PopAllAbove(Root.RootClass);
                    return;
                }
                // Any sub-status not matched above falls back to the generic unknown-transaction
                // alert.
                Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null);
            }
        }

        /// <summary>
        /// Runs after the arena-maintenance alert. It unwinds to the root menu and pushes
        /// MobaModeSelection, and does nothing if Root is gone or the stack is null.
        /// </summary>
        private void OnArenaClosedHandler(object sender, PopUpAnswer args)
        {
            if (Root == null)
            {
                return;
            }
            MenuStack stack = base.MenuStack;
            stack?.PopAllAbove(Root.RootClass);
            stack?.Push(typeof(MobaModeSelection));
        }

        /// <summary>
        /// An idx of -1 lets list_team pick a slot. The returned index can still be -1, and then
        /// the animation and leader assignment are skipped. An explicit idx places the champion
        /// with AddChampionAt.
        /// </summary>
        private void AddChampionToTeam(ChampionVO champion, TeamSelectionChampionPortrait originalItem, int idx = -1)
        {
            if (idx < 0)
            {
                // -1 -> Automatically find a suitable slot
                idx = list_team.AddChampion(champion);
            }
            else
            {
                list_team.AddChampionAt(champion, idx);
            }

            // Play Champ's Voice when added to battle team
            if (PlayVo)
            {
                Root.GetBridge<SoundBridge>().StopVOSFX();
                // The voice id is the champion's Group lowercased with spaces removed. For
                // example, Group "Fire Mage" gives "vo_firemage_rt_select".
                Root.GetBridge<SoundBridge>().PlayVO($"vo_{champion.Group.ToLower().Replace(" ", string.Empty)}_rt_select");
            }

            // Play badass addition anim
            if (idx != -1)
            {
                ChampionPortraitItem championPortrait = list_team.GetItem(idx);

                if (championPortrait != null)
                {
                    // If this is the leader, scales up properly as it will be leader by default
                    championPortrait.ScaleX = 1f + ( idx == 0 ? 0.25f : 0f);
                    // The start scale is 1.25 for slot 0 and 1 for other slots. A yoyo tween then
                    // pulses the portrait once, while a Back-eased From tween grows it from 0.8.
                    championPortrait.ScaleY = 1f + ( idx == 0 ? 0.25f : 0f);

                    TweenMax.To(championPortrait, 30, new { ScaleX = 0.15f, ScaleY = 0.15f, repeat = 1, yoyo = true, throwBehaviorToTween = true });
                    TweenMax.From(championPortrait, 60, new { ScaleX = 0.8f, ScaleY = 0.8f, ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Back.EaseOut) });
                }
            }

            // if this is the fake rep, mark it as selected
            if (originalItem != null)
            {
                originalItem.IsSelected = true;
            }

            // Update Leader Skill if Necessary
            if (champion.HasLeaderSkill)
            {
                // The first leader-skill champion added while no leader is set becomes the leader,
                // and its portrait is flagged. TotalLeaders is recounted over non-null champions
                // only when the added champion has a leader skill.
                if (TeamLeaderIndex < 0 && idx != -1)
                {
                    TeamLeaderIndex = idx;
                    TeamSelectionChampionPortrait item = list_team.GetItemByDataIndex(idx) as TeamSelectionChampionPortrait;
                    if (item != null)
                    {
                        item.IsLeader = true;
                    }
                }

                TotalLeaders = list_team.Champions.Count(x => x != null && x.HasLeaderSkill);
            }

            // Refresh Battle State
            RefreshBattleState();

            // RefreshBattleState runs before RefreshContinuosPlay because it sets the visibility
            // and lock flags that RefreshContinuosPlay reads.
            RefreshLeaderSkill();

            RefreshCapacities();

            RefreshContinuosPlay();
        }

        /// <summary>
        /// The removed champion and its former slot go to CheckForNewLeader before the refreshes,
        /// so RefreshLeaderSkill reflects any leader change it makes. The refresh order matches
        /// AddChampionToTeam.
        /// </summary>
        private void RemoveChampionFromTeam(ChampionVO champion, TeamSelectionChampionPortrait originalItem)
        {
            int removedIdx = list_team.RemoveChampion(champion);

            // Update Leader Skill if Necessary
            CheckForNewLeader(champion, removedIdx);

            // If it's the fake rep, unselect it
            if (originalItem != null)
            {
                originalItem.IsSelected = false;
            }

            // Refresh Battle State
            RefreshBattleState();

            RefreshLeaderSkill();

            RefreshCapacities();

            RefreshContinuosPlay();
        }
        #endregion Private Method
    }
}
