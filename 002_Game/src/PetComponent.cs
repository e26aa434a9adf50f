using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.AI;
using Ixtarex.Engine.Debugging;
using Ixtarex.Engine.Editor;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Engine.Rendering;

namespace Game
{
    /// <summary>
    /// PetComponent
    /// Class to run follow AI behavior & call pet animations.
    /// </summary>
    [Scriptable]
    [Component("Objects/Pet", false)]
    class PetComponent : CharacterFollowerComponent
    {
        private MeshComponent[] meshes = null;

        [Synchronized]
        private NavQueryComponent navQuery = null;

        [Synchronized]
        private MOBAMinionAnimatorComponent petAnimator = null;

        [Synchronized]
        private Time combatTime = Time.Zero;

        [Synchronized]
        private bool isVictorious = false;


        /// <summary>
        /// Gets or sets the duration for which the pet continues to display a combat idle animation when there is combat.
        /// </summary>
        public Time IdleCombatDuration { get; set; }

        /// <summary>
        /// Gets the materials of this game object.
        /// </summary>
        [TemplateIgnore(true), Browsable(false)]
        public MaterialComponent[] Materials { get; private set; }

        protected override void OnCreate()
        {
            base.OnCreate();

            // The animator is fetched without a null check and used on the next line, so a pet
            // object must carry a MOBAMinionAnimatorComponent.
            navQuery = this.GameObject.GetComponent<NavQueryComponent>();
            petAnimator = this.GameObject.GetComponent<MOBAMinionAnimatorComponent>();

            // HACK: We don't want the character controller to move the mesh around.
            petAnimator.Morpheme.GameObjectToApplyControllerTransform = null;

            Materials = this.GameObject.AllComponents.OfType<MaterialComponent>().ToArray();

            // Cache the meshes, because MeshComponent.UpdateWorldPosition is a VERY heavy function.
            meshes = this.GameObject.AllComponents.OfType<MeshComponent>().ToArray();

            var scaleComponent = GetComponent<CharacterBaseScaleComponent>();
            if (scaleComponent != null)
            {
                GameObject.LocalScale = Vector3.One * scaleComponent.BaseScale;
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            if (petAnimator.Morpheme.IsTagActive("IsDead"))
            {
                petAnimator.SendMorphemeMessage(MorphemeMessage.NotDead);
            }
        }

        public override void OnUpdate()
        {
            // Counting down the duration for which this minion will display the combatIdle animation.
            if (combatTime > Time.Zero)
            {
                combatTime -= World.DeltaTime;
                // Only an idle pet switches back to the plain idle animation; a running pet keeps
                // running and picks the right idle later through SetIdle.
                if (combatTime <= Time.Zero && state == CharacterFollowerState.Idle)
                {
                    SetIdle();
                }
            }
            base.OnUpdate();
        }

        public override void OnStop()
        {
            base.OnStop();

            // Clearing the owner unsubscribes from the old owner's damage event, so a stopped pet
            // no longer reacts to that owner's hits.
            SetOwner(null);
        }

        public override void SetOwner(CharacterComponent newOwner)
        {
            // Unsubscribe before the base call replaces the owner, otherwise the handler stays
            // attached to the previous owner.
            if (owner != null)
            {
                // Stop other damaged notifications from our owner.
                owner.Health.DamageReceivedEvent -= OwnerDamageReceived;
            }

            base.SetOwner(newOwner);

            if (owner != null)
            {
                // Receive damaged notifications from our new owner.
                owner.Health.DamageReceivedEvent += OwnerDamageReceived;

                // Apply a new elemental skin to match our new owner's element.
                var elementalSkinComponent = GameObject.AllComponents.OfType<CharacterElementalSkinComponent>().FirstOrDefault(x => x.Element == owner.Element && x.Gameplay);
                // No skin matching the owner's element with Gameplay set leaves the current skin
                // unchanged.
                elementalSkinComponent?.Apply();
            }
        }

        protected override void SetIdle()
        {
            base.SetIdle();

            // Check whether to play the combat idle animation
            if (combatTime > Time.Zero)
            {
                PlayAnimation(MorphemeMessage.CombatIdle);
            }
            else
            {
                PlayAnimation(MorphemeMessage.Idle);
            }

        }

        protected override void SetRunning(CharacterFollowerState newState)
        {
            // Sending Run only on a state change keeps the animation from restarting every time
            // the follower asks to run again.
            if (newState != state)
            {
                base.SetRunning(newState);
                PlayAnimation(MorphemeMessage.Run);
            }
        }

        public override void Kill()
        {
            base.Kill();

            PlayAnimation(MorphemeMessage.Dead);
        }

        public void Victory()
        {
            PlayAnimation(MorphemeMessage.Victory);
            // Set after playing, so the Victory message itself gets through; afterwards every
            // animation but Dead is ignored.
            isVictorious = true;
        }

        public void Destroy()
        {
            GameObject.Destroy();
        }

        public void SetVisible(bool visible)
        {
            // Only the cached meshes are toggled; meshes added after OnCreate are not affected.
            meshes.ForEach((x) => x.Enabled = visible);
        }

        protected override List<Vector3> GetPath(Vector3 petPos, Vector3 destination)
        {
            List<Vector3> path;
            if (BT_Action_PathCompute.ComputePathForSingleDestination(owner, petPos, ref destination, navMesh: navMesh, navQuery: navQuery, areaPermission: areaPermission, path: out path))
            {
                // The first point is the pet's own position, so it is dropped unless it is the
                // only point, e.g. a path of 3 points becomes 2.
                if (path.Count > 1)
                {
                    path.RemoveAt(0);
                }
            }
            else
            {
                // A failed path search yields an empty path rather than null.
                path = new List<Vector3>();
            }
            return path;
        }

        /// <summary>
        /// Event handler to update the time for which the pet should display a combat animation state.
        /// </summary>
        private void OwnerDamageReceived(object sender, DamageReceivedEventArgs e)
        {
            // Check whether to update the state
            bool oldCombatState = combatTime > Time.Zero;

            // Update the duration for which the pet will display a combat animation state.
            combatTime = IdleCombatDuration;

            // Check whether to update the state
            if (!oldCombatState && state == CharacterFollowerState.Idle)
            {
                // Only the first hit after combat ends re-selects the idle animation; later hits
                // just extend the timer back to IdleCombatDuration.
                SetIdle();
            }
        }

        private void PlayAnimation(MorphemeMessage message)
        {
            if (isVictorious && message != MorphemeMessage.Dead)
            {
                return;
            }

            petAnimator?.SendMorphemeMessage(message);
        }
    }
}
