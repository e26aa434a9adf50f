/*
 * Keeps rigid bodies on child objects disabled until the destructible is activated, then turns
 * them and their colliders on, syncs them to the game object and pushes them with the scaled
 * impulse. While the inherited timer is positive and a wind component was found, each physics step
 * also pushes every body along the wind's facing. OnCreate collects the bodies, OnStart disables
 * them and picks the first active wind, so activation relies on both having run.
 */
using Ixtarex;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Editor;
using Ixtarex.Sequences;
using Ixtarex.Templates.Components;
using Ixtarex.Util;

namespace Game
{
    [Scriptable]
    [Component("Objects/Physics Destructible", false)]
    class PhysicsDestructibleComponent : DestructibleComponent
    {
        /// <summary>
        /// Value with which the impulse (that propels away the rigid bodies) is multiplied
        /// </summary>
        public float ImpulseMultiplier { get; set; } = 1;

        /// <summary>
        /// The rigid bodies that should be released by the destructible
        /// </summary>
        [Synchronized]
        List<RigidBodyComponent> rigidBodies;

        /// <summary>
        /// Reference to a wind component, used to apply wind to this destructible when it is destroyed
        /// </summary>
        private RagdollWindComponent ragdollWind;


        protected override void OnCreate()
        {
            base.OnCreate();
            
            // Only children's components are searched, so a rigid body on this object itself is
            // never released.
            rigidBodies = GameObject.Children.SelectMany(x => x.AllComponents).OfType<RigidBodyComponent>().ToList();
            toShrink = GameObject.AllComponents.OfType<ConvexMeshColliderComponent>().Select(x=>x.GameObject).ToList();
            
            if (MainLoop.IsEditor)
            {
                var convexMeshCollidersThatNeedSerializationData =
                    this.GameObject.AllComponents.OfType<ConvexMeshColliderComponent>();
                foreach (var convexMeshColliderComponent in convexMeshCollidersThatNeedSerializationData)
                {
                    // In the editor, collider data is generated only where none has been
                    // serialized yet.
                    if (string.IsNullOrEmpty(convexMeshColliderComponent.SerializationData))
                        convexMeshColliderComponent.Generate();
                }
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            foreach (var rb in rigidBodies)
            {
                rb.Enabled = false;
                rb.Colliders.ForEach(x => x.Enabled = false);
            }
            
            ragdollWind = World.EnumerateActiveComponents<RagdollWindComponent>().FirstOrDefault();
        }

        public override void OnPhysicsUpdate()
        {
            base.OnPhysicsUpdate();

            if (timer > Time.Zero && ragdollWind != null)
            {
                foreach (var rb in rigidBodies)
                {
                    // Force is wind front times WindForce times ImpulseMultiplier; WindForce 2 and
                    // multiplier 1.5 give 3 along the front.
                    rb.ApplyForce(World.PhysicsDeltaTime.Seconds, ragdollWind.GameObject.Front*ragdollWind.WindForce* ImpulseMultiplier);
                }
            }
        }
        
        [Scriptable]
        public override void ActivateDestructible(Vector3 impulseDirection)
        {
            base.ActivateDestructible(impulseDirection);

            foreach (var body in rigidBodies)
            {
                body.Enabled = true;
                body.Colliders.ForEach(x => x.Enabled = true);
                // Syncing before the impulse starts each body from the object's current pose.
                body.SyncFromGameObject();
                body.ApplyLinearImpulse(impulseDirection * ImpulseMultiplier);
            }
        }
    }
}
