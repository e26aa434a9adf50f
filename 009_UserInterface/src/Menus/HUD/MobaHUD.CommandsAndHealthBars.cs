/*
 * Drives the MOBA match HUD: attack button sizing, the enlarged minimap and quick chat screens,
 * team command pings, kill, score and reward events, and the floating health bars over characters.
 * Health bars are pooled. HealthBarRegisterHandler takes a bar from _healthBarsPool or creates
 * one, fills it, and files it in _healthBarsByGO under its owner. HealthBarUpdateHandler finds the
 * bar by owner on each update, and unregistering clears it and returns it to the pool. OnUpdate
 * moves the state from InitRun to PlayRun once the local player's faction is known, and OnDraw
 * refreshes portraits, XP and buff icons only during play states.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Sound;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using static Game.PlayerProfileComponent;
using static Game.SkillComponent;
using static Game.HudComponent;
using static Game.HudHealthBarsComponent;

namespace UserInterface.Menus.HUD
{

    public partial class MobaHUD : HUD, IFastAccess
    {

        /// <summary>
        /// On a press of one of the three attack buttons, enlarges the pressed button and shrinks
        /// the others. Pressing the main button restores the default sizes (1, 0.5, 0.5) and starts
        /// no timer. Pressing the minion or building button makes it 0.7, the main button 0.8 and
        /// the other small button 0.5, then starts a 3000 tween that puts the default sizes back
        /// when it completes.
        /// </summary>
        private void AttackTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // A reset still pending from an earlier press is killed first, so it cannot fire later
            // and undo the layout this press sets.
            if (this.tween_resetAdvancedBtns != null)
            {
                this.tween_resetAdvancedBtns.Kill();
                this.tween_resetAdvancedBtns = null;
            }
            if (sender == this.btn_attack)
            {
                this.btn_attack.ScaleX = 1f;
                this.btn_attack.ScaleY = 1f;
                this.btn_attackMinion.ScaleX = 0.5f;
                this.btn_attackMinion.ScaleY = 0.5f;
                this.btn_attackBuilding.ScaleX = 0.5f;
                this.btn_attackBuilding.ScaleY = 0.5f;
                return;
            }
            if (sender == this.btn_attackMinion)
            {
                this.btn_attackMinion.ScaleX = 0.7f;
                this.btn_attackMinion.ScaleY = 0.7f;
                this.btn_attack.ScaleX = 0.8f;
                this.btn_attack.ScaleY = 0.8f;
                this.btn_attackBuilding.ScaleX = 0.5f;
                this.btn_attackBuilding.ScaleY = 0.5f;
                // The tween changes no properties and only sets onComplete, so it works as a
                // timer. It is kept in tween_resetAdvancedBtns so the next press can cancel it.
                this.tween_resetAdvancedBtns = TweenLite.To(this, 3000, new TweenLiteArgs
                {
                    onComplete = this.OnAdvancedBtnsReset
                });
                return;
            }
            if (sender == this.btn_attackBuilding)
            {
                this.btn_attackBuilding.ScaleX = 0.7f;
                this.btn_attackBuilding.ScaleY = 0.7f;
                this.btn_attackMinion.ScaleX = 0.5f;
                this.btn_attackMinion.ScaleY = 0.5f;
                this.btn_attack.ScaleX = 0.8f;
                this.btn_attack.ScaleY = 0.8f;
                this.tween_resetAdvancedBtns = TweenLite.To(this, 3000, new TweenLiteArgs
                {
                    onComplete = this.OnAdvancedBtnsReset
                });
            }
        }

        /// <summary>
        /// Sets the same default sizes as the main-button branch of AttackTouchBeginHandler.
        /// </summary>
        private void OnAdvancedBtnsReset(ITween tween, object param)//두 조그만 공격버튼 우그러진 상태로 리셋
        {
            this.btn_attack.ScaleX = 1f;
            this.btn_attack.ScaleY = 1f;
            this.btn_attackMinion.ScaleX = 0.5f;
            this.btn_attackMinion.ScaleY = 0.5f;
            this.btn_attackBuilding.ScaleX = 0.5f;
            this.btn_attackBuilding.ScaleY = 0.5f;
        }

        /// <summary>
        /// Runs every tick but acts only in InitRun, and only once the local player and its faction
        /// exist. Switching to PlayRun at the end makes this setup run once.
        /// </summary>
        private void OnUpdate(ITween tween, object param)
        {
            MobaHUDStates currentState = this._currentState;
            if (currentState == MobaHUDStates.InitRun && this._multiplayerComponent != null)
            {
                PlayerComponent myPlayer = this._multiplayerComponent.MyPlayer;
                if (((myPlayer != null) ? myPlayer.Faction : null) != null)
                {
                    this._myPlayerComponent = this._multiplayerComponent.MyPlayer;
                    if (this._myPlayerComponent == null)
                    {
                        this._myPlayerComponent = this.GetMyPlayerComponent();
                    }
                    // The minimap is turned to match the local side: a faction named "Enemy" gives
                    // an offset of -90, and any other name gives 90.
                    this.mc_miniMap.RotationOffset = ((this._myPlayerComponent.Faction.Name == "Enemy") ? -90 : 90);
                    this._currentState = MobaHUDStates.PlayRun;
                }
            }
        }

        /// <summary>
        /// Refreshes, on each draw, the HUD parts that follow live match data.
        /// </summary>
        private void OnDraw(ITween tween, object param)
        {
            // This relies on the enum order: every state of the play phase, PlayStart through PlayEnd,
            // counts as in play.
            if (this._currentState >= MobaHUDStates.PlayStart && this._currentState <= MobaHUDStates.PlayEnd)
            {
                RefreshPortraits();
                RefreshPlayersXp();
                // Passes nulls because these refreshes are also used as tween callbacks. The
                // arguments are not needed when they are called directly.
                OnRefreshBuffs(null, null);
                OnRefreshDebuffsChanneling(null, null);
            }
        }

        /// <summary>
        /// Only bars that are both visible and showing buff icons refresh their buff data. The base
        /// class refresh then runs after them.
        /// </summary>
        protected override void OnRefreshBuffs(ITween tween = null, object param = null)
        {
            foreach (KeyValuePair<GameObject, HUDHealthBar> keyValuePair in this._healthBarsByGO)
            {
                HUDHealthBar healthBar = keyValuePair.Value;
                if (healthBar.Visible && healthBar.BuffsVisible)
                {
                    healthBar.RefreshBuffsData();
                }
            }
            base.OnRefreshBuffs(tween, param);
        }

        /// <summary>
        /// Shows a ping received from PingComponent on the minimap, using the ping type and
        /// position carried by the event.
        /// </summary>
        private void MOBAPingEventHandler(object sender, PingComponent.MOBAPingEventArgs e)
        {
            this.mc_miniMap.ShowPing(e.PingType, e.PingPosition);
        }

        /// <summary>
        /// Opens the minimap only while _pingLimit is above zero, and this handler does not change
        /// that count. The map is doubled in scale, the ping button is hidden, and the full-screen
        /// backdrop that closes the map is shown.
        /// </summary>
        private void PingTouchEndHandler(object sender, TouchEventArgs touchEvent)//핑 누르면 미니맵 커짐
        {
            if (this._pingLimit > 0)
            {
                this.mc_miniMap.ScaleX = 2f;
                this.mc_miniMap.ScaleY = 2f;
                this.mc_miniMap.UpdateAnchorBound();
                this.mc_miniMap.UpdateLayout();
                this.btn_ping.Visible = false;
                this.mc_minimapScreen.Visible = true;
                // This handler is added every time the map opens. It is removed first so it is
                // attached only once however often the map opens.
                this.mc_miniMap.HitZone.TouchEnd -= this.MinimapTouchEndHandler;
                this.mc_miniMap.HitZone.TouchEnd += this.MinimapTouchEndHandler;
                // The hit zone is registered again as a touch target after the scale and layout
                // change.
                base.RegisterTouchMapTarget(this.mc_miniMap.HitZone, false, 0);
                PositionUtilities.SetFullScreen(this.mc_minimapScreen, base.Stage, true);
            }
        }

        /// <summary>
        /// Restores the ping allowance to 3. Of the members shown here, only PingTouchEndHandler
        /// reads this value, to decide whether the map may open.
        /// </summary>
        private void OnPingCountReset(ITween tween, object param)
        {
            this._pingLimit = 3;
        }

        /// <summary>
        /// Touching the backdrop undoes PingTouchEndHandler: scale back to 1, ping button shown,
        /// hit zone registered again, backdrop hidden. MinimapTouchEndHandler stays attached to the
        /// hit zone.
        /// </summary>
        private void MinimapScreenTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            this.mc_miniMap.ScaleX = 1f;
            this.mc_miniMap.ScaleY = 1f;
            this.mc_miniMap.UpdateAnchorBound();
            this.mc_miniMap.UpdateLayout();
            this.btn_ping.Visible = true;
            base.RegisterTouchMapTarget(this.mc_miniMap.HitZone, false, 0);
            this.mc_minimapScreen.Visible = false;
        }

        /// <summary>
        /// Closes quick chat when its backdrop is touched, and unregisters each displayed chat item
        /// as a touch target. Each item is cast to InteractiveObject, so an item of another type
        /// throws InvalidCastException.
        /// </summary>
        private void QuickChatScreenTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            this.mc_quickChat.Hide();
            this.mc_quickChatScreen.Visible = false;
            this.mc_quickChat.ChatItems.GetAllDisplayItems().ToList<DisplayObject>().ForEach(delegate (DisplayObject x)
            {
                this.UnregisterTouchMapTarget((InteractiveObject)x);
            });
        }


        /// <summary>
        /// Picking an item runs the same close and unregister steps as touching the backdrop. The
        /// chosen item is not used in this handler.
        /// </summary>
        private void QuickChatItemSelectHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            this.mc_quickChat.Hide();
            this.mc_quickChatScreen.Visible = false;
            this.mc_quickChat.ChatItems.GetAllDisplayItems().ToList<DisplayObject>().ForEach(delegate (DisplayObject x)
            {
                this.UnregisterTouchMapTarget((InteractiveObject)x);
            });
        }

        /// <summary>
        /// Sends an Attack ping at the local character's minimap position. It is sent only when
        /// that character exists and is alive, and only when a PingComponent is present.
        /// _multiplayerComponent must be non-null here, because it is read without a check.
        /// </summary>
        private void CommandsAttackTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this._multiplayerComponent.MyPlayer != null && this._multiplayerComponent.MyPlayer.Character != null && !this._multiplayerComponent.MyPlayer.Character.IsDead)
            {
                Vector2 minimapObjPosByCharacter = this.mc_miniMap.GetMinimapObjPosByCharacter(this._multiplayerComponent.MyPlayer.Character);
                PingComponent pingComponent = this._pingComponent;
                if (pingComponent != null)
                {
                    pingComponent.RequestMinimapPing(MOBAPingType.Attack, minimapObjPosByCharacter);
                }
            }
        }


        /// <summary>
        /// Same checks as the attack command, but the ping type sent is Retreat.
        /// </summary>
        private void CommandsDefenceTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this._multiplayerComponent.MyPlayer != null && this._multiplayerComponent.MyPlayer.Character != null && !this._multiplayerComponent.MyPlayer.Character.IsDead)
            {
                Vector2 minimapObjPosByCharacter = this.mc_miniMap.GetMinimapObjPosByCharacter(this._multiplayerComponent.MyPlayer.Character);
                PingComponent pingComponent = this._pingComponent;
                if (pingComponent != null)
                {
                    pingComponent.RequestMinimapPing(MOBAPingType.Retreat, minimapObjPosByCharacter);
                }
            }
        }

        /// <summary>
        /// Same checks as the attack command, but the ping type sent is Gather.
        /// </summary>
        private void CommandsRallyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this._multiplayerComponent.MyPlayer != null && this._multiplayerComponent.MyPlayer.Character != null && !this._multiplayerComponent.MyPlayer.Character.IsDead)
            {
                Vector2 minimapObjPosByCharacter = this.mc_miniMap.GetMinimapObjPosByCharacter(this._multiplayerComponent.MyPlayer.Character);
                PingComponent pingComponent = this._pingComponent;
                if (pingComponent != null)
                {
                    pingComponent.RequestMinimapPing(MOBAPingType.Gather, minimapObjPosByCharacter);
                }
            }
        }

        private void OnMOBAKillNotificationHandler(CharacterComponent killerCharacter, CharacterComponent deadCharacter)
        {
            // A death whose minimap icon is a gate, door, spawn point or Core pushes no
            // notification and plays no sound.
            bool isStructure = deadCharacter.MinimapIconType == MinimapIconType.MINIMAP_ICON_GATE || deadCharacter.MinimapIconType == MinimapIconType.MINIMAP_ICON_DOOR || deadCharacter.MinimapIconType == MinimapIconType.MINIMAP_ICON_SPAWN_POINT || deadCharacter.MinimapIconType == MinimapIconType.Core;
            if (!isStructure)
            {
                PlayerComponent playerByCharacter = this.GetPlayerByCharacter(deadCharacter);
                // The last flag is true only when the dead character belongs to a player who is
                // the local player. A victim with no owning player gives false.
                this.mc_killNotification.Push(killerCharacter, deadCharacter, killerCharacter.IsPlayer, playerByCharacter != null && playerByCharacter.IsLocalPlayer);

                MinimapIconType minimapIconType = deadCharacter.MinimapIconType;
                switch (minimapIconType)
                {
                    // A destroyed tower plays positive or negative music depending on whether the
                    // killer's faction is allied with the player. A killer without a faction plays
                    // nothing.
                    case MinimapIconType.Tower:
                        {
                            if (killerCharacter.Faction != null)
                            {
                                SoundBridge soundBridge = this._soundBridge;
                                if (soundBridge != null)
                                {
                                    soundBridge.PlayMusic(killerCharacter.Faction.IsAllyWithPlayer() ? "m_ui_moba_tower_destroyed_positive" : "m_ui_moba_tower_destroyed_negative");
                                }
                            }
                            break;
                        }
                    // A jungle boss kill plays its effect whatever the killer's faction is.
                    case MinimapIconType.JungleBoss:
                        {
                            SoundBridge soundBridge = this._soundBridge;
                            if (soundBridge != null)
                            {
                                soundBridge.PlaySFX("sfx_moba_boss_killed");
                            }
                            break;
                        }
                    default:
                        {
                            if (minimapIconType == MinimapIconType.Core)
                            {
                                if (killerCharacter.Faction != null)
                                {
                                    SoundBridge soundBridge = this._soundBridge;
                                    if (soundBridge != null)
                                    {
                                        soundBridge.PlayMusic(killerCharacter.Faction.IsAllyWithPlayer() ? "m_ui_moba_inhibitor_destroyed_positive" : "m_ui_moba_inhibitor_destroyed_negative");
                                    }
                                }
                            }
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Only POS_3 is mapped to a button, so any other position does nothing. The button also
        /// has to be a MobaHUDSkillVfxButton, or the as cast leaves null and nothing happens. An
        /// authorized skill is unlocked, its disabled asset is made fully opaque, and its effect is
        /// played.
        /// </summary>
        private void OnMOBASkillAuthorizedHandler(SkillHudPositionId hudPosition)
        {
            MobaHUDSkillVfxButton mobaHUDSkillVfxButton = null;
            if (hudPosition == SkillHudPositionId.POS_3)
            {
                mobaHUDSkillVfxButton = (this.btn_skill3 as MobaHUDSkillVfxButton);
            }
            if (mobaHUDSkillVfxButton != null)
            {
                mobaHUDSkillVfxButton.AssetDisabled.Alpha = 1f;
                mobaHUDSkillVfxButton.IsLocked = false;
                mobaHUDSkillVfxButton.PlayVFX();
            }
        }

        private void OnMobaRewardEarnedEventHandler(object sender, MobaRewardEventArgs e)
        {
            // A result is requested from the bridge on every reward event, before the arguments
            // are stored.
            this._mobaBridge.GetMobaResult();
            this._mobaRewardArgs = e;
            // The HUD is left only if the game result arrived earlier. Otherwise the reward
            // arguments are only kept in _mobaRewardArgs.
            if (this._gameResultArgs != null)
            {
                if (this._mobaRewardArgs != null && this._mobaRewardArgs.NoRewards)
                {
                    // With no rewards, the score screen opens and receives whether the match was
                    // won. Otherwise the victory or defeat screen opens and receives the reward
                    // arguments.
                    this.ExitHUD(typeof(MobaScore), this._gameResultArgs.GameResult == ResultScreenEventArgs.Result.VICTORY);
                }
                else
                {
                    if (this._gameResultArgs.GameResult == ResultScreenEventArgs.Result.VICTORY)
                    {
                        this.ExitHUD(typeof(MobaVictory), this._mobaRewardArgs);
                    }
                    else
                    {
                        this.ExitHUD(typeof(MobaDefeat), this._mobaRewardArgs);
                    }
                }
            }
        }

        /// <summary>
        /// Updates both score texts, then plays a sound for each side whose score went up since the
        /// last call, so both sounds can play together. Example: stored scores of 2 and 1 with new
        /// scores of 3 and 1 play only the ally sound.
        /// </summary>
        private void OnMOBATeamScoreChanged(int playerScore, int enemyScore)
        {
            this.tf_scoreTeam1.Text = playerScore.ToString();
            this.tf_scoreTeam2.Text = enemyScore.ToString();
            if (this._playerTeamScore < playerScore)
            {
                SoundBridge soundBridge = this._soundBridge;
                if (soundBridge != null)
                {
                    soundBridge.PlaySFX("sfx_moba_scoring_ally");
                }
            }
            if (this._enemyTeamScore < enemyScore)
            {
                SoundBridge soundBridge = this._soundBridge;
                if (soundBridge != null)
                {
                    soundBridge.PlaySFX("sfx_moba_scoring_ennemy");
                }
            }
            // The new scores are stored after the comparisons, so each call is compared against
            // the previous one.
            this._playerTeamScore = playerScore;
            this._enemyTeamScore = enemyScore;
        }

        /// <summary>
        /// Passes the minimap objects and camera rectangle straight on to the minimap control.
        /// </summary>
        private void OnUpdateMiniMap(List<MinimapComponent.MinimapObject> characters, Rect cameraRect)
        {
            this.mc_miniMap.RefreshData(characters);
            this.mc_miniMap.DrawCameraBounds(cameraRect);
        }

        /// <summary>
        /// Left empty, so character info updates change nothing in this HUD.
        /// </summary>
        protected override void CharacterInfoUpdateHandler(object sender, PlayerCharacterInfoUpdateEventArgs e)
        {
        }

        /// <summary>
        /// Does nothing while Root is null. A new registration reuses a pooled bar if one exists
        /// and otherwise creates one. Removal empties and hides the bar and returns it to the pool.
        /// </summary>
        protected override void HealthBarRegisterHandler(object sender, HealthBarRegisterEventArgs e)
        {
            if (this.Root != null)
            {
                if (e.IsNew)
                {
                    HUDHealthBar healthBar;
                    MobaHUDHealthBar mobaHUDHealthBar;
                    // Only new bars are scaled to 0.75, checked for the LOW_END shader define, and
                    // added to the holder at index 0. Pooled bars were created here and are not
                    // removed from the holder when unregistered, so reusing one skips these steps.
                    if (this._healthBarsPool.Count == 0)
                    {
                        healthBar = (mobaHUDHealthBar = new MobaHUDHealthBar(this._combatTextPool));
                        healthBar.CombatTextAnimationComponent = this._combatTextAnimationComponent;
                        healthBar.ScaleX = (healthBar.ScaleY = 0.75f);
                        healthBar.IsLowEndDevice = ColladaFactory.FindShaderDefine("LOW_END");
                        this.mc_healthBarsHolder.AddChildAt(healthBar, 0);
                    }
                    else
                    {
                        // The pooled bar is read through an as cast, so both variables point to
                        // the same object.
                        healthBar = (mobaHUDHealthBar = (UserInterface.Utilities.ListUtilities.Pop(this._healthBarsPool) as MobaHUDHealthBar));
                    }
                    // Only characters owned by a player get a name, XP and level. For any other
                    // owner, a name left by an earlier use of a pooled bar is cleared.
                    PlayerComponent playerByCharacter = this.GetPlayerByCharacter(e.Owner.GetComponent<CharacterComponent>());
                    if (playerByCharacter != null)
                    {
                        mobaHUDHealthBar.PlayerName = LocalizationManager.ApplyFontAsLengthEncode(playerByCharacter.PlayerDisplayName);
                        mobaHUDHealthBar.XpPercent = playerByCharacter.XPRatioToNextLevel;
                        mobaHUDHealthBar.CharacterLevel = playerByCharacter.Level;
                    }
                    else
                    {
                        mobaHUDHealthBar.PlayerName = null;
                    }
                    healthBar.Name = "mc_healthBar_" + e.Owner.Name;
                    // Health and shield are shown as one bar. Example: health 300, shield 100, max
                    // health 500, shield max 200 gives a total of 400 out of 700.
                    float healthAndShield = e.UpdateInfo.HealthAmount + e.UpdateInfo.ShieldAmount;
                    float maxHealthAndShield = e.UpdateInfo.MaxHealth + e.UpdateInfo.ShieldMax;
                    IDamageable damageable = e.UpdateInfo.Damageable;
                    CharacterComponent cc = damageable as CharacterComponent;
                    // The role starts as Neutral, and a faction that is neither allied nor hostile
                    // keeps it Neutral. A damageable with no faction skips the restyling entirely.
                    CharacterRole characterRole = CharacterRole.Neutral;
                    bool flag2 = cc == null || cc.MinimapIconType == MinimapIconType.Champion;
                    HudHealthBarsComponent.HealthBarType healthBarType = e.UpdateInfo.HealthBarType;
                    if (damageable.Faction != null)//주황색(ally) 이나 적(enemy) 정보를 기반으로 hud healthbar 사진 교환
                    {
                        if (damageable.Faction.IsAllyWithPlayer())
                        {
                            characterRole = CharacterRole.Ally;
                        }
                        else
                        {
                            if (damageable.Faction.IsEnemyTowardsPlayer())
                            {
                                characterRole = CharacterRole.Enemy;
                            }
                        }
                        // RefreshBar runs only when the type or role changed, so a reused bar that
                        // already has the right look is not rebuilt.
                        if (healthBar.CharacterType != healthBarType || healthBar.CharacterRole != characterRole)
                        {
                            healthBar.CharacterType = healthBarType;
                            healthBar.CharacterRole = characterRole;
                            healthBar.RefreshBar();
                        }
                    }
                    // The position modifier is computed once from the first bar and then shared by
                    // every bar. Vector2.Zero marks it as not yet computed.
                    if (this.HealthBarPositionModifier == Vector2.Zero)
                    {
                        this.HealthBarPositionModifier = this.GetPositionModifier(healthBar);
                    }
                    // The top point is raised by a fixed 45 for character bars and 95 for any
                    // other type. Example: a scaled screen Y of 200 gives 245 for a character bar.
                    Vector2 topPosition = e.UpdateInfo.HealthBarScreenPos * this.HealthBarPositionModifier;
                    topPosition.Y += ((healthBarType == HudHealthBarsComponent.HealthBarType.CHARACTER) ? 45 : 95);
                    healthBar.PositionOfTop = topPosition;
                    healthBar.PositionOfBottom = e.UpdateInfo.CharacterScreenPos * this.HealthBarPositionModifier;
                    healthBar.BuffsVisible = e.BuffIconsVisible;
                    // When the current total is above the maximum, the three percentages keep
                    // whatever values the bar already had. In the 400 of 700 example, the shield
                    // share is about 0.143 and the fill is about 0.571.
                    if (maxHealthAndShield >= healthAndShield)
                    {
                        healthBar.PercentOfShield = e.UpdateInfo.ShieldAmount / maxHealthAndShield;
                        healthBar.ChippedPercent = healthAndShield / maxHealthAndShield;
                        healthBar.Percent = healthAndShield / maxHealthAndShield;
                    }
                    mobaHUDHealthBar.XpPercent = 0f;
                    // The notch sizes are stored so that HealthBarUpdateHandler can work out the
                    // counts again later. The count is the maximum divided by the size. Example:
                    // 700 with large notches of 100 and small notches of 25 gives 7 and 28.
                    healthBar.AmountPerSmallNotch = e.SmallNotches;
                    healthBar.AmountPerLargeNotch = e.LargeNotches;
                    healthBar.LargeNotches = maxHealthAndShield / e.LargeNotches;
                    healthBar.SmallNotches = maxHealthAndShield / e.SmallNotches;
                    healthBar.RefreshNotches();
                    healthBar.Element = ((cc != null) ? cc.Element : Element.Count);
                    if (healthBar.BuffsVisible && e.UpdateInfo.BuffsToUpdate != null)
                    {
                        healthBar.BuffComponent = e.UpdateInfo.BuffsToUpdate;
                    }
                    if (e.UpdateInfo.CombatTexts != null && e.UpdateInfo.CombatTexts.Count > 0)
                    {
                        // Texts with the same type whose text equals an earlier one's text are
                        // merged into that earlier entry by raising its StackNum. Three identical
                        // damage texts become one entry stacked twice. The earlier entry is the
                        // same object taken from the event's list, so that object is changed too.
                        List<CombatText> list = new List<CombatText>();
                        using (List<CombatText>.Enumerator enumerator = e.UpdateInfo.CombatTexts.GetEnumerator())
                        {
                            while (enumerator.MoveNext())
                            {
                                CombatText newText = enumerator.Current;
                                CombatText combatText = list.Find((CombatText x) => x.Type == newText.Type && x.Text == newText.Text);
                                if (combatText != null)
                                {
                                    combatText.StackNum++;
                                }
                                else
                                {
                                    list.Add(newText);
                                }
                            }
                        }
                        healthBar.AddCombatTexts(list);
                    }
                    // Dictionary.Add throws ArgumentException if this owner is registered again
                    // before being unregistered.
                    this._healthBarsByGO.Add(e.Owner, healthBar);
                    // The level display is shown only for champions that are not jungle creeps.
                    // Meters are hidden first, and only character bars fill them.
                    mobaHUDHealthBar.AssetLevelHolder.Visible = (cc != null && cc.IsChampion && !cc.IsJungleCreep);
                    healthBar.MeterVisible = false;
                    if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.CHARACTER)
                    {
                        healthBar.UpdateMeters(e.UpdateInfo.MetersToUpdate);
                        return;
                    }
                }
                else
                {
                    // An owner with no registered bar is ignored. The bar is emptied and hidden
                    // but stays in the holder, ready for HealthBarRegisterHandler to reuse.
                    HUDHealthBar hudhealthBar;
                    this._healthBarsByGO.TryGetValue(e.Owner, out hudhealthBar);
                    if (hudhealthBar != null)
                    {
                        hudhealthBar.BuffComponent = null;
                        this._healthBarsByGO.Remove(e.Owner);
                        this._healthBarsPool.Add(hudhealthBar);
                        hudhealthBar.Clear();
                        hudhealthBar.Visible = false;
                        MobaHUDHealthBar mobaHUDHealthBar = hudhealthBar as MobaHUDHealthBar;
                        // The name is cleared only on the context's executing thread. Otherwise it
                        // stays until the next registration, which always sets PlayerName again.
                        if (mobaHUDHealthBar.PlayerName != null && GameApplication.Instance.Context.IsOnExecutingThread)
                        {
                            mobaHUDHealthBar.PlayerName = null;
                        }
                    }
                }
            }
        }

        protected override void HealthBarUpdateHandler(object sender, HealthBarInfoChangedEventArgs e)  //체력바 최근에 정보 업데이트 할다
        {
            HUDHealthBar hudhealthBar;
            // Updates arriving for owners that are not registered are ignored.
            if (this._healthBarsByGO.TryGetValue(e.Owner, out hudhealthBar))
            {
                MobaHUDHealthBar mobaHUDHealthBar = hudhealthBar as MobaHUDHealthBar;
                IDamageable damageable = e.UpdateInfo.Damageable;
                CharacterComponent characterComponent = damageable as CharacterComponent;
                // A champion counts as visible whenever it has a damageable. Anything else follows
                // the event's HealthBarVisible flag. The rest of the body runs only when the bar
                // is visible.
                bool shouldShow = damageable != null && (characterComponent != null && characterComponent.IsChampion || e.HealthBarVisible);
                if (hudhealthBar.Visible != shouldShow)
                {
                    hudhealthBar.Visible = shouldShow;
                }
                if (hudhealthBar.Visible)
                {
                    HudHealthBarsComponent.HealthBarType healthBarType = e.UpdateInfo.HealthBarType;
                    // The role here comes from the update info, while registration works it out
                    // from the faction. A change of role or type restyles the bar and resets the
                    // level display and the meters.
                    if (hudhealthBar.CharacterType != healthBarType || hudhealthBar.CharacterRole != e.UpdateInfo.CharacterRole)
                    {
                        hudhealthBar.CharacterType = healthBarType;
                        hudhealthBar.CharacterRole = e.UpdateInfo.CharacterRole;
                        hudhealthBar.RefreshBar();
                        mobaHUDHealthBar.AssetLevelHolder.Visible = (characterComponent != null && characterComponent.IsChampion && !characterComponent.IsJungleCreep);
                        hudhealthBar.MeterVisible = false;
                    }
                    float healthAndShield = e.UpdateInfo.HealthAmount + e.UpdateInfo.ShieldAmount;
                    float maxHealthAndShield = e.UpdateInfo.MaxHealth + e.UpdateInfo.ShieldMax;
                    Vector2 healthBarPositionModifier = this.HealthBarPositionModifier;
                    // This uses the modifier computed during registration. The same 45 or 95 raise
                    // applies here.
                    Vector2 topPosition = e.UpdateInfo.HealthBarScreenPos * this.HealthBarPositionModifier;
                    topPosition.Y += ((healthBarType == HudHealthBarsComponent.HealthBarType.CHARACTER) ? 45 : 95);
                    hudhealthBar.PositionOfTop = topPosition;
                    hudhealthBar.PositionOfBottom = e.UpdateInfo.CharacterScreenPos * this.HealthBarPositionModifier;
                    hudhealthBar.BuffsVisible = e.BuffIconsVisible;
                    // The element marker is hidden on every update.
                    hudhealthBar.ElementVisible = false;
                    if (maxHealthAndShield >= healthAndShield)
                    {
                        hudhealthBar.PercentOfShield = e.UpdateInfo.ShieldAmount / maxHealthAndShield;
                        hudhealthBar.ChippedPercent = healthAndShield / maxHealthAndShield;
                        hudhealthBar.Percent = healthAndShield / maxHealthAndShield;
                    }
                    // Notch counts use the sizes stored at registration, so a change in the
                    // maximum changes the count. Example: a maximum that grows from 700 to 800
                    // with a size of 100 goes from 7 large notches to 8.
                    hudhealthBar.LargeNotches = maxHealthAndShield / hudhealthBar.AmountPerLargeNotch;
                    hudhealthBar.SmallNotches = maxHealthAndShield / hudhealthBar.AmountPerSmallNotch;
                    hudhealthBar.RefreshNotches();
                    hudhealthBar.ChannelingRemainingRatio = e.UpdateInfo.ChannelingTime;
                    hudhealthBar.Visible = e.HealthBarVisible;
                    hudhealthBar.DebugText = e.UpdateInfo.DebugText;
                    if (hudhealthBar.BuffsVisible && e.UpdateInfo.BuffsToUpdate != null)
                    {
                        hudhealthBar.BuffComponent = e.UpdateInfo.BuffsToUpdate;
                    }
                    if (e.UpdateInfo.CombatTexts != null && e.UpdateInfo.CombatTexts.Count > 0)
                    {
                        // These texts are added as they arrive, without the merging into stacks
                        // that registration does.
                        hudhealthBar.AddCombatTexts(e.UpdateInfo.CombatTexts);
                    }
                    if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.CHARACTER)
                    {
                        hudhealthBar.UpdateMeters(e.UpdateInfo.MetersToUpdate);
                        return;
                    }
                    // Bars that are not character bars always have their meters hidden.
                    hudhealthBar.MeterVisible = false;
                }
            }
        }
    }
}
