/*
 * Drives a draggable handle along a slot and reports its position as a fraction between the slot
 * ends through the Change delegate. When the bar reaches the stage it computes the handle's travel
 * limits and listens for touch begin; a touch begin then subscribes stage move and end handlers
 * plus the touch manager's controller reset, and a touch end or controller reset removes them
 * again. Each move shifts the handle by the touch delta, clamped to the limits. Scroll moves the
 * handle a fixed step for wheel input, after checking that the cursor is over the bar.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Controls
{
    public class ScrollBar : Control
    {
        public delegate void ScrollBarChangeHandler(object sender, float newValue, float prevValue);
        /// <summary>
        /// Receives the new and previous fraction, and only when the fraction actually changed.
        /// </summary>
        public ScrollBarChangeHandler Change = null;

        protected Vector2 lastPos;

        protected float minPos;
        protected float maxPos;
        protected float value;

        /// <summary>
        /// Set once a move is more horizontal than vertical; from then on the move handler listens
        /// in the capture phase and stops the event, until the touch ends or the controller resets.
        /// </summary>
        protected bool captureInputs;

        protected Sprite slot;
        protected Sprite handle;

        /// <summary>
        /// Picks the axis; GetBoundsAndMoveItAllAround reads it when the bar reaches the stage, so
        /// it should be set before that.
        /// </summary>
        public bool YScroll { get; set; }

        public float Value
        {
            // Example: minPos 10, maxPos 110, handle.X 60 gives (60-10)/100 = 0.5.
            get {
                if (!YScroll)
                    return (handle.X - minPos) / (maxPos - minPos);
                else
                    return (handle.Y - minPos) / (maxPos - minPos);
            }
            // With limits 10 and 110, setting 0.25 puts the handle at 35; values below 0 or above
            // 1 end up clamped to the limits.
            set {
                float prevValue = Value;

                if (YScroll)
                    handle.Y = (maxPos - minPos) * value + minPos;
                else
                    handle.X = (maxPos - minPos) * value + minPos;

                CapHandlePos();

                // Stores the fraction after clamping, not the raw input.
                this.value = Value;

                if (Change != null && Value != prevValue)
                    Change.Invoke(this, Value, prevValue);
            }
        }

        public ScrollBar()
        {
            // Touch handling is only subscribed once on stage, because the limits depend on the
            // laid-out handle and slot.
            AddedToStage += new EventHandler(AddedToStageHandler);

            RemovedFromStage += new EventHandler(RemovedFromStageHandler);
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            GetBoundsAndMoveItAllAround();

            TouchBegin += new TouchEventHandler(TouchBeginHandler);
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            // Drops every drag subscription too, in case the bar leaves the stage mid-drag.
            TouchBegin -= new TouchEventHandler(TouchBeginHandler);
            Stage.CaptureTouchMove -= new TouchEventHandler(TouchMoveHandler);
            Stage.TouchMove -= new TouchEventHandler(TouchMoveHandler);
            Stage.TouchEnd -= new TouchEventHandler(TouchEndHandler);
            FlashEngine.Instance.TouchManager.ControllerReset -= new EventHandler(ControllerResetHandler);
        }

        private void TouchBeginHandler(object sender, TouchEventArgs e)
        {
            // Later moves are measured relative to this stage position.
            lastPos = e.StagePos;

            Stage.TouchMove += new TouchEventHandler(TouchMoveHandler);
            Stage.TouchEnd += new TouchEventHandler(TouchEndHandler);
            FlashEngine.Instance.TouchManager.ControllerReset += new EventHandler(ControllerResetHandler);
        }
                        
        private void TouchMoveHandler(object sender, TouchEventArgs e)
        {
            Vector2 deltaPos = e.StagePos - lastPos;

            // On Android only the X delta is divided by the screen scale; Y is left as is.
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.Android)
                deltaPos.X /= GameApplication.Instance.ScreenScale;

            StartDraggingHandle(deltaPos);

            lastPos = e.StagePos;

            // The check compares X against Y regardless of YScroll, and the handler switches from
            // TouchMove to CaptureTouchMove at most once per drag.
            if(!captureInputs && System.Math.Abs(deltaPos.X) > System.Math.Abs(deltaPos.Y))
            {
                Stage.TouchMove -= new TouchEventHandler(TouchMoveHandler);
                Stage.CaptureTouchMove += new TouchEventHandler(TouchMoveHandler);
                captureInputs = true;
            }

            if (captureInputs)
                e.StopImmediatePropaggation();
        }
                
        private void TouchEndHandler(object sender, TouchEventArgs e)
        {
            // A normal release shares the controller-reset cleanup.
            ControllerResetHandler(sender, EventArgs.Empty);
        }

        private void ControllerResetHandler(object sender, EventArgs e)
        {
            Stage.CaptureTouchMove -= new TouchEventHandler(TouchMoveHandler);
            Stage.TouchMove -= new TouchEventHandler(TouchMoveHandler);
            Stage.TouchEnd -= new TouchEventHandler(TouchEndHandler);
            FlashEngine.Instance.TouchManager.ControllerReset -= new EventHandler(ControllerResetHandler);

            captureInputs = false;
        }

        protected virtual void GetBoundsAndMoveItAllAround()
        {
            Rectangle hBounds = handle.GetBounds(this);
            Rectangle sBounds = slot.GetBounds(this);
            
            // dX and dX1 are how far the handle's bounds reach left and right of its origin, so
            // the limits keep the handle's edges inside the slot. Example: slot 0..200, handle
            // bounds X-5..X+15 gives minPos 5 and maxPos 185.
            float dX = handle.X - hBounds.Left;
            float dX1 = hBounds.Right - handle.X;

            float dY = handle.Y - hBounds.Top;
            float dY1 = hBounds.Bottom - handle.Y;

            minPos = YScroll ? sBounds.Top + dY : sBounds.Left + dX;
            maxPos = YScroll ? sBounds.Bottom - dY1 : sBounds.Right - dX1;
        }

        public bool Scroll(bool isIncrease)
        {
            // With no mouse, a zero wheel or no stage component, the hit test is skipped and the
            // handle scrolls anyway.
            if (InputManager.Mouse != null && InputManager.Mouse.Wheel != 0.0f
                && Stage != null && Stage.Component != null)
            {
                Vector2 point = new Vector2();

                // A wheel magnitude of 98 or more is read as controller input, so the point comes
                // from the controller cursor axes instead of the mouse.
                if (InputManager.Mouse.Wheel >= 98.0f || InputManager.Mouse.Wheel <= -98.0f)  // controller input
                {
                    point.X = InputManager.GetControllerCursorAxisX() *
                        GameApplication.Instance.ScreenScale;

                    point.Y = InputManager.GetControllerCursorAxisY() *
                        GameApplication.Instance.ScreenScale;
                }
                else
                {
                    point.X = InputManager.Mouse.Position.X * (1f * Stage.StageWidth / Stage.StageHeight)
                        * GameApplication.Instance.ScreenScale * Stage.StageHeight;
                    point.Y = InputManager.Mouse.Position.Y * GameApplication.Instance.ScreenScale
                        * Stage.StageWidth;
                }

                Vector2 pos = point;

                // ------------------------------------------------------------ 
                // Calculate pos (line3 class is used)                          
                // ------------------------------------------------------------
                Line3 line = new Line3();
                // The line runs from the stage centre at camera distance to the cursor point at
                // depth zero; GetLocalPos maps it into local coordinates for the hit test.
                line.Start = new Vector3(Stage.Component.Stage.StageWidth / 2, Stage.Component.Stage.StageHeight / 2, Stage.Component.CameraDistance);
                line.End = new Vector3(pos.X, pos.Y, 0);

                if (this.HitRect.IsValid || hitShape != null && hitShape.LocalBounds.IsValid)
                {
                    Matrix ParentToComponentMatrix = Matrix.Identity;

                    bool behind;
                    Vector2 extendedHitPos = GetLocalPos(ParentToComponentMatrix, line, out behind);

                    if (this.HitRect.IsValid)
                    {
                        // With a valid HitRect, a point outside it cancels the scroll and returns
                        // false.
                        if (!this.HitRect.ContainsPoint(extendedHitPos, maxPos - handle.X, handle.X - minPos))
                            return false;
                    }
                    else if (hitShape != null && hitShape.LocalBounds.IsValid && 
                        !hitShape.HitTest(extendedHitPos))
                        return false;
                }
                else
                {
                    // get parentmatrix
                    Matrix ParentToComponentMatrix = AbsoluteMatrixCache.Matrix;

                    bool behind;
                    Vector2 extendedHitPos = GetLocalPos(ParentToComponentMatrix, line, out behind);

                    // Without a hit rect or shape, the point is mapped through the absolute matrix
                    // and tested against the bar's local bounds.
                    Rectangle bounds = UpdateLocalBounds();

                    if (!bounds.ContainsPoint(extendedHitPos))
                        return false;
                }
            }

            // Each wheel step moves the handle 10 units along the active axis.
            float step = isIncrease ? 10 : -10;
            Vector2 deltaPos = YScroll ? new Vector2(0, step) : new Vector2(step, 0);

            // Wheel scrolling keeps the bar's current axis.
            
            StartDraggingHandle(deltaPos);

            // After a wheel step, lastPos holds the handle position rather than a stage position.
            lastPos = new Vector2(handle.X, handle.Y);

            // Returns true once a step was applied, even if clamping left the handle where it was.
            return true;
        }

        protected virtual void StartDraggingHandle(Vector2 deltaPos)
        {
            // Only the component on the active axis moves the handle; the other is dropped.
            float delta = YScroll ? deltaPos.Y : deltaPos.X;            
            float prevValue = Value;

            if (YScroll)
                handle.Y += delta;
            else
                handle.X += delta;

            // Clamping happens before the comparison, so pushing against a limit raises no Change.
            // Unlike the Value setter, this path leaves the value field untouched.
            CapHandlePos();

            if (Change != null && Value != prevValue)
                Change.Invoke(this, Value, prevValue);
        }

        /// <summary>
        /// Only the active axis is clamped; the other coordinate is never changed here.
        /// </summary>
        private void CapHandlePos()
        {
            if (YScroll)
            {
                if (handle.Y < minPos)
                    handle.Y = minPos;

                if (handle.Y > maxPos)
                    handle.Y = maxPos;
            }
            else
            {
                if (handle.X < minPos)
                    handle.X = minPos;

                if (handle.X > maxPos)
                    handle.X = maxPos;
            }
        }
    }
}
