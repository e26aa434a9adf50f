/*
 * Moves a camera in its parent's local frame from a resting pose, InitialPosition and
 * InitialRotation, toward an offset and rotation, and back again. The offset and rotation are
 * either taken from a target object or given directly. They are captured once when the transition
 * starts. Update then advances a progress value over the duration, and LocalPosition,
 * LocalRotation and FovOffset each blend by the eased progress. Callbacks fire once when either
 * end is reached, and ResetInitialPosition snaps back to the resting pose with its callback
 * deferred to the next PostUpdate.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
    internal class TransitionAnimator : CameraAnimation
    {
        
        private GameObject targetObject;
        private CameraComponent targetObjectCamera;
        private Angle initialFOV;
        
        private Vector3 relativePosition;
        private Quaternion relativeRotation;
        
        private float transitionProgress;
        public Time TransitionDuration = Time.FromSeconds(1f);
        
        private bool transitionToTargetStarted;
        private bool transitionFromTargetStarted;
        
        private CameraComponent camera;

        public Vector3 InitialPosition { get; set; } = Vector3.Zero;
        public Quaternion InitialRotation { get; set; } = Quaternion.Identity;
        /// <summary>
        /// Defaults to true, so LocalRotation returns the inverse of the blended rotation unless a
        /// caller turns this off.
        /// </summary>
        public bool UseInverseRotation { get; set; } = true;

        private Action Done;
        /// <summary>
        /// Kept apart from Done; it is run and cleared in PostUpdate rather than when progress
        /// reaches an end.
        /// </summary>
        private Action ResetDone;

        public override Vector3 LocalPosition
        {
            get
            {
                if(transitionToTargetStarted || transitionFromTargetStarted)
                    return Vector3.Lerp(InitialPosition, relativePosition,
                        GameMath.SmootherStep(transitionProgress));
                // Used while idle, and again once a return has brought progress back to 0.
                return InitialPosition;
            }
        }

        public override Quaternion LocalRotation
        {
            get
            {
                if (transitionToTargetStarted || transitionFromTargetStarted)
                {
                    var result = Quaternion.Slerp(InitialRotation, relativeRotation,
                        GameMath.SmootherStep(transitionProgress));
                    if (UseInverseRotation) result = result.Inverse();
                    return result;
                }
                return InitialRotation;
            }
        }

        public override Angle FovOffset
        {
            get
            {
                if ((transitionToTargetStarted || transitionFromTargetStarted) && targetObjectCamera != null)
                    return (targetObjectCamera.FOV - initialFOV) * GameMath.SmootherStep(transitionProgress);
                return base.FovOffset;
            }
        }

        /// <summary>
        /// Still true after a to-transition arrives, until it is reversed back to 0 or reset.
        /// </summary>
        public bool TransitionInProgress => transitionToTargetStarted || transitionFromTargetStarted;

        public TransitionAnimator(CameraComponent cam)
        {
            camera = cam;
        }

        public override void Update(Time dt)
        {
            base.Update(dt);

            if (transitionToTargetStarted || transitionFromTargetStarted)
            {
                transitionProgress = GameMath.Clamp01(transitionProgress + (transitionFromTargetStarted ? -1f : 1f) *
                    dt.Seconds / TransitionDuration.Seconds);
                if (transitionFromTargetStarted && transitionProgress <= 0f)
                {
                    transitionFromTargetStarted = false;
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

        public override void PostUpdate(Time dt)
        {
            base.PostUpdate(dt);
            // Runs at most once, on the first PostUpdate after ResetInitialPosition.
            ResetDone?.Invoke();
            ResetDone = null;
        }

        public void StartTransitionTo(GameObject target, float duration, Action done)
        {
            if(!transitionToTargetStarted && !transitionFromTargetStarted)
            {
                TransitionDuration = Time.FromSeconds(duration);
                targetObject = target;
                targetObjectCamera = target?.GetComponent<CameraComponent>();
                transitionProgress = 0f;
                transitionToTargetStarted = true;
                transitionFromTargetStarted = false;
                // The world-space gap from the camera to the target, expressed in the parent's
                // frame and fixed at this moment, so later movement of the target is not followed.
                relativePosition = camera.GameObject.Parent.WorldRotation.Inverse() *
                                   (targetObject.WorldPosition - camera.GameObject.WorldPosition);
                // The rotation that takes the target's orientation to the camera's. With
                // UseInverseRotation set, the blended result is inverted before use.
                relativeRotation = targetObject.WorldRotation.Inverse() * camera.GameObject.WorldRotation;
                Done = done;
                if(targetObjectCamera != null)
                {
                    // The starting FOV is recorded only when the target has a camera, matching the
                    // condition checked in FovOffset.
                    initialFOV = camera.FOV;
                }
            }
        }

        /// <summary>
        /// Takes the parent-frame offset and rotation directly instead of deriving them from a
        /// target object.
        /// </summary>
        public void StartTransitionTo(Vector3 relativePosition, Quaternion relativeRotation, float duration, Action done)
        {
            if (!transitionToTargetStarted && !transitionFromTargetStarted)
            {
                TransitionDuration = Time.FromSeconds(duration);
                transitionProgress = 0f;
                transitionToTargetStarted = true;
                transitionFromTargetStarted = false;
                this.relativePosition = relativePosition;
                this.relativeRotation = relativeRotation;
                Done = done;
            }
        }

        public void StartTransitionFromTarget(float duration, bool cancelTransitionTo, Action done)
        {
            if (transitionToTargetStarted)
            {
                // Cancelling restarts the return from full progress over the whole duration.
                // Otherwise progress is kept and the duration is scaled by it: a 2 s duration at
                // progress 0.4 becomes 0.8 s, so progress falls 1.25 per second and reaches 0
                // after 0.32 s.
                if (cancelTransitionTo)
                {
                    TransitionDuration = Time.FromSeconds(duration);
                    transitionProgress = 1f;
                }
                else TransitionDuration = Time.FromSeconds(duration * transitionProgress);
                transitionToTargetStarted = false;
                transitionFromTargetStarted = true;
                Done = done;
            }
        }

        /// <summary>
        /// Snaps straight back to the resting pose without easing; done runs on the following
        /// PostUpdate.
        /// </summary>
        public void ResetInitialPosition(Action done)
        {
            transitionToTargetStarted = false;
            transitionFromTargetStarted = false;
            transitionProgress = 0f;
            ResetDone = done;
        }
    }
}
