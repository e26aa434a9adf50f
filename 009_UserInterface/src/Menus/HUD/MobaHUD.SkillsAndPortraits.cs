/*
 * Drives the skill, talent, layout and portrait parts of the MOBA HUD. Skill updates go through
 * SkillUpdateHandler, which caches localized skill descriptions in _skillDescMap, locks the
 * ultimate button once (guarded by _skillBtnsInit) and, on the advanced HUD, copies the
 * auto-attack button's state onto the minion and building target buttons. RefreshAnchoring
 * computes the notch offsets first and then places every control relative to screen edges, with
 * one button layout when the extra target buttons exist and another when they don't. Champion
 * portraits are created on demand in RefreshPortraits, which grows list_team or list_opponent and
 * remembers each portrait in _mobaPortraitsByChampion, while RefreshPlayersXp updates the health
 * bars in _healthBarsByGO.
 */
namespace UserInterface.Menus.HUD
{
    using Controls;
    using Game;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Geom;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtarex.Util;
    using UserInterface.Bridges.Multiplayer;
    using UserInterface.Components;
    using UserInterface.Managers;

    public partial class MobaHUD : HUD
    {
        /// <summary>
        /// Runs the base handler first, then three independent stages: cache the skill description,
        /// lock the ultimate button once, and mirror the auto-attack button when the update is for
        /// the Auto slot.
        /// </summary>
        protected override void SkillUpdateHandler(object sender, Game.HudComponent.SkillInfoUpdateEventArgs e)
        {
            base.SkillUpdateHandler(sender, e);
            // Resolved through this class's GetSkillButton mapping, so for Auto it is btn_attack
            // and for unmapped positions it is null.
            HUDSkillButton targetButton = GetSkillButton(e.HudPosition);
            // Ability03 updates and updates carrying no skill skip description caching entirely.
            if (e.HudPosition != Game.SkillComponent.SkillHudPositionId.Ability03 && e.SkillToUpdate != null)
            {
                MainCharacterHudInterfaceComponent mainCharacterHudInterfaceComponent = Stage.World.EnumerateActiveComponents<MainCharacterHudInterfaceComponent>().FirstOrDefault();

                // The cache is keyed by description string id, so each description is built once;
                // a later update with different constants leaves the cached text unchanged, and
                // skills sharing an id share one text.
                if (!_skillDescMap.ContainsKey(targetButton.SkillData.DescriptionLocId))
                {
                    string skillDescription = "";
                    Dictionary<string,object> constants = mainCharacterHudInterfaceComponent.GetSkillConstants(targetButton.SkillData.SkillID) ;
                    // Non-empty constants are substituted into the localized string; a null or
                    // empty dictionary falls back to the plain lookup.
                    if (constants != null && constants.Count > 0) {
                        skillDescription = LocalizationManager.ParseStringID(targetButton.SkillData.DescriptionLocId, constants);
                    } else {
                        skillDescription = LocalizationManager.FromStringID(targetButton.SkillData.DescriptionLocId);
                    }
                    _skillDescMap.Add(targetButton.SkillData.DescriptionLocId, skillDescription);
                }
                   
            }

            // One-time pass that waits until MyPlayer exists; the flag is set after the loop even
            // when no Ultimate entry is found, so later level-ups are never re-checked here.
            if (!_skillBtnsInit  && _multiplayerComponent.MyPlayer != null) { 
                foreach (KeyValuePair<Game.SkillComponent.SkillHudPositionId, int> skillSlot in _multiplayerComponent.MyPlayer.MOBAMinimumLevelToEnableSkills)
                {
                    MobaHUDSkillVfxButton skillBtn = null;
                    switch (skillSlot.Key)
                    {
                        // Only the Ultimate entry acts; every other slot falls to default.
                        // Example: required level 6 and player level 3 locks the button, hides the
                        // disabled asset and shows 6 as the unlock level; a player already at
                        // level 6 on the first pass is never locked.
                        case Game.SkillComponent.SkillHudPositionId.Ultimate:
                            skillBtn = btn_skill3 as MobaHUDSkillVfxButton;
                            if (!skillBtn.IsLocked && _multiplayerComponent.MyPlayer.Level < skillSlot.Value)
                            {
                                skillBtn.AssetDisabled.Alpha = 0;
                                skillBtn.IsLocked = true;
                                skillBtn.SetUnlockCondition(skillSlot.Value);
                            }
                            break;
                        default:
                            break;
                    }
                }
                _skillBtnsInit = true;
            }

            // Auto updates keep the minion and building target buttons in step with btn_attack,
            // but only when the advanced MOBA HUD preference is on; a missing preferences
            // component counts as off.
            if (e.HudPosition == Game.SkillComponent.SkillHudPositionId.Auto)
            {
                if (Stage != null)
                {
                    bool  isAdvancedMobaHud = Stage.World.GetGlobalComponent<Game.GamePreferencesComponent>()?.IsAdvancedMobaHudOn ?? false;
                if (isAdvancedMobaHud)
                {
                    // The full copy (skill, element, type, icons, directional flag) happens only
                    // when the character switches, because these values change only with the
                    // controlled character.
                    if (e.CharacterSwitch)
                    {
                        btn_attackMinion.Visible = btn_attack.Visible;
                            btn_attackMinion.SkillID = btn_attack.SkillID;
                            btn_attackMinion.SkillData = btn_attack.SkillData;
                            btn_attackMinion.SkillElement = btn_attack.SkillElement;
                            btn_attackMinion.SkillType = btn_attack.SkillType;
                            // The default icon path is autoattack_ followed by the lowercased
                            // element name of targetButton, which here is btn_attack.
                            btn_attackMinion.DefaultSkillIcon = "skills/default/autoattack_" + targetButton.SkillElement.ToString().ToLower() + ".png";
                            btn_attackMinion.SkillIcon = Assets.menuHUDmoba.hudmoba_btn_target_minions;
                            btn_attackMinion.IsDirectionalButton = btn_attack.IsDirectionalButton;
                            // Icons load asynchronously and are not awaited; the load is started
                            // only when the current icon is stale.
                            if (!btn_attackMinion.IsIconUpToDate)
                                btn_attackMinion.LoadSkillIcon().FireAndForget();

                            btn_attackBuilding.Visible = btn_attack.Visible;
                            btn_attackBuilding.SkillID = btn_attack.SkillID;
                            btn_attackBuilding.SkillData = btn_attack.SkillData;
                            btn_attackBuilding.SkillElement = btn_attack.SkillElement;
                            btn_attackBuilding.SkillType = btn_attack.SkillType;
                            btn_attackBuilding.DefaultSkillIcon = "skills/default/autoattack_" + targetButton.SkillElement.ToString().ToLower() + ".png";
                            btn_attackBuilding.SkillIcon = Assets.menuHUDmoba.hudmoba_btn_target_buildings;
                            btn_attackBuilding.IsDirectionalButton = btn_attack.IsDirectionalButton;
                            if (!btn_attackBuilding.IsIconUpToDate)
                                btn_attackBuilding.LoadSkillIcon().FireAndForget();
                    }
                    // Blocked state is copied on every Auto update that carries a skill, not only
                    // on character switches.
                    if (e.SkillToUpdate != null)
                    {
                        btn_attackMinion.IsSkillDisabled = e.SkillToUpdate.IsSkillBlocked ;
                        btn_attackBuilding.IsSkillDisabled = e.SkillToUpdate.IsSkillBlocked;
                    }
                    // Used state is copied on every Auto update, so the three buttons show the
                    // same cooldown use.
                    btn_attackMinion.IsAutoAttackUsed = btn_attack.IsAutoAttackUsed;
                    btn_attackBuilding.IsAutoAttackUsed = btn_attack.IsAutoAttackUsed;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes and shows the talent picker, then registers each of its interactive items as a
        /// touch target; OnTalentSelectionClosed unregisters the same collection, so the two must
        /// be paired.
        /// </summary>
        private void OnMOBATalentRequireSelectionEventHandler(object sender, Game.HudComponent.MOBATalentRequireSelectionEventArgs e)
        {
            mc_talentSelection.RefreshData(e.TalentsToChooseFrom, e.ChoiceMethod);
            mc_talentSelection.Show();
            mc_talentSelection.TalentItems.GetAllDisplayItems().OfType<InteractiveObject>().ToList().ForEach(x => RegisterTouchMapTarget(x , false));
        }

        private void OnTalentSelectionClosed()
        {
            // Walks the picker's current display items, so it unregisters exactly what was
            // registered only if the items have not been rebuilt in between.
            mc_talentSelection.TalentItems.GetAllDisplayItems().OfType<InteractiveObject>().ToList().ForEach(x => UnregisterTouchMapTarget(x));
        }

        /// <summary>
        /// Any touch that begins on the move control releases camera moving.
        /// </summary>
        private void MoveTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            ReleaseCameraMoving(true);
        }

        /// <summary>
        /// A stage resize only re-runs the anchoring; no other state is rebuilt.
        /// </summary>
        protected override void StageResizedHandler(object sender, EventArgs e)
        {
            RefreshAnchoring();
        }

        /// <summary>
        /// Notch offsets are computed before any Anchor call because almost every horizontal anchor
        /// adds them; the root layout is updated first so Root.X is current for the centered
        /// controls.
        /// </summary>
        protected override void RefreshAnchoring()
        {
            CalculateIphonexOffsets();
            Root.UpdateLayoutByRequest();

            // The presence of btn_attackMinion selects the wider layout: the attack button moves
            // 20 px further from the right edge and the minion and building buttons sit on either
            // side of it.
            if (btn_attackMinion != null)
            {
                btn_attack.Anchor(Control.HAnchorType.Right, 75 + IphonexRightInputOffset);
                btn_attack.Anchor(Control.VAnchorType.Bottom, 55);

                btn_attackMinion.Anchor(Control.HAnchorType.Right, 250 + IphonexRightInputOffset);
                btn_attackMinion.Anchor(Control.VAnchorType.Bottom, -25);
                btn_attackBuilding.Anchor(Control.HAnchorType.Right, -5 + IphonexRightInputOffset);
                btn_attackBuilding.Anchor(Control.VAnchorType.Bottom, 225);

                btn_skill1.Anchor(Control.HAnchorType.Right, 390 + IphonexRightInputOffset);
                btn_skill1.Anchor(Control.VAnchorType.Bottom, 75);
                btn_skill2.Anchor(Control.HAnchorType.Right, 285 + IphonexRightInputOffset);
                btn_skill2.Anchor(Control.VAnchorType.Bottom, 260);
                btn_skill3.Anchor(Control.HAnchorType.Right, 88 + IphonexRightInputOffset);
                btn_skill3.Anchor(Control.VAnchorType.Bottom, 380);
            }
            else
            {
                btn_attack.Anchor(Control.HAnchorType.Right, 55 + IphonexRightInputOffset);
                btn_attack.Anchor(Control.VAnchorType.Bottom, 55);

                btn_skill3.Anchor(Control.HAnchorType.Right, 28 + IphonexRightInputOffset);
                btn_skill3.Anchor(Control.VAnchorType.Bottom, 300);
                btn_skill2.Anchor(Control.HAnchorType.Right, 255 + IphonexRightInputOffset);
                btn_skill2.Anchor(Control.VAnchorType.Bottom, 240);
                btn_skill1.Anchor(Control.HAnchorType.Right, 350 + IphonexRightInputOffset);
                btn_skill1.Anchor(Control.VAnchorType.Bottom, 45);
            }            

            // Centered controls anchor with -Root.X so that the root's horizontal offset is
            // cancelled and they stay centered on screen.
            mc_talentTree.Anchor(Control.HAnchorType.Center, -Root.X);
            mc_talentTree.Anchor(Control.VAnchorType.Bottom, 200);
            mc_talentTree.UpdateLayout();

            // The talents button's anchor bounds come from its background bitmap size, so a
            // different bitmap changes its centering.
            btn_talents.AnchorBounds = new Rectangle(0, 0, btn_talents.AssetBackground.Bitmap.Width, btn_talents.AssetBackground.Bitmap.Height);
            btn_talents.Anchor(Control.HAnchorType.Center, -Root.X + 50);

            btn_skill4.Anchor(Control.HAnchorType.Right, 610 + IphonexRightInputOffset);
            btn_skill4.Anchor(Control.VAnchorType.Bottom, 25);

            btn_skill5.Anchor(Control.HAnchorType.Right, 800 +IphonexRightInputOffset);
            btn_skill5.Anchor(Control.VAnchorType.Bottom, 45);

            btn_skill6.Anchor(Control.HAnchorType.Right, 1000 + IphonexRightInputOffset);
            btn_skill6.Anchor(Control.VAnchorType.Bottom, 45);

            mc_cancelZone.Anchor(Control.HAnchorType.Right, 390 + IphonexRightInputOffset);
            mc_cancelZone.Anchor(Control.VAnchorType.Top, 380);

            tf_timer.Anchor(Control.HAnchorType.Center, -Root.X);
            tf_timer.Anchor(Control.VAnchorType.Top, 110);

            mc_teamScore.AnchorBounds = new Rectangle(0, 0, 583, 154);
            mc_teamScore.Anchor(Control.HAnchorType.Center, -Root.X);
            mc_teamScore.Anchor(Control.VAnchorType.Top, 0);

            mc_killNotification.AnchorBounds = new Rectangle(0, 0, 1, 600);
            mc_killNotification.Anchor(Control.HAnchorType.Center, -Root.X);
            mc_killNotification.Anchor(Control.VAnchorType.Top, 181);

            list_team.AnchorBounds = new Rectangle(0, 0, 505, 100);
            list_team.Anchor(Control.HAnchorType.Center, -Root.X);
            list_team.Anchor(Control.VAnchorType.Top, 0);
            list_team.UpdateLayout();

            list_opponent.AnchorBounds = new Rectangle(0, 0, 505, 100);
            list_opponent.Anchor(Control.HAnchorType.Center, -Root.X);
            list_opponent.Anchor(Control.VAnchorType.Top, 0);
            list_opponent.UpdateLayout();

            mc_playerScore.AnchorBounds = new Rectangle(0, 0, 434, 66);
            mc_playerScore.Anchor(Control.HAnchorType.Right, IphonexEdgeOffset);
            mc_playerScore.Anchor(Control.VAnchorType.Top, 10);

            //left
            mc_settings.AnchorBounds = new Rectangle(0, 0, 66, 374);
            mc_settings.Anchor(Control.HAnchorType.Left, IphonexEdgeOffset);
            mc_settings.Anchor(Control.VAnchorType.Top, 0);

            btn_shop.Anchor(Control.HAnchorType.Left, 35 + IphonexEdgeOffset);
            btn_shop.Anchor(Control.VAnchorType.Top, 390);

            // Positioned directly from the shop button's coordinates, 40 px above it, so it must
            // come after the shop is anchored.
            btn_ping.X = btn_shop.X;
            btn_ping.Y = btn_shop.Y - 40;

            mc_commands.AnchorBounds = new Rectangle(0, 0, 91, 500);
            mc_commands.Anchor(Control.HAnchorType.Right, IphonexRightCameraOffset);
            mc_commands.Anchor(Control.VAnchorType.Top, 95);

            mc_hiddenDragZoneHolder.Anchor(Control.VAnchorType.Top, 80);
            mc_hiddenDragZoneHolder.Anchor(Control.HAnchorType.Right, 100 + IphonexRightInputOffset);

            btn_onlineDisconnect.Anchor(Control.VAnchorType.Top, 215);

            // The minimap's bounds start at y = -365 with height 365, so its top anchor lines up
            // with the bounds' bottom; UpdateAnchorBound runs after both anchors are set.
            mc_miniMap.AnchorBounds = new Rectangle(0, -365, 374, 365);
            mc_miniMap.Anchor(Control.HAnchorType.Left, 68 + IphonexEdgeOffset);
            mc_miniMap.Anchor(Control.VAnchorType.Top, 0);
            mc_miniMap.UpdateAnchorBound();
            mc_miniMap.UpdateLayout();

            btn_move.Anchor(Control.HAnchorType.Left, 70 + IphonexLeftInputOffset);
            btn_move.Anchor(Control.VAnchorType.Bottom, 60);

            btn_debug.Anchor(Control.HAnchorType.Left, 700);
            btn_debug.Anchor(Control.VAnchorType.Bottom, 70);

            btn_onlineDisconnect.Anchor(Control.HAnchorType.Left, 700f);
            btn_onlineDisconnect.Anchor(Control.VAnchorType.Bottom, 180f);

            // The death overlay uses the global master rectangle as its bounds, covering the whole
            // design area.
            mc_death.AnchorBounds = Config.Global.Master;
            mc_death.Anchor(Control.VAnchorType.Top, 0);
            mc_death.Anchor(Control.HAnchorType.Center, -Root.X);

            // The three command buttons are registered as touch targets again on every re-anchor,
            // including every resize.
            RegisterTouchMapTarget(btn_commandsAttack, false);
            RegisterTouchMapTarget(btn_commandsDefence, false);
            RegisterTouchMapTarget(btn_commandsRally, false);
        }

        /// <summary>
        /// Empty override so the base timer modification does nothing on this HUD.
        /// </summary>
        protected override void ModifyTimer()
        {
        }

        /// <summary>
        /// Pause, champion state refresh and similar base behaviours are turned off here by empty
        /// overrides.
        /// </summary>
        protected override void Pause() { }

        protected override void RefreshSelectedChampionState(GameObject character) { }

        /// <summary>
        /// Hero list items are built as team portraits; these go into list_champions, not
        /// list_team.
        /// </summary>
        protected override DisplayObject CreateListHeroesItem(int itemIndex, params object[] args)
        {
            return CreateTeamPortraitItem(itemIndex, args);
        }

        /// <summary>
        /// The loop never breaks, so the last player that is either flagged as the player's
        /// character or matches the profile's FedId wins; null when none matches.
        /// </summary>
        private PlayerComponent GetMyPlayerComponent() {
            PlayerComponent myPlayer = null;
            foreach (PlayerComponent player in _multiplayerComponent.Players) {
                if (player.Character.IsPlayer || player.FedId == _mobaBridge.Profile.FedId)
                    myPlayer = player;
            }
            return myPlayer;
        }

        /// <summary>
        /// Each portrait is shifted 65 px left per index and scaled to 0.35; index 3 gives X =
        /// -195.
        /// </summary>
        private DisplayObject CreateTeamPortraitItem(int itemIndex, params object[] args)
        {
            MobaHUDChampionPortrait championPortrait = new MobaHUDChampionPortrait();
            championPortrait.Name = "mc_hero_" + itemIndex;
            championPortrait.X = itemIndex * -65;
            championPortrait.Y = 0f;
            championPortrait.ScaleX = championPortrait.ScaleY = 0.35f;
            list_champions.AddChild(championPortrait);
            list_champions.UpdateLayout();
            return championPortrait;
        }

        /// <summary>
        /// Opponent portraits run rightwards from 495 in 65 px steps, so index 0 is at 495 and
        /// index 2 at 625, and they are styled as opponents.
        /// </summary>
        private DisplayObject CreateOpponentPortraitItem(int itemIndex, params object[] args)
        {
            MobaHUDChampionPortrait championPortrait = new MobaHUDChampionPortrait();
            championPortrait.Name = "mc_hero_" + itemIndex;
            championPortrait.X = itemIndex * 65 + 495;
            championPortrait.Y = 0f;
            championPortrait.ScaleX = championPortrait.ScaleY = 0.35f;
            championPortrait.SetAsOpponent();
            list_opponent.AddChild(championPortrait);
            list_opponent.UpdateLayout();
            return championPortrait;
        }
        /// <summary>
        /// Hides the timer, pause, auto-mode and the fifth and sixth skill buttons for this mode.
        /// </summary>
        protected override void SetInterfaceVisibility()
        {
                tf_timer.Visible = false;
                btn_pause.Visible = false;
                btn_autoMode.Visible = false;
                btn_skill5.Visible = false;
                btn_skill6.Visible = false;
        }

        /// <summary>
        /// Maps HUD slots to buttons; Ultimate is btn_skill3 and Ability03 is btn_skill4,
        /// btn_skill6 is never returned, and unmapped slots give null.
        /// </summary>
        protected override HUDSkillButton GetSkillButton(Game.SkillComponent.SkillHudPositionId hudPosition)
        {
            switch (hudPosition)
            {
                case Game.SkillComponent.SkillHudPositionId.Ability01:
                    return btn_skill1;
                case Game.SkillComponent.SkillHudPositionId.Ability02:
                    return btn_skill2;
                case Game.SkillComponent.SkillHudPositionId.Ultimate:
                    return btn_skill3;
                case Game.SkillComponent.SkillHudPositionId.Auto:
                    return btn_attack;
                case Game.SkillComponent.SkillHudPositionId.Ability03:
                    return btn_skill4;
                case Game.SkillComponent.SkillHudPositionId.Class:
                    return btn_skill5;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The minimized chat is always forced hidden for this HUD.
        /// </summary>
        protected override void SetMinimizedChatVisibility()
        {
            ShowMinimizedChat = false;
            RefreshMinimizedChatDisplay();
        }

        /// <summary>
        /// For each player with a live game object that has a health bar, copies level and XP
        /// ratio; players without a bar are skipped.
        /// </summary>
        private void RefreshPlayersXp()
        {          
            foreach (PlayerComponent player in _multiplayerComponent.Players) {
                if (player.Character != null && player.Character.GameObject != null) {
                    HUDHealthBar bar;
                    _healthBarsByGO.TryGetValue(player.Character.GameObject, out bar);
                    if (bar != null) {
                        MobaHUDHealthBar moba = bar as MobaHUDHealthBar;
                        moba.CharacterLevel = player.Level;
                        moba.XpPercent =player.XPRatioToNextLevel;
                        // The name is written only once; a player with no profile gets an "[AI] "
                        // prefix before the font-encoded display name.
                        if (moba.PlayerName == null) {
                            string playerName = (player.Profile == null ? "[AI] ": "");
                            playerName += LocalizationManager.ApplyFontAsLengthEncode(player.PlayerDisplayName);
                            moba.PlayerName = playerName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keyed by PlayerComponent: the first time a champion is seen its portrait is created and
        /// filled in, and on later calls only life state, health, buffs and the respawn timer are
        /// refreshed.
        /// </summary>
        private void RefreshPortraits()
        {
            foreach (PlayerComponent player in _multiplayerComponent.Players) {
                if (player.Character != null && player.Character.GameObject != null && player.Character.IsChampion) {
                    CharacterComponent character = player.Character;
                    HUDChampionPortrait portrait;
                    if (!_mobaPortraitsByChampion.TryGetValue(player, out portrait))
                    {
                        // Allies of the player go to the team list and everyone else to the
                        // opponent list.
                        ListBase listToUse = player.Character.Faction.IsAllyWithPlayer()?list_team:list_opponent;

                        // Growing ItemCount by one creates the new slot, which is then fetched at
                        // the old count; with 2 portraits already present the new one is data
                        // index 2.
                        int baseIndex = listToUse.ItemCount;
                        listToUse.ItemCount++;
                       
                        portrait = (HUDChampionPortrait)listToUse.GetItemByDataIndex(baseIndex);
                        portrait.CharacterSpawnInfo = character.SpawnInfo;
                        portrait.IsAlive = !player.Character.IsDead;
                        portrait.HeroID = player.Character.HeroID;
                        portrait.Element = player.Character.Element;
                        // Health is passed as a ratio, with the two other arguments left at zero.
                        portrait.UpdateHealth(player.Character.Health.HealthRatio, 0f, 0f);
                        portrait.RefreshBuffs(player.Character.Buff);
                        _mobaPortraitsByChampion.Add(player, portrait);
                    }
                    else
                    {
                        portrait.IsAlive = !player.Character.IsDead;
                        portrait.UpdateHealth(player.Character.Health.HealthRatio, 0f, 0f);
                        portrait.RefreshBuffs(player.Character.Buff);
                        // The respawn timer is shown only while the champion is dead, and it is
                        // handled only on refreshes after the first, not when the portrait is
                        // created.
                        TextBase tf_respawn = ((MobaHUDChampionPortrait)portrait).AssetTimer;
                        tf_respawn.Visible = !portrait.IsAlive;
                        if (tf_respawn.Visible)
                        {
                            // The remaining respawn time's Seconds value is cast to int before
                            // being shown.
                            int secondslft = (int)_multiplayerComponent.GetRemainingTimeBeforeRespawn(character.GameObject).Seconds;
                            tf_respawn.Text = secondslft.ToString();
                        }
                    }
                }
            }
        }

        private PlayerComponent GetPlayerByCharacter(CharacterComponent character) {
            PlayerComponent player = null;
            // A match is searched for only while the state lies in the play phase (PlayStart to PlayEnd) in enum
            // order. In every other state the result is null.
            if (_currentState >= MobaHUDStates.PlayStart && _currentState <= MobaHUDStates.PlayEnd) {
                // Matches by reference to the character component and stops at the first hit.
                foreach (PlayerComponent aplayer in _multiplayerComponent.Players) {
                    if (aplayer.Character != null && aplayer.Character.GameObject != null && aplayer.Character == character)
                    {
                        player = aplayer;
                        break;
                    }
                }
            }
            return player;
        }

    }
}
