/*
 * Shifts the camera along local Z by a given distance in one of two directions, easing with
 * SmootherStep over TransitionDuration. Zoom and ZoomOut start a transition only from Idle. UnZoom
 * runs the transition back to zero, where ForceDone returns the animator to Idle. Each transition
 * reports completion through a one-shot callback, and a non-persistent animator marks itself done
 * when it returns to Idle.
 */
using Ixtarex.Engine;
using System;

namespace Game
{
    class ZoomAnimator : CameraAnimation
    {
        public Time TransitionDuration = Time.FromSeconds(1);

        float transitionProgress;

        ZoomState state;
        Vector3 camOffset;

        Action Done;

        bool persistent;

        public override Vector3 LocalPosition
        {
            get
            {
                // Zoom-in states negate the offset and zoom-out states keep its sign. The unzoom
                // states keep the direction of the zoom they reverse.
                if (state == ZoomState.ZoomIn || state == ZoomState.UnZoomFromZoomIn)
                    return Vector3.Lerp(Vector3.Zero, camOffset, GameMath.SmootherStep(transitionProgress)) * -1.0f;
                else if (state == ZoomState.ZoomOut || state == ZoomState.UnZoomFromZoomOut)
                    return Vector3.Lerp(Vector3.Zero, camOffset, GameMath.SmootherStep(transitionProgress));
                else return Vector3.Zero;
            }
        }

        public ZoomAnimator(bool persistent)
        {
            this.persistent = persistent;
        }

        public override void Update(Time dt)
        {
            base.Update(dt);

            if (state != ZoomState.Idle)
            {
                // Progress rises during ZoomIn and ZoomOut and falls while unzooming, by dt /
                // TransitionDuration per update, clamped to 0..1. With the default 1 s and a dt of
                // 0.25 s, a transition takes four updates.
                transitionProgress = GameMath.Clamp01(transitionProgress + (state == ZoomState.UnZoomFromZoomIn || state == ZoomState.UnZoomFromZoomOut ? -1.0f : 1.0f) * dt.Seconds / TransitionDuration.Seconds);

                if (transitionProgress == 0)
                {
                    ForceDone();
                }
                else if (transitionProgress == 1.0f && Done != null)
                {
                    // The callback is cleared before it is invoked, so it fires only once even
                    // though progress stays at 1.
                    var done = Done;
                    Done = null;
                    done();
                }
            }
        }

        public void Zoom(float distance, System.Action done)
        {
            // Ignored, without calling done, unless the state is Idle.
            if (state == ZoomState.Idle)
            {
                state = ZoomState.ZoomIn;
                camOffset = camOffset.WithZ(distance);
                transitionProgress = 0.0f;
                Done = done;
            }
        }

        public void UnZoom(System.Action done)
        {
            // Any state other than ZoomIn, including Idle, becomes UnZoomFromZoomOut. From Idle,
            // progress clamps to 0 on the next Update, which calls ForceDone and so done. Any
            // pending callback is replaced.
            state = state == ZoomState.ZoomIn ? ZoomState.UnZoomFromZoomIn : ZoomState.UnZoomFromZoomOut;
            Done = done;
        }

        public void ZoomOut(float distance, Action done)
        {
            if (state == ZoomState.Idle)
            {
                state = ZoomState.ZoomOut;
                camOffset = camOffset.WithZ(distance);
                transitionProgress = 0.0f;
                Done = done;
            }
        }

        /// <summary>
        /// Ends the transition immediately from any state. The callback runs once, and IsDone is
        /// set only for a non-persistent animator, so the camera animator then removes it.
        /// </summary>
        public void ForceDone()
        {
            state = ZoomState.Idle;

            var done = Done;
            Done = null;
            done?.Invoke();

            if (!persistent)
            {
                IsDone = true;
            }
        }

        enum ZoomState
        {
            Idle,
            ZoomIn,
            ZoomOut,
            UnZoomFromZoomIn,
            UnZoomFromZoomOut
        }
    }
}
