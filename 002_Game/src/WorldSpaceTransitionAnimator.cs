/*
 * Overrides a camera's world pose to carry it from its parent's current pose to a target object's
 * pose and back, eased over a set duration. The target's world position and rotation are captured
 * when the transition starts. The start of the blend is read from the parent on every call, so the
 * parent may move while the destination stays put. Outside a transition both pose properties
 * return null. Callbacks fire once at either end, and the callback given to ResetInitialPosition
 * waits for the next PostUpdate.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
    internal class WorldSpaceTransitionAnimator : CameraAnimation
    {
        /// <summary>
        /// Set from the camera's own world pose by StartTransitionTo, while the pose getters blend
        /// from the parent's pose.
        /// </summary>
        public Vector3 InitialPosition { get; set; } = Vector3.Zero;
        public Quaternion InitialRotation { get; set; } = Quaternion.Identity;
        
        private GameObject targetObject;
        
        /// <summary>
        /// Defaults to false here, so the blended world rotation is used as it is unless a caller
        /// sets this.
        /// </summary>
        public bool UseInverseRotation { get; set; }
        
        private Vector3 worldPosition;
        private Quaternion worldRotation;

        private float transitionProgress;
        public Time TransitionDuration = Time.FromSeconds(1f);

        private bool transitionToTargetStarted;
        private bool transitionFromTargetStarted;

        private CameraComponent camera;

        private Action Done;
        private Action ResetDone;

        public override Vector3? WorldPosition
        {
            get
            {
                // The start point is the parent's world position read on each call, so a moving
                // parent shifts the path while its end stays fixed.
                if (transitionToTargetStarted || transitionFromTargetStarted)
                    return Vector3.Lerp(camera.GameObject.Parent.WorldPosition,
                        worldPosition, GameMath.SmootherStep(transitionProgress));
                return null;
            }
        }

        public override Quaternion? WorldRotation
        {
            get
            {
                if (transitionToTargetStarted || transitionFromTargetStarted)
                {
                    var result = Quaternion.Slerp(camera.GameObject.Parent.WorldRotation,
                        worldRotation, GameMath.SmootherStep(transitionProgress));
                    if (UseInverseRotation) result = result.Inverse();
                    return result;
                }
                return null;
            }
        }

        public WorldSpaceTransitionAnimator(CameraComponent cam)
        {
            camera = cam;
        }

        public override void Update(Time dt)
        {
            base.Update(dt);

            if (transitionToTargetStarted || transitionFromTargetStarted)
            {
                // Example on the way back: with a 1 s duration and 0.25 s frames, progress steps
                // 1, 0.75, 0.5, 0.25, 0, and the callback fires on the frame it reaches 0.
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
            ResetDone?.Invoke();
            ResetDone = null;
        }

        public void StartTransitionTo(GameObject target, float duration, Action done)
        {
            if(!transitionToTargetStarted && !transitionFromTargetStarted)
            {
                TransitionDuration = Time.FromSeconds(duration);
                targetObject = target;
                transitionProgress = 0f;
                transitionToTargetStarted = true;
                transitionFromTargetStarted = false;
                InitialPosition = camera.GameObject.WorldPosition;
                InitialRotation = camera.GameObject.WorldRotation;
                // The target's pose is copied now, so later movement of the target does not change
                // the destination.
                worldPosition = targetObject.WorldPosition;
                worldRotation = targetObject.WorldRotation;
                Done = done;
            }
        }

        /// <summary>
        /// Without cancelling, the return keeps the progress already reached and shortens the
        /// duration in proportion: a 1 s duration at progress 0.5 becomes 0.5 s.
        /// </summary>
        public void StartTransitionFromTarget(float duration, bool cancelTransitionTo, Action done)
        {
            if (transitionToTargetStarted)
            {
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
        /// Ends any transition at once, so both pose properties return null from here on; done
        /// waits for the next PostUpdate.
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
