/*
 * Keeps the HUD's floating health bars, boss bars, champion portraits, skill buttons, combo
 * counter, screen fades and end-of-mission flow in step with gameplay by handling incoming
 * gameplay events. Each handler reads its event arguments and pushes values onto controls held in
 * fields shared with the rest of the HUD partial class, such as the health bar map keyed by game
 * object, the portrait map keyed by spawn info, and the six skill buttons. Health values are
 * turned into 0–1 ratios over health plus shield before they are drawn. The result path runs from
 * ShowResultScreenHandler either to an alert answered by ShowResultScreenTimeoutCallback or to a
 * transition whose skip handler picks the exit result.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Util;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tracking;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.Guild;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;
using HUDHealthBar = UserInterface.Menus.HUD.Controls.HUDHealthBar;

#endregion

namespace UserInterface.Menus.HUD
{
    public partial class HUD : MenuBase, IFastAccess
    {
        /// <summary>
        /// Detaches a bar from its holder and returns it to the pool for later reuse.
        /// HealthBarVisible is reset to true before pooling, so a bar taken from the pool starts
        /// with it set, while Visible stays false until the bar is taken again.
        /// </summary>
        protected void RemoveHealthBar(HUDHealthBar healthBar)
        {
            mc_healthBarsHolder.RemoveChild(healthBar);

            healthBar.HealthBarVisible = true;

            _healthBarsPool.Add(healthBar);
            healthBar.Clear();
            healthBar.Visible = false;
        }

        /// <summary>
        /// Redraws the bar linked to the event's owner. For neutral characters other than guild war
        /// soul pieces, it also redraws the boss bar at the event's index. Owners with no entry in
        /// the health bar map get no bar update here, though the guardian escort display is still
        /// refreshed.
        /// </summary>
        protected virtual void HealthBarUpdateHandler(object sender, HealthBarInfoChangedEventArgs e)
        {
            // Shield counts as extra health: with 800 health, 200 shield, max 1000 and shield max
            // 500, the fill is 1000/1500 ≈ 0.67 and the shield part is 200/1500 ≈ 0.13.
            float totalValue = e.UpdateInfo.HealthAmount + e.UpdateInfo.ShieldAmount;
            float totalMaxValue = e.UpdateInfo.MaxHealth + e.UpdateInfo.ShieldMax;
            float witheredPercent = 1f;

            // Damageable goes through a direct cast, so it has to be a CharacterComponent or the
            // cast throws.
            Game.Stats stats = ((CharacterComponent)e.UpdateInfo.Damageable).Stats.GetCalculatedStats(CalculatedStatLevel.Combat);
            if (stats != null)
            {
                // Withered share is the part of combat stat health that is no longer in MaxHealth:
                // combat health 1000 with MaxHealth 750 gives 0.25. With no calculated stats, the
                // value stays at 1.
                witheredPercent = 1f - (e.UpdateInfo.MaxHealth / stats.Health);
            }

            // The guild war guardian's health also feeds the escort widget, using the same
            // shield-inclusive ratios as the floating bar.
            if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.GuildwarGuardian)
            {
                if (mc_escort != null)
                {
                    mc_escort.HeroID = e.Owner.GetComponent<CharacterComponent>().HeroID;
                    mc_escort.UpdateHealth(totalValue / totalMaxValue, e.UpdateInfo.ShieldAmount / totalMaxValue);
                }
            }

            HUDHealthBar healthbar;
            if (_healthBarsByGO.TryGetValue(e.Owner, out healthbar))
            {
                // A change of type or role restyles the bar once and hides its meters. For neutral
                // bosses, it also sets the boss bar's type, role, portrait and buffs, since this
                // is the only path that sets the portrait.
                if (healthbar.CharacterType != e.UpdateInfo.HealthBarType ||
                    healthbar.CharacterRole != e.UpdateInfo.CharacterRole)
                {
                    healthbar.CharacterType = e.UpdateInfo.HealthBarType;
                    healthbar.CharacterRole = e.UpdateInfo.CharacterRole;
                    healthbar.RefreshBar();

                    healthbar.MeterVisible = false;

                    if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.Neutral &&
                        e.UpdateInfo.CharacterRole != CharacterRole.GuildwarSoulPiece)
                    {
                        HUDBossHealthBar bossHealthbar = GetBossHealthBar(e.UpdateInfo.BossHealthBarIndex);
                        // && binds tighter than ||, so both halves require ShowBossHealthBar: the
                        // bar shows for a boss, or when the event marks the bar visible outside
                        // the boss game mode.
                        bossHealthbar.Visible = RootManager.ShowBossHealthBar && e.UpdateInfo.CharacterRole == CharacterRole.Boss ||
                                                (RootManager.ShowBossHealthBar && e.HealthBarVisible && _gameMode != GameMode.Boss);
                        bossHealthbar.CharacterType = e.UpdateInfo.HealthBarType;
                        bossHealthbar.CharacterRole = e.UpdateInfo.CharacterRole;

                        // These values are overwritten on the same call by the block below, which
                        // runs under the same condition.
                        bossHealthbar.PercentOfShield = 0;
                        bossHealthbar.Percent = e.UpdateInfo.HealthAmount / e.UpdateInfo.MaxHealth;
                        bossHealthbar.WitheredPercent = witheredPercent;

                        bossHealthbar.LoadBossPortrait(e.Owner.GetComponent<CharacterComponent>());

                        if (e.UpdateInfo.BuffsToUpdate != null)
                        {
                            bossHealthbar.RefreshBuffs(e.UpdateInfo.BuffsToUpdate);
                        }
                    }
                }

                if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.Neutral &&
                    e.UpdateInfo.CharacterRole != CharacterRole.GuildwarSoulPiece)
                {
                    HUDBossHealthBar bossHealthbar = GetBossHealthBar(e.UpdateInfo.BossHealthBarIndex);
                    // When health plus shield exceed MaxHealth, the shield fills the whole bar and
                    // health shows what remains: MaxHealth 1000, health 900 and shield 300 give
                    // shield 1 and health 1 - 0.3 = 0.7. Otherwise, health 600 and shield 200 give
                    // health 0.6 with the shield layer reaching 0.8.
                    if (totalValue > e.UpdateInfo.MaxHealth)
                    {
                        bossHealthbar.PercentOfShield = 1f;
                        bossHealthbar.Percent = 1 - e.UpdateInfo.ShieldAmount / e.UpdateInfo.MaxHealth;
                    }
                    else
                    {
                        bossHealthbar.PercentOfShield = e.UpdateInfo.ShieldAmount / e.UpdateInfo.MaxHealth + e.UpdateInfo.HealthAmount / e.UpdateInfo.MaxHealth;
                        bossHealthbar.Percent = e.UpdateInfo.HealthAmount / e.UpdateInfo.MaxHealth;
                    }

                    bossHealthbar.WitheredPercent = witheredPercent;

                    bossHealthbar.BuffsVisible = _gameMode == GameMode.GuildWar || e.BuffIconsVisible; // Temporary fix to force buffs display only on the DPS Bar at the moment in GW because there no generic implementation at the moment available
                    bossHealthbar.IsFocused = e.UpdateInfo.IsFocused;
                    bossHealthbar.Visible = RootManager.ShowBossHealthBar && e.UpdateInfo.CharacterRole == CharacterRole.Boss ||
                                            (RootManager.ShowBossHealthBar && e.HealthBarVisible && _gameMode != GameMode.Boss);
                    bossHealthbar.CharacterComponent = e.UpdateInfo.Damageable as CharacterComponent;
                    bossHealthbar.DebugText = e.UpdateInfo.DebugText;

                    if (e.UpdateInfo.BuffsToUpdate != null)
                    {
                        bossHealthbar.RefreshBuffs(e.UpdateInfo.BuffsToUpdate);
                    }

                    // The tactical mode control moves down by 140 while the boss bar is visible
                    // and back to 0 when it is hidden.
                    mc_tacticalMode.Y = bossHealthbar.Visible ? 140 : 0;
                }

                // Both screen positions are scaled by HealthBarPositionModifier; the top follows
                // the bar anchor and the bottom follows the character.
                healthbar.PositionOfTop = e.UpdateInfo.HealthBarScreenPos * HealthBarPositionModifier;
                healthbar.PositionOfBottom = e.UpdateInfo.CharacterScreenPos * HealthBarPositionModifier;
                // Neutral characters never show buffs on the floating bar.
                healthbar.BuffsVisible = e.BuffIconsVisible && e.UpdateInfo.HealthBarType != HudHealthBarsComponent.HealthBarType.Neutral;
                healthbar.ElementVisible = false;

                // Endured damage is a share of MaxHealth alone, while the shield and fill values
                // are shares of the combined maximum.
                healthbar.EnduredDmgPercent = e.UpdateInfo.DamageEnduredAmount / e.UpdateInfo.MaxHealth;
                healthbar.PercentOfShield = e.UpdateInfo.ShieldAmount / totalMaxValue;
                healthbar.Percent = totalValue / totalMaxValue;
                healthbar.WitheredPercent = witheredPercent;

                // Notch counts come from the combined maximum: 1500 total with 500 per large notch
                // gives 3 large notches.
                healthbar.LargeNotches = totalMaxValue / healthbar.AmountPerLargeNotch;
                healthbar.SmallNotches = totalMaxValue / healthbar.AmountPerSmallNotch;
                healthbar.RefreshNotches();

                healthbar.ChannelingRemainingRatio = e.UpdateInfo.ChannelingTime;
                healthbar.DebugText = e.UpdateInfo.DebugText;

                healthbar.BarHolder.Visible = e.HealthBarVisible;
                healthbar.PlayerName = e.PlayerName;

                // Buffs are handed over only when they are shown and the event carries them;
                // otherwise the bar keeps whatever buff component it already had.
                if (healthbar.BuffsVisible && e.UpdateInfo.BuffsToUpdate != null)
                {
                    healthbar.BuffComponent = e.UpdateInfo.BuffsToUpdate;
                }

                // Combat texts of the same type whose text equals an earlier one's are merged
                // into that earlier entry, whose StackNum goes up. The first item of each
                // group is the event's own object, so its StackNum is changed in place.
                if (e.UpdateInfo.CombatTexts != null && e.UpdateInfo.CombatTexts.Count > 0)
                {
                    List<CombatText> combatTextsToStack = new List<CombatText>();
                    foreach (CombatText combatText in e.UpdateInfo.CombatTexts)
                    {
                        // A match needs both Type and Text to be equal. For example, three "120"
                        // damage texts and one "120" heal text give two entries, and the first
                        // damage entry's StackNum rises by two.
                        CombatText currentCombatText = combatTextsToStack.Find(x => x.Type == combatText.Type && x.Text == combatText.Text);
                        if (currentCombatText != null)
                        {
                            currentCombatText.StackNum++;
                        }
                        else
                        {
                            combatTextsToStack.Add(combatText);
                        }
                    }
                    healthbar.AddCombatTexts(combatTextsToStack);
                }
                
                // Only enemy bars show meters; every other type hides them on each update.
                if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.Enemy)
                {
                    healthbar.UpdateMeters(e.UpdateInfo.MetersToUpdate);
                }
                else
                {

                    healthbar.MeterVisible = false;
                }
            }
        }

        /// <summary>
        /// Sends the lives count to the player or the opponent side of the guild war score,
        /// depending on which faction the event is about.
        /// </summary>
        private void GuildwarLivesChangeHandler(object sender, HudComponent.GuildWarLivesEventArgs e)
        {
            if (e.PlayerFaction)
            {
                mc_guildwarScore.PlayerLives = e.NumberOfLives;
            }
            else
            {
                mc_guildwarScore.OpponentLives = e.NumberOfLives;
            }
        }

        /// <summary>
        /// Plays milestone sounds only when the combo grows past the count shown, then copies the
        /// timer, count and bonus onto the combo text. The text is shown or hidden only when its
        /// visibility actually changes.
        /// </summary>
        private void UpdateCharacterComboEventHandler(object sender, HudComponent.UpdateCharacterComboEventArgs e)
        {
            // A positive value above the shown count guarantees that playComboSfx's loop reaches
            // comboCount by counting up.
            if (mc_comboText.ComboCount < e.ComboValue && e.ComboValue > 0)
            {
                    playComboSfx(e.ComboValue, mc_comboText.ComboCount);
            }

            mc_comboText.Percent = e.TimerRatio;
            mc_comboText.ComboCount = e.ComboValue;
            mc_comboText.DamageBonus = e.DamageBonus;

            if (e.Visible && !mc_comboText.Visible)
            {
                mc_comboText.Show();
            }
            else if (!e.Visible && mc_comboText.Visible)
            {
                mc_comboText.Hide();
            }
        }

        /// <summary>
        /// Walks every count from just above lastComboCount up to comboCount. It plays a sound at
        /// each multiple of 10 up to 90, and past 90 only at multiples of 30. Going from 85 to 125
        /// plays sfx_combo_90 and sfx_combo_120, and skips 100 and 110.
        /// </summary>
        private void playComboSfx(int comboCount, int lastComboCount)
        {
            // The do-while runs at least once and stops only on equality, so comboCount has to be
            // above lastComboCount, which the caller checks.
            do
            {
                lastComboCount++;

                if (lastComboCount % 10 == 0)
                {
                    if (lastComboCount > 90)
                    {
                        if (lastComboCount % 30 == 0)
                        {
                            Root.GetBridge<SoundBridge>().PlaySFX("sfx_combo_" + lastComboCount);
                        }
                    }
                    else
                    {
                        Root.GetBridge<SoundBridge>().PlaySFX("sfx_combo_" + lastComboCount);
                    }
                }
            } while (lastComboCount != comboCount);
        }

        /// <summary>
        /// Pushes a skill's state onto the button at its HUD position. Any exception thrown inside
        /// is caught and ignored.
        /// </summary>
        protected virtual void SkillUpdateHandler(object sender, HudComponent.SkillInfoUpdateEventArgs e)
        {
            try
            {
                HUDSkillButton skillButton = GetSkillButton(e.HudPosition);

                // A missing stage, world or button, or a HUD that has already been exited, ends
                // the update without touching the button.
                if (e == null || Stage == null || Stage.World == null || skillButton == null || HasExitedHUD)
                {
                    return;
                }

                // In sandbox multiplayer the attack button is hidden and gets no further update.
                if (_gameMode == GameMode.SandboxMultiplayer && skillButton == btn_attack)
                {
                    btn_attack.Visible = false;
                    return;
                }

                // Passive skills, the generic passive, skills whose owner has no character, and
                // skills missing from the game database all hide the button.
                if (e.SkillToUpdate == null || e.SkillToUpdate.SkillOwner == null ||
                    e.SkillToUpdate.SkillOwner.GetComponent<CharacterComponent>() == null ||
                    e.SkillToUpdate.SkillType == SkillComponent.Type.Passive ||
                    e.SkillToUpdate.SkillID == "generic_passive" ||
                    e.SkillToUpdate.SkillID == null ||
                    Stage.World.GetGameDatabase() == null ||
                    Stage.World.GetGameDatabase().GetSkillData(e.SkillToUpdate.SkillID) == null)
                {
                    skillButton.Visible = false;
                    return;
                }
                skillButton.Visible = true;

                // Identity, element, tint, icons and VFX are set only on a character switch; the
                // per-frame state below is updated on every call.
                if (e.CharacterSwitch)
                {
                    skillButton.SkillID = e.SkillToUpdate.SkillID;

                    // For the neutral guild war guardian, we override the skill element to make it appear as fire, as well as tint the skill icon.
                    if (e.SkillToUpdate.SkillOwner.Name.Contains("guildwarguardian_neutral"))
                    {
                        skillButton.SkillElement = Element.Fire;
                        skillButton.IsSkillTinted = true;
                    }
                    else
                    {
                        skillButton.SkillElement = e.SkillToUpdate.SkillOwner.GetComponent<CharacterComponent>().Element;
                        // Buttons 4 and 5 are never tinted, whatever the skill data says.
                        skillButton.IsSkillTinted = Stage.World.GetGameDatabase().GetSkillData(e.SkillToUpdate.SkillID).IsTinted &&
                                                    skillButton != btn_skill4 && skillButton != btn_skill5;
                    }

                    // For a Fire character, an autoattack uses skills/default/autoattack_fire.png,
                    // and a skill whose position ToInt() returns 2 uses
                    // skills/default/skill3_fire.png, because the index is shown one-based.
                    if (e.SkillToUpdate.IsAutoAttack())
                    {
                        skillButton.DefaultSkillIcon = "skills/default/autoattack_" + skillButton.SkillElement.ToString().ToLower() + ".png";
                    }
                    else
                    {
                        skillButton.DefaultSkillIcon = "skills/default/skill" + (e.SkillToUpdate.SkillHudPosition.ToInt() + 1) + "_" +
                                                        skillButton.SkillElement.ToString().ToLower() + ".png";
                    }

                    skillButton.SkillIcon = e.SkillToUpdate.IconPath;
                    if (!skillButton.IsIconUpToDate)
                    {
                        // The icon load is not awaited, so it may finish after this handler
                        // returns.
                        MoreAsync.FireAndForgetTask(skillButton.LoadSkillIcon());
                    }
                    skillButton.ClearSkillVFX();
                }

                // A single charge is shown as no charges at all; counts are set only for skills
                // with two or more charges.
                if (e.SkillToUpdate.ChargeCount > 1)
                {
                    skillButton.CurrentChargeCount = e.SkillToUpdate.CurrentChargeCount;
                    skillButton.ChargeCount = e.SkillToUpdate.ChargeCount;
                }
                else
                {
                    skillButton.CurrentChargeCount = 0;
                    skillButton.ChargeCount = 0;
                }

                skillButton.Cooldown = e.SkillToUpdate.EffectiveCooldown;
                skillButton.SetCooldownRemainingRatio(e.SkillToUpdate.CooldownRemainingTimeRatio, e.CharacterSwitch);
                skillButton.MulticastDelayRemainingRatio = e.SkillToUpdate.MulticastDelayRemainingTimeRatio;
                skillButton.ChannelingRemainingRatio = e.SkillToUpdate.ChannelingRemainingTimeRatio;
                // The autoattack marker lights only in tactical mode, and only for an autoattack
                // that is in use or queued.
                skillButton.IsAutoAttackUsed = _hudComponent.IsTacticalModeEnabled() && e.SkillToUpdate.IsAutoAttack() && (e.SkillToUpdate.IsSkillInUse || e.SkillToUpdate.IsQueued);
                skillButton.SkillType = e.SkillToUpdate.SkillType;
                skillButton.IsSkillDisabled = e.SkillToUpdate.IsSkillBlocked;
                skillButton.IsAILocked = e.SkillToUpdate.IsSkillLocked;

                skillButton.ChannelingPercent = e.SkillToUpdate.ChannelingRemainingTimeRatio;
                skillButton.IsDirectionalButton = e.SkillToUpdate.IsDirectionalSkill;
                
                // While the button is being dragged, the cancel display is refreshed to match the
                // new state.
                if (skillButton.IsDragging)
                {
                    skillButton.RefreshCancelDisplay();
                }
            }
            catch (Exception)
            {
            }
        }

        private void SkillMeterUpdateHandler(object sender, HudComponent.SkillMeterUpdateEventArgs e)
        {
            // The result is used directly, so here the position must map to one of the six
            // buttons.
            HUDSkillButton skillButton = GetSkillButton(e.HudPosition);
            skillButton.UpdateSkillVFX(e.MeterToUpdate, e.NumberOfFillsToDisplayHUDVFX);
        }

        /// <summary>
        /// Pulses the button of a skill the AI just used; positions with no button are ignored.
        /// </summary>
        private void SkillUsedByAIHandler(object sender, HudComponent.SkillUsedByAIEventArgs e)
        {
            HUDSkillButton skillButton = GetSkillButton(e.HudPosition);
            if (skillButton != null)
            {
                skillButton.Pulse();
            }
        }

        /// <summary>
        /// Maps each HUD position to its button, and any other value to null. Because the method is
        /// virtual, a derived HUD can return other buttons.
        /// </summary>
        protected virtual HUDSkillButton GetSkillButton(SkillComponent.SkillHudPositionId hudPosition)
        {
            switch (hudPosition)
            {
                case SkillComponent.SkillHudPositionId.Skill1:
                    return btn_skill1;
                case SkillComponent.SkillHudPositionId.Skill2:
                    return btn_skill2;
                case SkillComponent.SkillHudPositionId.Skill3:
                    return btn_skill3;
                case SkillComponent.SkillHudPositionId.Skill4:
                    return btn_skill4;
                case SkillComponent.SkillHudPositionId.Skill5:
                    return btn_skill5;
                case SkillComponent.SkillHudPositionId.Attack:
                    return btn_attack;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Keeps one portrait per spawn info. The first update for a living character creates its
        /// portrait, and later updates refresh health, shield, withering, buffs and guild war
        /// state. On both paths, the potion button's wounded flag is then recomputed and a dead,
        /// selected opponent is deselected.
        /// </summary>
        protected virtual void CharacterInfoUpdateHandler(object sender, HudComponent.PlayerCharacterInfoUpdateEventArgs e)
        {
            // A character without spawn info has no key in the portrait map and is skipped.
            if (e.Character.SpawnInfo == null)
            {
                return;
            }

            HUDChampionPortrait portrait;
            if (!_portraitsByChampion.TryGetValue(e.Character.SpawnInfo, out portrait))
            {
                // Don't create a champion portrait for a character that has died.
                if (e.Character.IsDead)
                {
                    return;
                }
                
                portrait = AddChampionByID(e.Character.SpawnInfo, e.Character);
            }
            else
            {
                CharacterComponent charComp = e.Character;
                HealthComponent health = charComp.Health;
                ShieldComponent shield = charComp.Shield;

                // This uses the same shield-inclusive ratio as the floating bars: health 300 of
                // 600 plus shield 100 of 200 gives a fill of 400/800 = 0.5 and a shield part of
                // 100/800 = 0.125.
                float healthAndShield = health.Amount + shield.ShieldsHPAmount;
                float max = health.Max + shield.ShieldsHPMax;
                
                // Withering works as on the floating bars: combat health 800 with max 600 gives
                // 0.25.
                float witheringPercent = 1f - health.Max / (charComp.Stats.GetCalculatedStats(CalculatedStatLevel.Combat)?.Health ?? 0f);
                // In guild war every revive label is cleared first. Labels come back only in the
                // loop below, when an opponent is alive again while the skill 4 effect is still
                // playing.
                if (_gameMode == GameMode.GuildWar)
                {
                    for(int i=0; i< list_champions.ItemCount; i++ )
                    {
                        ((list_champions.GetItemByDataIndex(i) as HUDChampionPortrait)).ShowReviveLabel(false);
                    }
                    MultiplayerComponent multiplayerComponent = Stage?.World?.GetGlobalComponent<MultiplayerComponent>();
                    if (multiplayerComponent != null && multiplayerComponent.MyPlayer != null)
                    {
                        // Any character other than the local player's own counts as an opponent
                        // here.
                        bool characterIsOpponent = (e.Character != multiplayerComponent.MyPlayer.Character);
                        bool playerIsDead = multiplayerComponent?.MyPlayer?.Character?.IsDead == true;
                        if (characterIsOpponent)
                        {
                            // Skill button 4 holds an effect tied to opponent deaths. It starts
                            // when an opponent's health is not alive, and it is removed once every
                            // champion portrait is alive again or the local player's character is
                            // dead.
                            HUDSkillVfxButton skillButton = (btn_skill4 as HUDSkillVfxButton);
                            if (!health.Alive && !skillButton.IsVfxPlaying)
                            {
                                skillButton.PlayVFX();
                            }
                            else if (health.Alive && skillButton.IsVfxPlaying)
                            {
                                bool removeVfx = true;
                                for (int i = 0; i < list_champions.ItemCount; i++)
                                {
                                    HUDChampionPortrait onePortrait = ((list_champions.GetItemByDataIndex(i) as HUDChampionPortrait));
                                    removeVfx = removeVfx && onePortrait.IsAlive;
                                    onePortrait.ShowReviveLabel(!onePortrait.IsAlive && !onePortrait.IsSelected);
                                }
                                // A player dying usually lead to a chain death of the opponent team. Therefore we need to stop playing the fullscreen vfx as soon as the player is dead.
                                if (removeVfx || playerIsDead)
                                {
                                    skillButton.RemoveVfx();
                                }
                            }       
                        }
                    }  
                }
                if (portrait != null)
                {
                    portrait.GameObject = e.Character.GameObject;

                    float enduredDamage = charComp.DamageEndure?.EnduredDamage ?? 0;  
                    
                    // Endured damage here is divided by the combined maximum, unlike the floating
                    // bars, where it is divided by MaxHealth alone.
                    portrait.UpdateHealth(healthAndShield / max, shield.ShieldsHPAmount / max, enduredDamage / max);
                    portrait.WitheredPercent = witheringPercent;
                    portrait.IsAlive = health.Alive;
                    portrait.RefreshBuffs(charComp.Buff);
                    
                    // The death count is written only when the event carries one, so other updates
                    // keep the last count.
                    if (e.GuildWarDeathCount != null)
                    {
                        portrait.GuildWarDeathCount = (e.GuildWarDeathCount.Value);
                    }
                    OnRefreshBuffs(null, null);
                }
            }

            if (btn_potion != null)
            {
                btn_potion.IsSomeoneWounded = CheckSomeoneWounded();
            }

            // A dead opponent that was selected loses its selection, and the HUD's selected
            // opponent is cleared with it.
            if (!e.Character.Faction.IsPlayerFaction && !portrait.IsAlive && portrait.IsSelected)
            {
                portrait.IsSelected = false;

                _selectedOpponent = null;
            }
        }

        /// <summary>
        /// Fills the next unused slot of the player or opponent list from the character, records it
        /// under its spawn info, and registers it as a touch map target.
        /// </summary>
        protected HUDChampionPortrait AddChampionByID(CharacterSpawnInfo id, CharacterComponent character)
        {
            ListBase playerList = character.Faction.IsPlayerFaction ? list_champions : list_opponents;
            // ItemCount++ yields the old count: with 2 portraits shown, the third is read from
            // index 2 and ItemCount becomes 3.
            HUDChampionPortrait portrait = playerList.GetItemByDataIndex(playerList.ItemCount++) as HUDChampionPortrait;
            portrait.CharacterSpawnInfo = id;
            portrait.HeroID = character.HeroID;
            portrait.Element = character.Element;
            HealthComponent healthComponent = character.Health;
            portrait.IsAlive = healthComponent.Alive;
            portrait.HealthPercent = healthComponent.HealthRatio;
            portrait.GameObject = character.GameObject;
            portrait.RefreshBuffs(character.Buff);
            
            _portraitsByChampion.Add(id, portrait);
            RegisterTouchMapTarget(portrait); // New portrait was created, register on the map

            return portrait;
        }

        /// <summary>
        /// Replaces any existing fade rectangle with a new full-stage one in the event's color. The
        /// alpha tweens from 1 to 0 for a fade in, or from 0 to 1 for a fade out. Duration is given
        /// in seconds and converted, so 0.5 becomes 500 ms.
        /// </summary>
        private void ScreenFadeHandler(object sender, HudComponent.FadeInFadeOutEventArgs e)
        {
            if (mc_fade != null)
            {
                RemoveChild(mc_fade);
            }

            // A fade out hides the combo text and the minimized chat; a fade in refreshes the
            // automode display.
            if (!e.FadeIn)
            {
                if (mc_comboText.Visible)
                {
                    mc_comboText.Hide();
                }

                ShowMinimizedChat = false;
                RefreshMinimizedChatDisplay();
            }
            else
            {
                RefreshAutomodeDisplay();
            }

            mc_fade = UserInterface.Utilities.Draw.DrawRectangle(GlobalToLocal(Stage.StageRect), e.Color.ToColor32().ToARGB());
            mc_fade.Name = "mc_fade";
            mc_fade.Alpha = e.FadeIn ? 1 : 0;

            // When the skip transition button is a child, the rectangle is inserted just below it
            // so the button stays above the fade; otherwise the rectangle is added on top.
            var depth = GetChildIndex(btn_skipTransition);
            if (depth > -1)
            {
                this.AddChildAt(mc_fade, depth);
            }
            else
            {
                this.AddChild(mc_fade);
            }
            // EndCallback travels as the onComplete parameter and is run by FadeCompleteHandler.
            tween_fade = TweenLite.To(mc_fade, (int)(e.Duration * 1000.0f), new TweenLiteArgs { alpha = 1f - mc_fade.Alpha, onComplete = FadeCompleteHandler, onCompleteParams = e.EndCallback });
        }

        /// <summary>
        /// Runs when the fade tween ends. It clears the tween field and invokes the callback if it
        /// is an Action. When the rectangle ended fully transparent, it removes the rectangle and
        /// restores the chat and pause displays.
        /// </summary>
        private void FadeCompleteHandler(ITween tween, object param)
        {
            tween_fade = null;

            if (param != null && param is Action)
            {
                (param as Action)();
            }

            //This was an end fade-out screen
            if (mc_fade?.Alpha == 0)
            {
                RemoveChild(mc_fade);
                mc_fade = null;

                SetMinimizedChatVisibility();
                RefreshPauseDisplay();
            }
        }

        private void ChangeAutomodeAvailabilityHandler(object sender, HudComponent.ChangeAutomodeAvailabilityEventArgs e)
        {
            // The automode button stays locked for as long as the event reports automode as
            // unavailable.
            btn_autoMode.IsLocked = !e.IsAvailable;
        }

        protected virtual void TrackingTimerDisplay(object sender, bool send)
        {
            // Sends the current mission timer value to the tracking bridge as the end of the
            // mission.
            TrackingBridgeRef.DispatchEndMission(tf_timer.Timer);
        }

        /// <summary>
        /// Starts the end-of-mission flow at most once: an exited HUD or a result screen transition
        /// already in progress ends the handler. Timeouts and finished events open alerts; any
        /// other result starts the result screen transition.
        /// </summary>
        protected virtual void ShowResultScreenHandler(object sender, HudComponent.ResultScreenEventArgs e)
        {
            if (HasExitedHUD)
            {
                return;
            }

            if (TransitionTypes.Contains(TransitionType.ResultScreen))
            {
                return;
            }

            // Pause is disabled and the combo text is removed before any branch runs, so the alert
            // paths leave them that way too.
            btn_pause.MouseEnabled = false;
            mc_comboText?.Parent?.RemoveChild(mc_comboText);

            _resultScreenArgs = e;

            DisableTacticalMode();
            // Each champion portrait's content is moved back to its origin before the result is
            // shown.
            for (int i = 0; i < list_champions.ItemCount; i++)
            {
                HUDChampionPortrait portrait = ((list_champions.GetItemByDataIndex(i) as HUDChampionPortrait));
                portrait.Content.X = 0;
                portrait.Content.Y = 0;
            }

            if (e.IsTimeout)
            {
                // The two timeout alerts differ only in the sixth argument, which is false while a
                // tutorial runs and true otherwise. The event args are passed as parameters so the
                // callback can resend them.
                if (TutorialBridgeRef.IsTutorialRunning)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.error_missionResult_timeout_body", "menu.error_missionResult_timeout_title", "menu.error_btn_resend", "menu.common_btn_cancel", ShowResultScreenTimeoutCallback, false, false, null, e);
                }
                else
                {
                    Root.GetControl<GenericAlert>().Alert("menu.error_missionResult_timeout_body", "menu.error_missionResult_timeout_title", "menu.error_btn_resend", "menu.common_btn_cancel", ShowResultScreenTimeoutCallback, true, false, null, e);
                }
            }
            else if (e.IsEventOver)
            {
                // Guild war and other levels share one redirection handler and differ only in
                // their text keys.
                if (GameplayBridge.LevelType == LevelType.GuildWar)
                {
                    Root.GetControl<GenericAlert>().Alert("guildwar.error_war_ended_body", "guildwar.error_war_ended_title", "menu.common_btn_ok", "menu.common_btn_cancel", ArenaEventOverRedirection, false, false, null, Root, true, true, true);
                }
                else
                {
                    Root.GetControl<GenericAlert>().Alert("menu.arena_error_attack_too_late_body", "menu.arena_error_attack_too_late_title", "menu.common_btn_ok", "menu.common_btn_cancel", ArenaEventOverRedirection, false, false, null, Root, true, true, true);
                }
            }
            else
            {
                // The transition ID carries the result, for example ShowResultScreen_VICTORY.
                TransitionID = "ShowResultScreen_" + e.GameResult;
                // Cancelling the transition token runs the skip handler, which unsubscribes itself
                // and exits the HUD.
                _transitionCT.CancellationEvent += ShowResultScreenSkipHandler;

                TransitionTypes.Add(TransitionType.ResultScreen);
                SetInterfaceVisibility();

                Root.GetBridge<SoundBridge>().PushSnapshot("MENU_END_GAME");

                // With animation, a blocker fades to alpha 0.2 over 300 ms and the encounter text
                // names the outcome. Victory uses the level type's complete key, such as
                // hud.hud_arena_complete; an arena lost with the mission timer at or below 0 uses
                // the out-of-time key; anything else uses the failed key. The result screen
                // follows after VictoryAnimationDelay.
                if (e.PlayAnimation)
                {
                    PositionUtilities.SetFullScreen(mc_blocker, Stage, true);
                    mc_blocker.Alpha = 0;
                    mc_blocker.Visible = true;
                    TweenLite.To(mc_blocker, 300, new TweenLiteArgs { alpha = 0.2f });

                    if (e.GameResult == HudComponent.ResultScreenEventArgs.Result.VICTORY)
                    {
                        ShowEncounterText("hud.hud_" + GameplayBridge.LevelType.ToString().ToLower() + "_complete", "sfx_ui_gameplay_objective");
                    }
                    else if (GameplayBridge.LevelType == LevelType.Arena && MissionTimer <= 0.0f)
                    {
                        ShowEncounterText("hud.hud_arena_outoftime");
                    }
                    else
                    {
                        ShowEncounterText("hud.hud_" + GameplayBridge.LevelType.ToString().ToLower() + "_failed");
                    }

                    Tween.DelayedCall(VictoryAnimationDelay, ShowResultScreenDelayedCall, e.GameResult, _transitionCT);
                }
                else
                {
                    ShowResultScreenDelayedCall(e.GameResult);
                }

                // Outside dungeons, the auto skip preference or the cached AutoReplay flag skips
                // the transition straight away.
                if (GameplayBridge.LevelType != LevelType.Dungeon)
                {
                    if (Stage != null && (Stage.World.GetGlobalComponent<GamePreferencesComponent>()?.AutoSkipTransitions == true ||
                                          Stage.World.TemporaryCache.GetData<bool>("AutoReplay", false)))
                    {
                        SkipTransitionTouchEndHandler(null, null);
                    }
                }

                // If the game had been paused, its alert popup is closed so it does not stay over
                // the result.
                if (HasBeenPaused && Root != null)
                {
                    Root.CloseAlertPopup(false);
                }
            }

        }

        /// <summary>
        /// Guild war always exits to the guild war result, whatever the outcome. Elsewhere, victory
        /// exits to Victory and every other result exits to Defeat.
        /// </summary>
        private void ShowResultScreenSkipHandler(object sender, EventArgs e)
        {
            _transitionCT.CancellationEvent -= ShowResultScreenSkipHandler;

            if (GameplayBridge.LevelType == LevelType.GuildWar)
            {
                ExitHUD(typeof(ActionResult.GuildWarResult), _resultScreenArgs);
            }
            else if (_resultScreenArgs.GameResult == HudComponent.ResultScreenEventArgs.Result.VICTORY)
            {
                ExitHUD(typeof(ActionResult.Victory), _resultScreenArgs);
            }
            else
            {
                ExitHUD(typeof(ActionResult.Defeat), _resultScreenArgs);
            }
        }

        /// <summary>
        /// Confirm (the left button) is resend, which asks again with the status mapped from the result. Other results
        /// than defeat and victory are sent as Timeout. Cancel goes straight to the defeat screen.
        /// </summary>
        private void ShowResultScreenTimeoutCallback(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm) //resend
            {
                var eventArgs = args.Params as HudComponent.ResultScreenEventArgs;

                var status = MissionResult.Status.Timeout;
                switch (eventArgs.GameResult)
                {
                    case HudComponent.ResultScreenEventArgs.Result.DEFEAT:
                        status = MissionResult.Status.Fail;
                        break;
                    case HudComponent.ResultScreenEventArgs.Result.VICTORY:
                        status = MissionResult.Status.Complete;
                        break;
                    default:
                        break;
                }
                // The mapped status is resent through the HUD component with the original
                // animation flag.
                _hudComponent.ShowResultScreen(status, eventArgs.PlayAnimation);
            }
            else
            {
                ShowResultScreenDelayedCall(HudComponent.ResultScreenEventArgs.Result.DEFEAT);
            }
        }
    }
}
