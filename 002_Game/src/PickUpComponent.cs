/*
 * A pickup zone applies an effect to champions who come within Range, then moves between Active,
 * Cooldown and Inactive states. OnPostStart caches the grid cells in range and picks the first
 * state from SpawnDelay. OnUpdate counts the cooldown down until the pickup is Active again. Each
 * state change updates the visual, the looping sound and the minimap icon. Changes reach clients
 * through remote calls routed by CheckAndCall, and a state snapshot is sent when clients request
 * initial synchronization.
 */
using Ixtarex.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System.Collections.Generic;
using System.Linq;
using Game.Util;
using Ixtarex.Util.Animators;

namespace Game
{
    [Scriptable]
    abstract class PickUpComponent : TriggerComponent, IMinimapIcon
    {
        /// <summary>
        /// Range is compared squared in IsInZone, and the cells are found from it only once, in
        /// OnPostStart.
        /// </summary>
        [Radius]
        public float Range { get; set; } = 2;
        /// <summary>
        /// A positive value starts the pickup in Cooldown with its visual hidden; zero or less
        /// starts it Active.
        /// </summary>
        public Time SpawnDelay { get; set; } = Time.FromSeconds(1);
        /// <summary>
        /// If this is zero or less, a trigger leaves the pickup Active, so it can fire again on the
        /// next entry.
        /// </summary>
        public Time CooldownDelay { get; set; } = Time.FromSeconds(5);
        VfxAnimatorComponent vfxAnimator;
        SoundEmitter loopingActiveSFX;

        bool shouldRespawn = true;

        /// <summary>
        /// Called once per affected character; with AffectAllAllies, once for each alive member of
        /// the entering character's faction.
        /// </summary>
        protected abstract void ActivateEffect(CharacterComponent champion);

        public bool AffectAllAllies { get; set; }
        /// <summary>
        /// Null lets any faction trigger the pickup.
        /// </summary>
        public FactionComponent FactionToAffect { get; set; }
        
        [Scriptable]
        [TemplateIgnore(true)]
        public bool ShouldRespawn
        {
            get { return shouldRespawn; }
            // Acts only on a real change and goes through DisableRespawn so the change is
            // replicated; the argument is the new ShouldRespawn value.
            set
            {
                if (shouldRespawn != value)
                {
                    DisableRespawn(value);
                }
            }
        }

        [RemoteAttribute(
            callerEndpoint: RemoteAttribute.Permission.Master,
            calleeEndpoint: RemoteAttribute.Permission.Slave)]
        public void DisableRespawn(bool newValue)
        {
            // The result of CheckAndCall is ignored here, so the local assignment below runs on
            // both ends.
            this.CheckAndCall(() => DisableRespawn(newValue));
            shouldRespawn = newValue;
            // OnUpdate counts down only in Cooldown, so dropping to Inactive stops the pickup from
            // coming back.
            if (!shouldRespawn && CurrentState == State.Cooldown)
                CurrentState = State.Inactive;
        }

        public GameObject Visual { get; set; }
        [Sound] public string LoopingActiveSFX { get; set; }
        [Sound] public string TriggerSFX { get; set; }

        State currentState;
        /// <summary>
        /// Setting this property refreshes visuals and the minimap; OnPostStart writes the field
        /// directly and calls UpdateVisual itself.
        /// </summary>
        State CurrentState
        {
            get { return currentState; }
            set
            {
                if (currentState != value)
                {
                    var oldState = currentState;
                    currentState = value;
                    UpdateVisual();
                    // The icon is shown while Active or Cooldown: it is removed on entering
                    // Inactive and added again on leaving it.
                    if (minimap != null && !string.IsNullOrEmpty(MinimapIconPath))
                    {
                        if (currentState == State.Inactive)
                            minimap.RemoveAdditionalIcon(this);
                        else if (oldState == State.Inactive)
                            minimap.AddAdditionalIcon(this);
                    }
                }
            }
        }

        Time timer;
        GridComponent grid;
        List<GridComponent.Cell> cells;
        MinimapComponent minimap;
        ApplicationRole applicationRole;

        public string MinimapIconPath { get; set; }

        protected PickUpComponent()
        {
        }

        public override void OnStart()
        {
            base.OnStart();

            applicationRole = new ApplicationRole(World);

            // Only the server or an offline game detects entries; multiplayer clients learn of
            // them through the remote TargetEntered.
            if (applicationRole.IsServerOrClientOffline)
                Entered += TargetEntered;

            if (applicationRole.IsMultiplayerServer)
                World.GetGlobalComponent<MultiplayerComponent>().InitialSynchronizationRequested += InitialSynchronizationRequested;

            vfxAnimator = Visual?.GetComponent<VfxAnimatorComponent>();
            // When the animator finishes its end effect, the visual is hidden rather than
            // destroyed, so it can be enabled again later.
            if (vfxAnimator != null)
                vfxAnimator.DestroyDelegate = () =>
                {
                    Visual.Enabled = false;
                };

            minimap = World.GetGlobalComponent<MinimapComponent>();
            // The field still holds the enum default, Active, at this point, so the icon is added
            // whenever a minimap and an icon path exist.
            if (CurrentState != State.Inactive && minimap != null
                && !string.IsNullOrEmpty(MinimapIconPath))
            {
                minimap.AddAdditionalIcon(this);
            }
        }

        public override void OnPostStart()
        {
            base.OnPostStart();

            grid = World.GetGlobalComponent<GridComponent>();
            cells = grid.FindCellsInRange(GameObject, Range).ToList();

            if (SpawnDelay > Time.Zero)
            {
                // Active and Cooldown both show the icon, so skipping the setter loses no minimap
                // update.
                currentState = State.Cooldown;
                timer = SpawnDelay;
                if (Visual != null)
                    Visual.Enabled = false;
            }
            else
            {
                currentState = State.Active;
            }

            UpdateVisual();
        }

        public override void OnUpdate()
        {
            // Trigger processing runs only where entries are detected, but the countdown below
            // runs on every role so client timers keep pace.
            if (applicationRole.IsServerOrClientOffline)
                base.OnUpdate();

            switch (currentState)
            {
                case State.Cooldown:
                    // Example: with CooldownDelay 5 s and frames of 0.02 s, the pickup turns
                    // Active after 250 updates.
                    timer -= World.DeltaTime;
                    if (timer <= Time.Zero)
                    {
                        CurrentState = State.Active;
                    }
                    break;
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            Entered -= TargetEntered;

            if (applicationRole.IsMultiplayerServer)
                World.GetGlobalComponent<MultiplayerComponent>().InitialSynchronizationRequested -= InitialSynchronizationRequested;

            if (vfxAnimator != null)
                vfxAnimator.DestroyDelegate = null;
            if (loopingActiveSFX != null)
            {
                loopingActiveSFX.Stop();
                loopingActiveSFX = null;
            }
            minimap?.RemoveAdditionalIcon(this);
        }

        protected override IEnumerable<GameObject> GetTargets()
        {
            // Only champions in the cells cached at OnPostStart count as targets.
            return cells.SelectMany(x => x.characters.Where(y => y.IsChampion).Select(y => y.GameObject));
        }

        protected override bool IsInZone(Vector3 position)
        {
            // Only Cooldown is excluded; entries while Inactive still reach TargetEntered, whose
            // Active check ignores them on the server.
            if (CurrentState == State.Cooldown) return false;
            // A 2D squared distance with a strict test: with Range 2, a champion exactly 2 units
            // away is outside.
            return GameObject.WorldPosition.Distance2DSq(position) < Range * Range;
        }

        private void TargetEntered(object sender, TriggerZoneEventArgs e)
        {
            TargetEntered(e.GameObject);
        }

        [RemoteAttribute(
        callerEndpoint: RemoteAttribute.Permission.Master,
        calleeEndpoint: RemoteAttribute.Permission.Slave)]
        private void TargetEntered(GameObject go)
        {
            // Only an Active pickup forwards the trigger to clients.
            if (currentState == State.Active)
                this.CheckAndCall(() => TargetEntered(go));

            // A client applies the effect even if its own state lags, because the server has
            // already accepted the entry.
            if (currentState == State.Active || applicationRole.IsClientMultiplayer)
            {
                var championComponent = go.GetComponent<CharacterComponent>();
                if (championComponent != null)
                {
                    if (FactionToAffect == null || championComponent.Faction == FactionToAffect)
                    {
                        if (AffectAllAllies)
                        {
                            foreach (var championFactionMember in championComponent.Faction.AliveCharactersInTheFaction)
                            {
                                ActivateEffect(championFactionMember);
                            }
                        }
                        else
                        {
                            ActivateEffect(championComponent);
                        }
                        // The timer is set after the state because the state setter does not touch
                        // it.
                        if (CooldownDelay > Time.Zero)
                        {
                            CurrentState = ShouldRespawn ? State.Cooldown : State.Inactive;
                            timer = CooldownDelay;
                        }
                        if (!World.Headless && !string.IsNullOrEmpty(TriggerSFX))
                        {
                            // The trigger sound plays only when the entering character is a
                            // player.
                            if (go.GetComponent<CharacterComponent>()?.IsPlayer ?? false)
                                World.Audio?.PlaySound(TriggerSFX, GameObject);
                        }
                    }
                }
            }
        }

        private void InitialSynchronizationRequested(MultiplayerComponent.InitialSyncronizationType syncType, RemoteSource source)
        {
            if (syncType == MultiplayerComponent.InitialSyncronizationType.CurrentStateOnly ||
                syncType == MultiplayerComponent.InitialSyncronizationType.NewPlayerConnected)
                SendInitialSynchronizationState();
        }

        public void SendInitialSynchronizationState()
        {
            // The timer is sent in milliseconds; the receiver uses it only when the state is
            // Cooldown.
            SetInitialSynchronizationState(CurrentState, ShouldRespawn, timer.Milliseconds);
        }

        [RemoteAttribute(
        callerEndpoint: RemoteAttribute.Permission.Master,
        calleeEndpoint: RemoteAttribute.Permission.Slave)]
        private void SetInitialSynchronizationState(State state, bool shouldRespawn, float currentMsTime)
        {
            // When CheckAndCall returns true, the method returns without applying the values.
            if (this.CheckAndCall(() => SetInitialSynchronizationState(state, shouldRespawn, currentMsTime)))
                return;
            CurrentState = state;
            DisableRespawn(shouldRespawn);
            // Restoring the remaining time keeps a late-joining client's countdown in step with
            // the server.
            if (CurrentState == State.Cooldown)
                timer = Time.FromMilliseconds(currentMsTime);
        }


        private void UpdateVisual()
        {
            if (World.Headless || Visual == null) return;

            switch (currentState)
            {
                case State.Active:
                    Visual.Enabled = true;
                    vfxAnimator?.TriggerStart();
                    // The emitter is created once per Active period; the null check stops a second
                    // loop from starting.
                    if (!string.IsNullOrEmpty(LoopingActiveSFX) && loopingActiveSFX == null)
                    {
                        loopingActiveSFX = World.Audio?.CreateEmitter(LoopingActiveSFX, GameObject.WorldPosition,
                                                                     -1, -1, true, -1, true);
                        loopingActiveSFX?.PlayVXN("loop");
                    }
                    break;

                case State.Cooldown:
                case State.Inactive:
                    // With an animator, TriggerEnd plays the fade and DestroyDelegate hides the
                    // visual later; without one, it is hidden at once.
                    if (Visual.Enabled)
                        vfxAnimator?.TriggerEnd();
                    if (vfxAnimator == null)
                        Visual.Enabled = false;
                    if (loopingActiveSFX != null)
                    {
                        // The emitter is moved to its end state and released, not stopped; OnStop
                        // stops any emitter that is still held.
                        loopingActiveSFX.SetVXNState("end");
                        loopingActiveSFX = null;
                    }
                    break;
            }
        }


        /// <summary>
        /// Active is the default value, so a new instance counts as Active until OnPostStart sets
        /// the state.
        /// </summary>
        private enum State
        {
            Active,
            Cooldown,
            Inactive
        }
    }
}
