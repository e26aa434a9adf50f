/*
 * Drives a boss's Morpheme animation network from gameplay. Properties and scriptable methods
 * write control parameters, such as the look-at point, skill position, attack or skill index and
 * spawn choice, and send messages for stance moves, spawn, idle, interrupt and death. The
 * component is also its own skill animator: it decides whether a skill's animation is playing by
 * checking the active network tags together with the stored index. OnStart pushes property values
 * stored before creation and subscribes to discrete events, and OnStop unsubscribes. Each stance
 * request keeps an EventOut that is triggered once, when the matching arrive event fires, and then
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using static Ixtarex.Sequences.MethodBlock;
using Ixtarex.Engine.Components;
using Ixtarex.Engine.Tween;
using Ixtarex.Util;
using Ixtarex.Util.Logging;

namespace Game
{
    [Scriptable]
    internal class BossAnimatorComponent : GameMorphemeAnimatorComponent<BossAnimatorComponent.BossMorphemeID, BossAnimatorComponent.BossMorphemeMessage>, ISkillAnimator
    {
        [Scriptable]
        public enum BossMorphemeID
        {
            AttackIndex           = 0,
            SkillIndex            = 1,
            SkillPosX             = 2,
            SkillPosY             = 3,
            SkillSmash            = 4,
            RightAxe              = 5,
            SkillMoveSpeedModifier= 6,
            UseLookAt             = 7,
            SpawnIndex            = 8,
            StanceState           = 9,
            LookAtPos             = 10,
        }

        /// <summary>
        /// Backing field that can be set before the network exists; OnStart writes it to the
        /// network afterwards.
        /// </summary>
        private bool _shouldLookAtPlayer;

        [Scriptable]
        public bool ShouldLookAtPlayer
        {
            get { return _shouldLookAtPlayer; }
            set
            {
                _shouldLookAtPlayer = value;
                // Before creation only the field is stored; the self-assignment in OnStart writes
                // it later.
                if (Created)
                    SetFloat(BossMorphemeID.UseLookAt, _shouldLookAtPlayer ? 1 : 0);
            }
        }

        /// <summary>
        /// Fallback look-at point used when no object or position override is set; the player
        /// target replaces only its X.
        /// </summary>
        public Vector3 BaseLookAtValue { get; set; } = new Vector3(0, 11, 15);

        private bool _shouldUseSpawnAnimation = true;

        public bool ShouldUseSpawnAnimation
        {
            get { return _shouldUseSpawnAnimation; }
            set
            {
                _shouldUseSpawnAnimation = value;
                if (Created)
                    SetFloat(BossMorphemeID.SpawnIndex, _shouldUseSpawnAnimation ? 0 : -1);
            }
        }

        internal override bool IsGameplay => true;

        private MainCharacterManagerComponent mainCharacterManager;
        private GameObject lookAtObject;
        private Vector3? lookAtPosition;

        internal override ISkillAnimator SkillAnimator
        {
            get { return this; }
        }

        /// <summary>
        /// Builds a new empty dictionary on every access, so no index-to-tag entries are defined.
        /// </summary>
        public override Dictionary<int, string> AnimIndexToTagTable
        {
            get
            {
                return new Dictionary<int, string>();
            }
        }

        public override Dictionary<string, int> AnimIndex_Values
        {
            get
            {
                return new Dictionary<string, int>();
            }
        }

        [Scriptable]
        public GameObject VFXOrigin { get; set; }

        [Scriptable]
        public bool UseEscapeAnimation { get; set; }

        public override void OnStart()
        {
            base.OnStart();
            // These self-assignments re-run the setters, so values stored while Created was false
            // are written to the network now.
            ShouldLookAtPlayer = ShouldLookAtPlayer;
            ShouldUseSpawnAnimation = ShouldUseSpawnAnimation;
            // Paired with the removal in OnStop, so the handler stays attached only while the
            // component runs.
            Morpheme.OnDiscreteEvent += OnMorphemeDiscreteEvent;
        }

        public override void OnPostStart()
        {
            base.OnPostStart();
            // Stays null if no manager is active; the null-conditional checks in OnUpdate and
            // GetLookAt cover that case.
            mainCharacterManager = World.EnumerateActiveComponents<MainCharacterManagerComponent>().FirstOrDefault();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // LookAtPos is written only when some target source exists. If the player target is
            // wanted but no live followed character exists, nothing is written and the network
            // keeps its last value.
            if (lookAtObject != null || lookAtPosition.HasValue || (ShouldLookAtPlayer && (mainCharacterManager?.CharacterFollowed != null && !mainCharacterManager.CharacterFollowed.GameObject.IsDisposed())))
                SetVector3(BossMorphemeID.LookAtPos, GetLookAt());
        }

        public override void OnStop()
        {
            base.OnStop();
            Morpheme.OnDiscreteEvent -= OnMorphemeDiscreteEvent;
        }

        /// <summary>
        /// Priority is a live look-at object, then an explicit position, then the player. A
        /// disposed object is skipped. Example: with the base (0, 11, 15) and a followed player at
        /// X = 4, the result is (4, 11, 15).
        /// </summary>
        protected virtual Vector3 GetLookAt()
        {
            Vector3 value = BaseLookAtValue;
            if (lookAtObject != null && !lookAtObject.IsDisposed())
                return lookAtObject.WorldPosition;
            if (lookAtPosition.HasValue)
                return lookAtPosition.Value;
            if (ShouldLookAtPlayer)
            {
                if (mainCharacterManager?.CharacterFollowed != null && !mainCharacterManager.CharacterFollowed.GameObject.IsDisposed())
                    value.X = mainCharacterManager.CharacterFollowed.Transform.Position.X;
            }
            return value;
        }

        public override void SetClipRatio(float ratio)
        {
        }

        [Scriptable]
        public void GoToNearStance(EventOut eventOut)
        {
            SendMorphemeMessage(BossMorphemeMessage.GoNear);
            // A second call before arrival replaces the pending EventOut, and the earlier one is
            // never triggered.
            arrivedAtNearStanceEventOut = eventOut;
        }

        [Scriptable]
        public void GoToFarStance(EventOut eventOut)
        {
            SendMorphemeMessage(BossMorphemeMessage.GoFar);
            arrivedAtFarStanceEventOut = eventOut;
        }

        [Scriptable]
        public void SetLookAt(Vector3? position)
        {
            // Passing null clears the override so GetLookAt falls back to the other sources. The
            // parameter is not written here in that case; OnUpdate writes it on the next frame if
            // another source applies.
            lookAtPosition = position;
            if (position.HasValue)
                SetVector3(BossMorphemeID.LookAtPos, position.Value);
        }

        [Scriptable]
        public void SetLookAtObject(GameObject go)
        {
            lookAtObject = go;
            // Writes the parameter immediately instead of waiting for OnUpdate. Passing null
            // clears the object target.
            SetVector3(BossMorphemeID.LookAtPos, GetLookAt());
        }

        [Scriptable]
        public void SetSkillPosition(Vector3 position)
        {
            // The world point is converted into the boss's local space, and X and Z are negated.
            // Example: a local point (2, 0, 5) gives SkillPosX -2 and SkillPosY -5.
            position = GameObject.WorldToObject(position);
            SetFloat(BossMorphemeID.SkillPosX, -position.X);
            SetFloat(BossMorphemeID.SkillPosY, -position.Z);
        }

        [Scriptable]
        public void PlaySpawnAnimation1()
        {
            SendMorphemeMessage(BossMorphemeMessage.SpawnAnimation1);
        }

        [Scriptable]
        public void PlaySpawnAnimation2()
        {
            SendMorphemeMessage(BossMorphemeMessage.SpawnAnimation2);
        }

        [Scriptable]
        public void ForceIdle()
        {
            SendMorphemeMessage(BossMorphemeMessage.Idle);
        }

        internal override void UpdateMovement(Vector2 moveVector, float baseMoveSpeed, float buffedMoveSpeedModifier, float skillMoveSpeedModifier)
        {
        }

        public override void InterruptAnimation()
        {
            SendMorphemeMessage(BossMorphemeMessage.Interrupt);
        }

        internal override void OnRevive(bool forceRevive = false)
        {
        }

        internal override void OnDeath(Vector3 killingBlow, bool useRagdoll)
        {
            // Escape takes the place of Dead, and the return makes sure only one of the two
            // messages is sent.
            if (UseEscapeAnimation)
			{
				SendMorphemeMessage(BossMorphemeMessage.Escape);
				return;
			}
            SendMorphemeMessage(BossMorphemeMessage.Dead);
        }

        public enum BossMorphemeMessage
        {
            Dead            = 0,
            Escape          = 1,
            Idle            = 2,
            Attack          = 3,
            Skill           = 4,
            Interrupt       = 5,
            GoFar           = 6,
            GoNear          = 7,
            SpawnAnimation1 = 8,
            SpawnAnimation2 = 9,
        }

        /// <summary>
        /// True only when none of the five tags is active in the network.
        /// </summary>
        public bool CanStartNewSkill => !Morpheme.IsTagActive("IsSpawn")
            && !Morpheme.IsTagActive("IsSkill")
            && !Morpheme.IsTagActive("IsAttack")
            && !Morpheme.IsTagActive("IsMovingIn")
            && !Morpheme.IsTagActive("IsMovingAway");

        /// <summary>
        /// Always false, and the event below ignores subscribers, so no recovery animation is ever
        /// reported.
        /// </summary>
        public bool InSkillRecoveryAnimation => false;

        public event EventHandler<RecoveryAnimationType> RecoveryAnimationEnded
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Auto attacks are compared against AttackIndex and other skills against SkillIndex. The
        /// stored float is rounded first, so 2.9999 matches animation 3.
        /// </summary>
        public bool IsSkillAnimationPlaying(SkillComponent skill)
        {
            if (skill.IsAutoAttack())
            {
                if (!Morpheme.IsTagActive("IsAttack"))
                    return false;

                return GameMath.RoundInt(GetFloat(BossMorphemeID.AttackIndex)) == skill.CurrentSkillAnimation;
            }
            else
            {
                if (!Morpheme.IsTagActive("IsSkill"))
                    return false;

                return GameMath.RoundInt(GetFloat(BossMorphemeID.SkillIndex)) == skill.CurrentSkillAnimation;
            }
        }

        public bool CanTransitionFromSkillAnimation(SkillComponent skill)
        {
            return !IsSkillAnimationPlaying(skill);
        }

        public void PlayCurrentSkillAnimation(SkillComponent skill)
        {
            // The index is set before the message is sent, so it is already in place when the
            // network handles Attack or Skill.
            BossMorphemeID floatParam = skill.IsAutoAttack() ? BossMorphemeID.AttackIndex : BossMorphemeID.SkillIndex;
            SetFloat(floatParam, skill.CurrentSkillAnimation);

            BossMorphemeMessage message = skill.IsAutoAttack() ? BossMorphemeMessage.Attack : BossMorphemeMessage.Skill;
            SendMorphemeMessage(message);
        }

        public bool CanFinishAnimation(SkillComponent skill)
        {
            return !IsSkillAnimationPlaying(skill);
        }

        public void StartRecoveryAnimation(SkillComponent skill, bool canMoveWithoutInterrupting)
        {
        }

        protected virtual void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
        {
            // Each pending EventOut is cleared after it is triggered, so one stance request fires
            // at most once.
            switch (e.TrackName)
            {
                case "arrive_near":
                    arrivedAtNearStanceEventOut?.Trigger();
                    arrivedAtNearStanceEventOut = null;
                    break;

                case "arrive_far":
                    arrivedAtFarStanceEventOut?.Trigger();
                    arrivedAtFarStanceEventOut = null;
                    break;
            }
        }

        private EventOut arrivedAtNearStanceEventOut;
        private EventOut arrivedAtFarStanceEventOut;

        protected override int GetMessageID(BossMorphemeMessage message)
        {
            // Indexes morphemeMessages by the enum's integer value, so the enum numbering must
            // follow the order of that array.
            return morphemeMessages[(int)message];
        }

        protected override int GetControlParameterID(BossMorphemeID controlParameter)
        {
            // Same mapping for control parameters: the BossMorphemeID values index into
            // morphemeIds.
            return morphemeIds[(int)controlParameter];
        }
    }
}
