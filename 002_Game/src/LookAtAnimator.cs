/*
 * Turns a camera toward a target object and back, as a rotation local to the camera's parent,
 * eased over a set duration. A caller starts the turn with StartTransitionTo and can reverse it
 * with StartTransitionFrom. Each reverse or forward run calls its callback once when its end is
 * reached, while ResetLookAt drops straight back to no rotation. Each frame PreUpdate re-aims at
 * the target's current position, and Update advances the progress that LocalRotation blends with.
 */
using System;
using Ixtarex.Engine;

namespace Game
{   
    internal class LookAtAnimator : CameraAnimation
    {
        private GameObject targetObject;
        
        private Quaternion relativeRotation = Quaternion.Identity;
        
        private float transitionProgress;
        public Time TransitionDuration = Time.FromSeconds(1f);

        private bool transitionToTargetStarted;
        private bool transitionFromTargetStarted;
        
        private CameraComponent camera;

        private Action Done;

        public override Quaternion LocalRotation
        {
            get
            {
                // The full look rotation is held after the to-transition ends, since that flag
                // stays set until StartTransitionFrom or ResetLookAt clears it.
                if (transitionToTargetStarted || transitionFromTargetStarted)
                {
                    return Quaternion.Slerp(Quaternion.Identity, relativeRotation, GameMath.SmootherStep(transitionProgress));
                }
                return Quaternion.Identity;
            }
        }

        public LookAtAnimator(CameraComponent cam)
        {
            camera = cam;
        }

        public override void PreUpdate(Time dt)
        {
            // This calls base.PreUpdate.
            base.PreUpdate(dt);
            
            if (transitionToTargetStarted || transitionFromTargetStarted)
            {
                // The direction from the parent to the target is turned into the parent's local
                // frame every frame, so the rotation follows a moving target and the parent's own
                // turning. This needs a target and a parent on the camera's object.
                Vector3 wDir = (targetObject.WorldPosition - camera.GameObject.Parent.WorldPosition).GetNormalized();
                Vector3 lDir = camera.GameObject.Parent.WorldRotation.Inverse() * wDir;
                relativeRotation = Quaternion.LookRotation(lDir, Vector3.Up);
            }

        }

        public override void Update(Time dt)
        {
            base.Update(dt);

            if (transitionToTargetStarted || transitionFromTargetStarted)
            {
                // Progress moves by dt over the duration, upward toward the target and downward on
                // the way back. With a 2 s duration and 0.5 s frames it steps 0, 0.25, 0.5, 0.75,
                // 1.
                transitionProgress = GameMath.Clamp01(transitionProgress + (transitionFromTargetStarted ? -1f : 1f) *
                    dt.Seconds / TransitionDuration.Seconds);
                if (transitionFromTargetStarted && transitionProgress <= 0f)
                {
                    transitionFromTargetStarted = false;
                    // The callback is cleared before it runs, so it fires once, and a new
                    // transition started from inside it keeps its own callback.
                    var done = Done;
                    Done = null;
                    done?.Invoke();
                }
                else if (transitionToTargetStarted && transitionProgress >= 1f)
                {
                    var done = Done;
                    Done = null;
                    done?.Invoke();
                }
            }
        }

        public void StartTransitionTo(GameObject target, float duration, Action done)
        {
            // Ignored while either direction is active, including after the turn has already
            // arrived.
            if(!transitionToTargetStarted && !transitionFromTargetStarted)
            {
                TransitionDuration = Time.FromSeconds(duration);
                targetObject = target;
                transitionProgress = 0f;
                transitionToTargetStarted = true;
                transitionFromTargetStarted = false;
                Done = done;
            }
        }

        public void StartTransitionFrom(float duration, Action done)
        {
            // Only reverses a to-transition, and always restarts the return from full rotation
            // whatever progress had been reached.
            if (transitionToTargetStarted)
            {
                TransitionDuration = Time.FromSeconds(duration);
                transitionProgress = 1f;
                transitionToTargetStarted = false;
                transitionFromTargetStarted = true;
                Done = done;
            }
        }

        public void ResetLookAt()
        {
            transitionToTargetStarted = false;
            transitionFromTargetStarted = false;
            transitionProgress = 0f;

        }
    }
}
