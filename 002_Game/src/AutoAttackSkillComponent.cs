/*
 * Drives a character's repeated basic attacks: it picks a target, triggers the skill, and then
 * retriggers it each time the attack delay runs out. SetAutoAttackTarget attacks a target already
 * within Range; for a player-controlled character it starts walking toward a target that is only
 * within ReachRange. StartSkill arms the attack delay timer, which comes from attack speed, and
 * sets NextAttackBlocked, which stays set until the animation's hit event or the end of the skill.
 * OnUpdate counts the timers down and calls ActivateAutoAttack again while the button flag is set,
 * the fight goes on and the character stands still. StopAutoAttack, Pause and the target death
 * handlers tear down this shared state, and event handlers subscribed in OnStart are removed in
 * OnStop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Game.TargetingShapes;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Sequences;
using Sequences = Ixtarex.Sequences;
using Templates = Ixtarex.Templates;

namespace Game
{
    /// <summary>
    /// Stays enabled, and so keeps receiving OnUpdate, only while ShouldBeEnabled holds, so each
    /// change to a timer or to IsAutoAttacking is followed by UpdateEnabled.
    /// </summary>
    [Component("Skills/AutoAttackSkill", false)]
    internal class AutoAttackSkillComponent : SkillComponent
    {
        #region Variables

        /// <summary>
        /// Set to AttackDelay in StartSkill and counted down in OnUpdate; while it is above zero,
        /// CanTriggerSkill refuses and the component stays enabled.
        /// </summary>
        private Time attackDelayTimer;
        /// <summary>
        /// Armed when a walk toward a target starts; while it is above zero, an unforced
        /// StopAutoAttackReachTarget does nothing, so the walk lasts at least
        /// ReachRangeInterruptionDelay.
        /// </summary>
        private Time reachRangeInterruptionTimer;

        /// <summary>
        /// Created in OnStart only when CollateralAngle is above zero; while it is null,
        /// GetCollateralTargets returns an empty list.
        /// </summary>
        private ConeTargetSelectorComponent collateralConeTargetSelector;

        /// <summary>
        /// Set in StartSkill for every character but MOBA buildings, and cleared by the hit frame
        /// event, by the skill finishing, by ResetSkill and by StopAutoAttack.
        /// </summary>
        public bool NextAttackBlocked; // Set back to false by a folder custom notify. Needed in case the skill is interrupted before the attack happens.

        [Debug("Gameplay")]
        public static bool AdvancedAutoAttackTargeting { get; set; }

        #endregion

        #region Properties

        private bool _isAutoAttacking;

        /// <summary>
        /// Keeps the OnUpdate retrigger loop running while IsAutoAttacking is false, as after a
        /// paused skill ends; StartSkill and StopAutoAttack clear it.
        /// </summary>
        private bool willAutoAttackWhenDelayOver;

        /// <summary>
        /// Filled by TryToStartSkill in CurrentlyApplyingSkillChanged and cleared by its callback;
        /// StopAutoAttack marks it cancelled so a pending start does not go through.
        /// </summary>
        private SkillManagerComponent.StartSkillCancellationToken startAutoAttackCancellationToken;

        /// <summary>
        /// Stored by ActivateAutoAttack when the skill cannot trigger yet, then used once by the
        /// next automatic SetAutoAttackTarget, which clears it.
        /// </summary>
        private ITargetable futureTarget;

        private FightManagerComponent fightManager;

        public Time ReachRangeInterruptionDelay { get; set; } = Time.FromSeconds(0.5f);
        public string HitFrameTrackName { get; set; } = "attack_hit";

        public string HitFrameEventName { get; set; } = "hit";

        /// <summary>
        /// Scales the shortened delay that StopAutoAttack applies when an attack was cut off before
        /// its hit frame.
        /// </summary>
        public float InterruptedAttackDelayMultiplier { get; set; } = 1;

        /// <summary>
        /// Zero or below means OnStart creates no collateral cone selector.
        /// </summary>
        public Angle CollateralAngle { get; set; } = Angle.FromDegrees(270);

        public bool CanBeInterrupted { get; set; } = true;

        [Templates.TemplateIgnoreAttribute(true)]
        public override float Range
        {
            // Follows the character's final stats; it is 0 when the character component, the stats
            // or the final stats are null, and assignments are discarded.
            get { return charComp?.Stats?.GetFinalStats()?.Range ?? 0.0f; }
            set { }
        }

        /// <summary>
        /// Wider search radius used by SetAutoAttackTarget when nothing is within Range; a target
        /// found here is walked toward rather than attacked.
        /// </summary>
        public float ReachRange { get; set; }

        [Scriptable]
        public bool IsMovingForAutoAttack { get; set; }

        #region Targets

        private ITargetable target;

        [Templates.TemplateIgnoreAttribute(true)]
        public ITargetable AutoAttackTarget
        {
            get => target;
            // Moves the death subscription from the old target's health to the new one, so
            // OnAutoAttackTargetDeath only ever fires for the current target.
            set
            {
                if (target != value)
                {
                    HealthComponent health = target?.Health;
                    if (health != null)
                        health.DeathEvent -= OnAutoAttackTargetDeath;
                    NotifySet(ref target, value);
                    health = target?.Health;
                    if (health != null)
                        health.DeathEvent += OnAutoAttackTargetDeath;
                }
            }
        }

        /// <summary>
        /// The target being walked toward; its health death event is subscribed while
        /// IsMovingForAutoAttack is set.
        /// </summary>
        private ITargetable reachTarget;

        #endregion

        [Scriptable]
        public bool IsSingleTarget { get; set; }

        [Scriptable]
        public float AttackDelayFloat => AttackDelay.Seconds;

        /// <summary>
        /// Seconds per attack are the inverse of attack speed; for example, an AttackSpeed of 1.25
        /// with a PVE multiplier of 0.8 gives 1.0, so the delay is 1 second.
        /// </summary>
        public Time AttackDelay
        {
            get
            {
                float attSpeed = charComp.Stats.GetFinalStats().AttackSpeed;
                if (charComp.PVECharacter)
                    attSpeed *= charComp.Stats.GetFinalStats().PVECharacterAttackSpeedMultiplier;

                // Offline only, the game balance sliders scale speed differently for the player's
                // faction and for enemies.
                if (ApplicationRole.IsClientOffline && charComp.Faction != null)
                    attSpeed *= charComp.Faction.IsPlayerFaction ? GameBalanceSliders.AllyAttackSpeed : GameBalanceSliders.EnemyAttackSpeed;

                // A speed of near zero gives a one-day delay instead of dividing by zero, which in
                // effect stops further attacks.
                return GameMath.FPEqual(attSpeed, 0) ? Time.FromDays(1) : Time.FromSeconds(1.0f / attSpeed);
            }
        }

        [Templates.TemplateIgnoreAttribute(true)]
        public override float Cooldown => 0;

        protected override bool CanHaveDifferentAnimationType => false;

        [Scriptable]
        [Obsolete("Do not use in code. This is for Sequence only. Use AutoAttackTarget instead", true)]
        public GameObject AutoAttackTargetGameObject => AutoAttackTarget?.GameObject;

        #region Auto Attack ouput/external feedback

        [Browsable(false), Templates.TemplateIgnore(true)]
        public bool ActivatedFromButton { get; set; } // used for triggering multiple autoattacks when needed
        [Browsable(false), Templates.TemplateIgnore(true)]
        public bool IsCurrentAnimationSpecial { get; set; }
        #endregion

        [Scriptable]
        public bool IsAutoAttacking
        {
            get { return _isAutoAttacking; }
            // Turning attacking off also clears the target, and through the target setter its
            // death subscription, and then enablement is checked again.
            set
            {
                if (_isAutoAttacking != value)
                {
                    _isAutoAttacking = value;

                    if (!_isAutoAttacking)
                        AutoAttackTarget = null;

                    UpdateEnabled();
                }
            }
        }

        /// <summary>
        /// False when there is no target, when its GameObject is null or disposed, or when it is
        /// dead.
        /// </summary>
        [Scriptable]
        public bool HasValidAutoAttackTarget =>
            target?.GameObject != null && target.GameObject.IsDisposed() == false && !target.IsDead;

        #endregion

        #region Overrides

        /// <summary>
        /// Hooks the animation events and the skill's own finish, both of which clear
        /// NextAttackBlocked, and caches the fight manager that OnUpdate reads.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            charComp.Morpheme.OnDiscreteEvent += OnMorphemeDiscreteEvent;
            OnSkillFinished += AutoAttackSkillFinished;
            fightManager = World.GetGlobalComponent<FightManagerComponent>();

            if (CollateralAngle > Angle.Zero)
            {
                collateralConeTargetSelector = GameObject.AddComponent<ConeTargetSelectorComponent>();
                collateralConeTargetSelector.Name = "CollateralTargetSelector";
                collateralConeTargetSelector.Cone.Angle = CollateralAngle;
                // Only the starting radius; GetCollateralTargets sets the angle and the radius
                // again on every call because Range follows the stats.
                collateralConeTargetSelector.Cone.Radius = Range;
                collateralConeTargetSelector.Filters = UsedTargetFilters;
            }
        }

        /// <summary>
        /// Both timers lose the frame's delta, and enablement is checked only on the frame one of
        /// them crosses zero; for example, 0.02s left with a 0.033s delta leaves -0.013 and sets
        /// the flag.
        /// </summary>
        public override void OnUpdate()
        {
            bool timerDelayFinished = false;
            if (reachRangeInterruptionTimer > Time.Zero)
            {
                reachRangeInterruptionTimer -= World.DeltaTime;
                timerDelayFinished |= reachRangeInterruptionTimer <= Time.Zero;
            }

            if (attackDelayTimer > Time.Zero)
            {
                attackDelayTimer -= World.DeltaTime;
                timerDelayFinished |= attackDelayTimer <= Time.Zero;
            }

            if (timerDelayFinished)
            {
                UpdateEnabled();
            }

            // automatic autoattack :
            if (IsAutoAttacking || willAutoAttackWhenDelayOver)
            {
                if (ActivatedFromButton)
                {
                    if (!fightManager.FightOver)
                    {
                        // On a multiplayer server, a human player's movement counts too, as well
                        // as the local movement input.
                        bool characterMoving =  charComp.Input.Moving || (charComp.HumanPlayerIsMoving && ApplicationRole.IsMultiplayerServer);

                        if (attackDelayTimer <= Time.Zero && charComp.Animator.SkillAnimator.CanStartNewSkill && !characterMoving)
                        {
                            ActivateAutoAttack(true, true, false);
                        }
                    }
                }
            }

            base.OnUpdate();
        }

        /// <summary>
        /// Also removes the pause handler in case Pause left it subscribed, then forces the end of
        /// any walk toward a target, which also forces StopAutoAttack.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
            charComp.Morpheme.OnDiscreteEvent -= OnMorphemeDiscreteEvent;
            charComp.SkillManager.CurrentlyApplyingSkillChanged -= CurrentlyApplyingSkillChanged;
            OnSkillFinished -= AutoAttackSkillFinished;

            StopAutoAttackReachTarget(true, true); // Just in case something went wrong
        }

        /// <summary>
        /// Clearing the target first drops the subscription to the dying health. Only the server or
        /// an offline client chooses the next target, and only for human-controlled or controlled
        /// player characters; the others stop, unforced.
        /// </summary>
        private void OnAutoAttackTargetDeath(object sender, DamageReceivedEventArgs e)
        {
            AutoAttackTarget = null;

            if (ApplicationRole.IsServerOrClientOffline) // Let the server select the next target
            {
                bool autoSelect = (ApplicationRole.IsMultiplayerServer && charComp.IsControlledByHumanPlayer) || charComp.IsControlledPlayer();
                if (!autoSelect || !SetAutoAttackTarget(true, false) || !HasValidAutoAttackTarget)
                {
                    StopAutoAttack(autoSelect);
                }
            }
        }

        /// <summary>
        /// Lets the next attack be triggered as soon as the hit lands, without waiting for the
        /// animation to end.
        /// </summary>
        private void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
        {
            if (e.TrackName == HitFrameTrackName && e.EventName == HitFrameEventName)
            {
                NextAttackBlocked = false;
            }
        }

        private void AutoAttackSkillFinished(object sender, SkillFinishedEventArgs e)
        {
            NextAttackBlocked = false;
        }

        /// <summary>
        /// Adds the attack delay and the hit-frame block to the base checks.
        /// </summary>
        public override bool CanTriggerSkill(bool isPlayerSelection)
        {
            bool canTrigger = base.CanTriggerSkill(isPlayerSelection);
            return canTrigger && attackDelayTimer <= Time.Zero && !NextAttackBlocked;
        }

        /// <summary>
        /// Returns true when the skill should trigger now. The order is: a selectable player-picked
        /// target in Range, which is attacked, or out of Range, which is walked toward; then the
        /// stored future target when automatic, or the targeting target when this skill is the one
        /// being targeted; then the best target within Range; then the best within ReachRange,
        /// which is walked toward.
        /// </summary>
        public bool SetAutoAttackTarget(bool automatic, bool allowWithoutTarget)
        {
            if(charComp.TargetPickedByPlayer != null && charComp.TargetPickedByPlayer.CanBeSelectedBy(charComp, true))
            {
                if (IsInRange(Range, charComp.TargetPickedByPlayer))
                {
                    AutoAttackTarget = charComp.TargetPickedByPlayer;
                    return true;
                }

                StartAutoAttackReachTarget(charComp.TargetPickedByPlayer);
                return false;
            }

            if (skillTargeting == null)
            {
                return false;
            }

            ITargetable aaTarget = null;
            if (automatic)
            {
                aaTarget = futureTarget;
                futureTarget = null;
            }
            else if (skillTargeting.CurrentSkill == this)
            {
                aaTarget = skillTargeting.CurrentTarget;
            }

            if (aaTarget == null)
            {
                aaTarget = FindBestInitialTarget(skillTargeting.CurrentLockedTarget, Range);

                if (aaTarget == null)
                {
                    AutoAttackTarget = null;

                    aaTarget = FindBestInitialTarget(skillTargeting.CurrentLockedTarget, ReachRange, false);
                    if (aaTarget != null)
                    {
                        StartAutoAttackReachTarget(aaTarget);
                        return false;
                    }

                    // With no target anywhere, a caller that allows it may still attack, but only
                    // while there is no move input.
                    if (allowWithoutTarget)
                        return charComp.MoveInput.IsZero;
                    else
                        return false;
                }
                
                // A target was found in Range during a walk, so the walk ends without stopping the
                // attack, subject to the interruption timer.
                if (IsMovingForAutoAttack)
                {
                    StopAutoAttackReachTarget(false);
                }
            }

            AutoAttackTarget = aaTarget;
            // The result is also false when the chosen target is dead or disposed.
            return HasValidAutoAttackTarget;
        }

        /// <summary>
        /// Returns true when the stop ran. A serverStop always runs it; otherwise something must be
        /// attacking, pending or applying, and the stop must be forced or the skill animation must
        /// be able to transition out.
        /// </summary>
        [Scriptable]
        [Remote(RemoteAttribute.Permission.ServerOrClientOffline, RemoteAttribute.Permission.Owner, true, false)]
        public bool StopAutoAttack(bool forceStop, bool serverStop = false)
        {
            if ((IsAutoAttacking || willAutoAttackWhenDelayOver || SkillCurrentState == SkillState.SkillApplying) && (forceStop || (!WaitingForSkillAnimationToStart && charComp.Animator.SkillAnimator.CanTransitionFromSkillAnimation(this))) || serverStop)
            {
                ActivatedFromButton = false;

                bool notifyClient = false;

                // The animation is touched only on the server or offline, and only when no other
                // skill is applying; a server stop interrupts and ends the animation, while other
                // stops play the recovery animation.
                if (serverStop || (ApplicationRole.IsServerOrClientOffline && (charComp.SkillManager.CurrentlyApplyingSkill == null || this == charComp.SkillManager.CurrentlyApplyingSkill)))
                {
                    // Interrupt the animation :
                    if (serverStop)
                    {
                        InterruptSkillAnimation(serverStop);
                        EndSkillAnimation(); // Useful for the stuck coroutine to shutdown the auto attack
                    }
                    else
                    {
                        StartRecoveryAnimation(false);
                    }

                    notifyClient = true;
                }

                IsAutoAttacking = false;
                willAutoAttackWhenDelayOver = false;
                AutoAttackTarget = null;
                skillToWait = null;
                charComp.SkillManager.CurrentlyApplyingSkillChanged -= CurrentlyApplyingSkillChanged;

                // Example: an AttackDelay of 1s with a multiplier of 0.5 gives 0.5s, so a timer
                // with 0.9s left drops to 0.5s, while one with 0.3s left is kept.
                if (NextAttackBlocked)
                {
                    Time delay = AttackDelay * InterruptedAttackDelayMultiplier;

                    // Reset the attack delay, so it doesn't stay forever
                    // Re-use the delay after stopping the auto attack in case the previous one was already finished (to avoid growing the cooldown more than it is -- we only want to reduce or keep it the same)
                    if (attackDelayTimer > delay)
                    {
                        attackDelayTimer = delay;
                        UpdateEnabled();
                    }
                }

                NextAttackBlocked = false;

                FinishSkill();

                // Cancels a start still pending from CurrentlyApplyingSkillChanged, so its
                // callback does not restart the attack.
                if (startAutoAttackCancellationToken != null)
                {
                    startAutoAttackCancellationToken.IsCancelled = true;
                    startAutoAttackCancellationToken = null;
                }

                // Clients receive forceStop as true and serverStop as whether the server
                // interrupted the animation.
                if (ApplicationRole.IsMultiplayerServer)
                    this.RemoteCall(true, "StopAutoAttack").CheckAndInvoke(true, notifyClient);

                return true;
            }

            return false;
        }

        #endregion
        #region Skill state machine

        public override void SelectSkill(bool select, bool isPlayerSelection)
        {
            SelectAutoAttack(select, isPlayerSelection);
        }

        /// <summary>
        /// Selecting tries a manual activation that allows no target and, in tactical mode, clears
        /// the AI's former command; targeting is stopped whether or not the skill was selected.
        /// </summary>
        public void SelectAutoAttack(bool select, bool isPlayerSelection, CharacterType? characterTypeTargetFilterOverride = null)
        {
            if (select)
            {
                ActivateAutoAttack(false, isPlayerSelection, true, characterTypeTargetFilterOverride);
                if (charComp.AIController.IsTacticalModeEnabledOnThisCharacter)
                {
                    charComp.AIController.ClearFormerCommand();
                }
            }

            StopTargeting(false, false, false);
        }

        #endregion

        #region Triggering

        /// <summary>
        /// On a multiplayer client the call is forwarded, and the flag is set locally only when the
        /// call is not invoked remotely; elsewhere it enables the OnUpdate retrigger loop.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Owner, RemoteAttribute.Permission.ServerOrClientOffline, true, false)]
        public void NotifyAutoAttackButton()
        {
            if (ApplicationRole.IsClientMultiplayer)
            {
                if (this.RemoteCall(true, "NotifyAutoAttackButton").CheckAndInvoke())
                    return;
            }

            ActivatedFromButton = true;
        }

        /// <summary>
        /// Client calls are forwarded to the server, which runs the real activation. If the skill
        /// cannot trigger yet, the current targeting target is kept in futureTarget for the next
        /// automatic attempt.
        /// </summary>
        [Remote(RemoteAttribute.Permission.Owner, RemoteAttribute.Permission.ServerOrClientOffline, true, false)]
        private void ActivateAutoAttack(bool automatic, bool isPlayerSelection, bool allowWithoutTarget, CharacterType? characterTypeTargetFilterOverride = null, RemoteSource source = null)
        {
            // A manual activation by a player without a given filter takes its filter from the
            // held input keys.
            if (charComp.IsPlayer && !automatic && !characterTypeTargetFilterOverride.HasValue) // if MOBA player, override the player list filter with the filter from inout (if any 
            {
                characterTypeTargetFilterOverride = GetCharacterTypeTargetOverrideBasedOnInput();
            }

            var rc = this.RemoteCall(true, "ActivateAutoAttack");
            if (ApplicationRole.IsClientMultiplayer && rc.ShouldInvoke)
            {
                rc.Invoke(automatic, isPlayerSelection, allowWithoutTarget, characterTypeTargetFilterOverride);
                triggeredSkillTime = DateTime.UtcNow;
                return;
            }

            if (ApplicationRole.IsMultiplayerServer)
                charComp.ResetPlayerAFKActivity(source);

            // The override stays in targetFilters after this call.
            if (characterTypeTargetFilterOverride != null)
                targetFilters.CharacterTypes = characterTypeTargetFilterOverride.Value;

            if (CanTriggerSkill(isPlayerSelection))
            {
                if (SetAutoAttackTarget(automatic, allowWithoutTarget))
                {
                    if (IsMovingForAutoAttack)
                    {
                        StopAutoAttackReachTarget(false);
                    }

                    // Sets the button flag, so OnUpdate keeps attacking after this first trigger.
                    NotifyAutoAttackButton();
                    StartAction();
                    // With no target but active targeting for this skill, the attack goes to the
                    // targeting area's offset and direction.
                    if (skillTargeting != null && skillTargeting.CurrentSkill == this && target == null)
                    {
                        skillTargeting.SetMarkerRotation();
                        TriggerSkill(target, skillTargeting.GetTargetAreaPositionOffset(), skillTargeting.GetTargetAreaDirection(), isPlayerSelection);
                    }
                    else
                    {
                        TriggerSkill(target, isPlayerSelection);
                    }
                }
            }
            else
            {
                futureTarget = null;
                if (skillTargeting != null)
                {
                    futureTarget = (skillTargeting.CurrentSkill == this) ? skillTargeting.CurrentTarget : null;
                }
            }
        }

        /// <summary>
        /// The minion key takes priority when both keys are held; with neither held, the default
        /// character types are returned.
        /// </summary>
        public CharacterType GetCharacterTypeTargetOverrideBasedOnInput()
        {
            if (charComp.Input.MOBAAutoAttackMinionTarget.IsPressed)
                return CharacterType.TeamMinion | CharacterType.NeutralCreep | CharacterType.NeutralBoss;
            else if (charComp.Input.MOBAAutoAttackTowerTarget.IsPressed)
                return CharacterType.MobaBuilding;
            else
                return SkillComponent.TargetFilters.Default.CharacterTypes;
        }

        /// <summary>
        /// The delay is counted from the start of the attack and not from the hit, and the timer is
        /// armed before the base start runs.
        /// </summary>
        public override void StartSkill(int rngSeed)
        {
            attackDelayTimer = AttackDelay;
            UpdateEnabled();

            willAutoAttackWhenDelayOver = false;
            if (!charComp.IsMobaBuilding)
            {
                NextAttackBlocked = true;
            }

            base.StartSkill(rngSeed);
        }

        public override void ResetSkill()
        {
            base.ResetSkill();
            NextAttackBlocked = false;
        }

        #endregion

        /// <summary>
        /// Only players and human-controlled characters walk toward targets; for any other
        /// character nothing happens. An ongoing attack is stopped first, and ActivatedFromButton
        /// is saved and put back because StopAutoAttack clears it.
        /// </summary>
        private void StartAutoAttackReachTarget(ITargetable targetable)
        {
            if (charComp.IsPlayer || charComp.IsControlledByHumanPlayer)
            {
                if (IsAutoAttacking)
                {
                    var autoAttackFromButton = ActivatedFromButton;
                    StopAutoAttack(false);
                    ActivatedFromButton = autoAttackFromButton;
                }

                HealthComponent previousReachTargetHealth = reachTarget?.Health;
                if (previousReachTargetHealth != null)
                    previousReachTargetHealth.DeathEvent -= ReachTargetDeathEvent;
                IsMovingForAutoAttack = true;
                reachTarget = targetable;
                HealthComponent reachTargetHealth = reachTarget.Health;
                if (reachTargetHealth != null)
                    reachTargetHealth.DeathEvent += ReachTargetDeathEvent;
                MarkTarget(reachTarget);

                // The AI is reset and given the target, source and position as blackboard
                // knowledge, and an earlier DestinationReached entry is removed.
                charComp.AIController.ResetAI();
                BlackBoardComponent bb = charComp.BlackBoard;
                Target target = new Target(targetable);
                bb.AddKnowledge(BlackBoardComponent.Keys.AttackTarget, target);
                bb.AddKnowledge(BlackBoardComponent.Keys.AttackSource, SkillHudPosition);
                bb.AddKnowledge(BlackBoardComponent.Keys.LockedTargetPosition, targetable.Transform.Position);
                bb.RemoveKnowledge(BlackBoardComponent.Keys.DestinationReached);

                // Protects the new walk from unforced stops for ReachRangeInterruptionDelay.
                reachRangeInterruptionTimer = ReachRangeInterruptionDelay;

                UpdateEnabled();
            }
        }

        /// <summary>
        /// An unforced call does nothing while the interruption timer runs. Otherwise it drops the
        /// death subscription, the inputs, the blackboard entries and the touch control, and resets
        /// the AI, and then either stops the attack or sets the button flag.
        /// </summary>
        public void StopAutoAttackReachTarget(bool stopAutoAttack, bool force = false)
        {
            // Continue trying to move if not interrupted or forced to interrupt
            if (force || reachRangeInterruptionTimer <= Time.Zero)
            {
                if (IsMovingForAutoAttack)
                {
                    IsMovingForAutoAttack = false;
                    HealthComponent reachTargetHealth = reachTarget.Health;
                    if (reachTargetHealth != null)
                        reachTargetHealth.DeathEvent -= ReachTargetDeathEvent;
                    reachTarget = null;

                    charComp.Input.ApplyInputs(true, 0, true, 0, false, false);
                    BlackBoardComponent bb = charComp.BlackBoard;
                    bb.RemoveKnowledge(BlackBoardComponent.Keys.AttackTarget);
                    bb.RemoveKnowledge(BlackBoardComponent.Keys.AttackSource);
                    bb.RemoveKnowledge(BlackBoardComponent.Keys.Path); // Just in case we're pressing a move button, to avoid a still running animation
                    bb.ClearTouchControl();

                    charComp.AIController.ResetAI();
                }
                
                if (stopAutoAttack)
                    StopAutoAttack(force);
                else // Needed to know that the player was trying to auto-attack (doesn't start it because a skill can't be used if moving)
                    ActivatedFromButton = true;
            }
        }

        /// <summary>
        /// Forces a full stop of the walk and of the attack when the walked-toward target dies.
        /// </summary>
        private void ReachTargetDeathEvent(object sender, DamageReceivedEventArgs e)
        {
            StopAutoAttackReachTarget(true, true);
        }

        #region Required for AI

        public List<ITargetable> listTarget()
        {
            return ListNearEnemies(15, true);
        }

        #region Collateral target

        /// <summary>
        /// Returns objects in the cone in front of the owner, without the main target;
        /// rangeOverride replaces Range when it is given.
        /// </summary>
        [Scriptable]
        public List<GameObject> GetCollateralTargets(float? rangeOverride)
        {
            if (collateralConeTargetSelector != null)
            {
                collateralConeTargetSelector.Cone.Angle = CollateralAngle;
                collateralConeTargetSelector.Cone.Radius = rangeOverride ?? Range;

                List<GameObject> affectedObjects = collateralConeTargetSelector.GetAffectedObjectsInConeWithNormalizedDir(SkillOwner.Front, Vector3.Zero);
                affectedObjects.Remove(AutoAttackTarget?.GameObject);
                return affectedObjects;
            }

            return new List<GameObject>();
        }

        #endregion
        #endregion

        #region Pause

        /// <summary>
        /// The skill being waited on; while it is not null, CurrentlyApplyingSkillChanged is
        /// subscribed.
        /// </summary>
        private SkillComponent skillToWait;

        /// <summary>
        /// Forces the end of any walk and of the attack, subscribes to skill changes only once, and
        /// later calls only replace the skill being waited on.
        /// </summary>
        public void Pause(SkillComponent skill)
        {
            StopAutoAttackReachTarget(true, true);
            if (skillToWait == null)
            {
                charComp.SkillManager.CurrentlyApplyingSkillChanged += CurrentlyApplyingSkillChanged;
            }

            skillToWait = skill;
        }

        /// <summary>
        /// Fires once the awaited skill stops applying and can be interrupted; it then unsubscribes
        /// and asks the skill manager to start this skill, and the two flags keep the OnUpdate loop
        /// retrying if that start does not happen.
        /// </summary>
        private void CurrentlyApplyingSkillChanged(SkillComponent previous, SkillComponent current)
        {
            if (previous == skillToWait && skillToWait.SkillCanBeInterrupted)
            {
                skillToWait = null;
                charComp.SkillManager.CurrentlyApplyingSkillChanged -= CurrentlyApplyingSkillChanged;
                charComp.SkillManager.TryToStartSkill(this, delegate(bool canStart)
                {
                    if (canStart)
                    {
                        ActivateAutoAttack(true, true, false);
                    }

                    startAutoAttackCancellationToken = null;
                }, true, ref startAutoAttackCancellationToken);
                ActivatedFromButton = true;
                willAutoAttackWhenDelayOver = true;
            }
        }

        #endregion

        /// <summary>
        /// Keeps OnUpdate running while either timer counts down or attacking is on, so the timers
        /// reach zero.
        /// </summary>
        protected override bool ShouldBeEnabled()
        {
            return (reachRangeInterruptionTimer > Time.Zero) || (attackDelayTimer > Time.Zero) || IsAutoAttacking || base.ShouldBeEnabled();
        }

    }
}
