/*
 * Implements an on-screen joystick for the HUD. A touch on the button starts a drag. The drag zone
 * recentres under that touch, clamped into InnerHitRect, and stage-level move and end handlers
 * follow only that touch ID until ReleaseHandle. Each position update sets Ratio from the offset
 * to the drag zone centre, turns the indicator toward the touch and keeps the handle within
 * DragRadius. PRESS, UPDATE and RELEASE go to JoystickChange listeners, and the owning HUD's
 * HoldedButtons list holds this button for as long as it is dragged.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDJoystickButton : ButtonBase, IFastAccess
    {
        public delegate void JoystickEventHandler(object sender, JoystickEventArgs e);

        /// <summary>
        /// Touch that began the current drag; stage move and end events from any other touch are
        /// ignored.
        /// </summary>
        protected int _touchID;

        /// <summary>
        /// Last touch position, converted into this button's local space.
        /// </summary>
        protected Vector2 _position;

        protected HUD HudRef;

        /// <summary>
        /// Area that the drag zone centre is clamped into on press; UpdateLayout fills it once a
        /// Root exists, and until then it is a default rectangle.
        /// </summary>
        private Rectangle _innerHitRect;

        /// <summary>
        /// A 1x1 translucent rectangle that is resized to InnerHitRect only when debug display is
        /// switched on.
        /// </summary>
        private Sprite _debugInnerRect;

        protected Sprite mc_handle;

        protected BitmapBase mc_indicator;

        protected Sprite mc_dragZone;

        private AssetBase mc_dragAsset;

        public bool IsDragging
        {
            get;
            set;
        }

        /// <summary>
        /// Farthest the handle may move from the drag zone centre, and the divisor used for Ratio.
        /// </summary>
        public float DragRadius
        {
            get;
            set;
        }

        public Vector2 Origin
        {
            get;
            set;
        }

        public Vector2 Ratio
        {
            get;
            set;
        }

        public Sprite Handle
        {
            get
            {
                return this.mc_handle;
            }
        }

        public Sprite DragZone
        {
            get
            {
                return this.mc_dragZone;
            }
        }

        public Rectangle InnerHitRect
        {
            get
            {
                return this._innerHitRect;
            }
            set
            {
                this._innerHitRect = value;
            }
        }

        /// <summary>
        /// The assignment inside the condition both sets visibility and tests it, so the overlay
        /// copies the rectangle only when shown; later changes to InnerHitRect appear only after
        /// setting this to true again.
        /// </summary>
        public bool DebugShowInnerHitRect
        {
            get
            {
                return this._debugInnerRect.Visible;
            }
            set
            {
                if ((this._debugInnerRect.Visible = value))
                {
                    this._debugInnerRect.X = this._innerHitRect.X;
                    this._debugInnerRect.Y = this._innerHitRect.Y;
                    this._debugInnerRect.Width = this._innerHitRect.Width;
                    this._debugInnerRect.Height = this._innerHitRect.Height;
                }
            }
        }

        public event JoystickEventHandler JoystickChange;

        /// <summary>
        /// Order matters: the indicator is added inside the drag zone, so the zone must exist
        /// first, and DragRadius reads both widths; for example a 300-wide zone and a 100-wide
        /// handle give 150 - 50 - 15 = 85.
        /// </summary>
        public HUDJoystickButton(HUD hud)
        {
            this.HudRef = hud;
            this._debugInnerRect = global::UserInterface.Utilities.Draw.DrawRectangle(1f, 1f, 0u, null);
            this._debugInnerRect.Alpha = 0.25f;
            this._debugInnerRect.Visible = false;
            base.AddChild(this._debugInnerRect);
            this.CreateDragZone();
            this.CreateIndicator();
            this.CreateHandle();
            this.Origin = new Vector2(0f, 0f);
            this.DragRadius = this.mc_dragZone.Width * 0.5f - this.mc_handle.Width * 0.5f - 15f;
            this.IgnoreSpamDisable = true;
            this.SfxTouchEnd = null;
        }

        /// <summary>
        /// Bounds are the layout's HitRect, not the extent of the children, so the touch area is
        /// the rectangle built in UpdateLayout.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return base.HitRect;
        }

        protected virtual void CreateDragZone()
        {
            this.mc_dragZone = new Sprite();
            this.mc_dragZone.Name = "mc_dragZone";
            this.mc_content.AddChild(this.mc_dragZone);
            if (ColladaFactory.FindShaderDefine("LOW_END"))
            {
                this.mc_dragAsset = new AssetBase(global::UserInterface.Assets.menuHUD.hud_dragzone_move, 0.5f, false);
                // The LOW_END branch scales by 2.3, double the 1.15 used otherwise.
                this.mc_dragAsset.ScaleX = 2.3f;
                this.mc_dragAsset.ScaleY = 2.3f;
            }
            else
            {
                this.mc_dragAsset = new AssetBase(global::UserInterface.Assets.menuHUD.hud_dragzone_move);
                this.mc_dragAsset.ScaleX = 1.15f;
                this.mc_dragAsset.ScaleY = 1.15f;
            }
            // Centring the asset on the sprite's origin makes the drag zone's X/Y mark the
            // joystick centre used by UpdatePosition.
            this.mc_dragAsset.X = this.mc_dragAsset.Width * -0.5f;
            this.mc_dragAsset.Y = this.mc_dragAsset.Height * -0.5f;
            this.mc_dragAsset.Name = "mc_dragAsset";
            this.mc_dragZone.AddChild(this.mc_dragAsset);
        }

        protected virtual void CreateIndicator()
        {
            this.mc_indicator = new BitmapBase(global::UserInterface.Assets.menuHUD.hud_movePad_indicator);
            this.mc_indicator.Name = "mc_indicator";
            this.mc_indicator.ScaleX = 1.15f;
            this.mc_indicator.ScaleY = 1.15f;
            this.mc_indicator.Center(0.5f);
            // The bitmap sits 200 above the pivot, so rotating mc_indicator swings it around the
            // centre; alpha 0 hides it until a drag.
            this.mc_indicator.Bitmap.Y = -200f;
            this.mc_indicator.Alpha = 0f;
            this.mc_dragZone.AddChild(this.mc_indicator);
        }

        protected virtual void CreateHandle()
        {
            this.mc_handle = new Sprite();
            this.mc_handle.Name = "mc_handle";
            // The handle is a direct child of the button rather than of the drag zone, so its X/Y
            // share the local space of converted touch positions.
            base.AddChild(this.mc_handle);
            AssetBase assetBase = new AssetBase(global::UserInterface.Assets.menuHUD.hud_dragzone_handle);
            assetBase.Name = "mc_asset";
            assetBase.X = assetBase.Width * -0.5f;
            assetBase.Y = assetBase.Height * -0.5f;
            this.mc_handle.Alpha = 0.5f;
            this.mc_handle.AddChild(assetBase);
        }

        protected override void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // A second touch during a drag is ignored, so only one touch steers the joystick.
            if (this.IsDragging)
            {
                return;
            }
            base.TouchBeginHandler(sender, touchEvent);
            this.IsDragging = true;
            if (this.HudRef != null && !this.HudRef.HoldedButtons.Contains(this))
            {
                this.HudRef.HoldedButtons.Add(this);
            }
            // Listening on the stage keeps tracking moves and ends outside the button;
            // ReleaseHandle unsubscribes both.
            base.Stage.TouchMove += new TouchEventHandler(this.StageTouchMoveHandler);
            base.Stage.CaptureTouchEnd += new TouchEventHandler(this.StageCaptureTouchEndHandler);
            this._touchID = touchEvent.TouchID;
            this.Origin = base.GlobalToLocal(touchEvent.StagePos);
            // Worked example with the layout's inner rect (X -70, Y -140, bottom 80): a touch at
            // (-100, 100) clamps to X -70 and Y 60, since the bottom bound is 80 - 20.
            float centerX = GameMath.Max(this.InnerHitRect.X, this.Origin.X);
            centerX = GameMath.Min(this.InnerHitRect.Right, centerX);
            float centerY = GameMath.Max(this.InnerHitRect.Y, this.Origin.Y);
            centerY = GameMath.Min(this.InnerHitRect.Bottom - 20f, centerY);
            this.mc_dragZone.X = centerX;
            this.mc_dragZone.Y = centerY;
            // The handle starts at the raw touch, so it may sit off the clamped centre, which then
            // replaces Origin.
            this.mc_handle.X = this.Origin.X;
            this.mc_handle.Y = this.Origin.Y;
            this.Origin = new Vector2(centerX, centerY);
            // The indicator tweens toward 1 at once only when clamping moved the centre away from
            // the touch; otherwise the first move starts it.
            if (Vector2.Distance(this.Origin, new Vector2(this.mc_handle.X, this.mc_handle.Y)) > 0f && this.mc_indicator != null)
            {
                // Earlier tweens on the indicator are killed first so a running fade-out from a
                // previous release does not compete with this one.
                TweenMax.KillAllByCancelationToken(this.mc_indicator);
                TweenLite.To(this.mc_indicator, 250, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 1f), int.MinValue, this.mc_indicator);
            }
            TweenLite.To(this.mc_handle, 250, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 1f), int.MinValue, this.mc_handle);
            this.UpdatePosition(touchEvent);
            this.DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.PRESS, true, true, this.Ratio, this.IsDragging, false, false));
        }

        /// <summary>
        /// Left empty so base over handling does nothing here.
        /// </summary>
        protected override void TouchOverHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// Left empty; the drag ends through StageCaptureTouchEndHandler instead.
        /// </summary>
        protected override void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        /// <summary>
        /// During a drag, leaving the button's bounds does not run the base out behaviour.
        /// </summary>
        protected override void TouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            if (!this.IsDragging)
            {
                base.TouchOutHandler(sender, touchEvent);
            }
        }

        protected virtual void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent.TouchID != this._touchID)
            {
                return;
            }
            this.UpdatePosition(touchEvent);
            // The fade-in restarts only when alpha is exactly 0, so an indicator caught part-way
            // through a fade-out is not brought back.
            if (this.mc_indicator != null && this.mc_indicator.Alpha == 0f)
            {
                TweenMax.KillAllByCancelationToken(this.mc_indicator);
                TweenLite.To(this.mc_indicator, 250, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 1f), int.MinValue, this.mc_indicator);
            }
            this.DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.UPDATE, true, true, this.Ratio, this.IsDragging, false, false));
        }

        protected virtual void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // When this drag's touch ends and the sender is not this button, the event is stopped
            // from further dispatch.
            if (touchEvent.TouchID == this._touchID && sender != this)
            {
                touchEvent.StopImmediatePropaggation();
            }
            if (this.IsDragging && touchEvent.TouchID == this._touchID)
            {
                this.ReleaseHandle();
            }
        }

        /// <summary>
        /// Does nothing while the button is off the stage or unparented. Otherwise it returns zone
        /// and handle to the button origin, clears dragging, unsubscribes, fades the indicator out
        /// and the handle back to 0.5, and sends RELEASE with the last Ratio and IsDragging false.
        /// </summary>
        public virtual void ReleaseHandle()
        {
            if (base.Stage == null || base.Parent == null)
            {
                return;
            }
            if (this.mc_dragZone != null)
            {
                this.mc_dragZone.Translation = Vector3.Zero;
            }
            if (this.mc_handle != null)
            {
                this.mc_handle.Translation = Vector3.Zero;
            }
            this.IsDragging = false;
            // Removing a newly built delegate works because C# delegates compare equal by target
            // and method.
            base.Stage.TouchMove -= new TouchEventHandler(this.StageTouchMoveHandler);
            base.Stage.CaptureTouchEnd -= new TouchEventHandler(this.StageCaptureTouchEndHandler);
            if (this.HudRef != null && this.HudRef.HoldedButtons.Contains(this))
            {
                this.HudRef.HoldedButtons.Remove(this);
            }
            if (this.mc_indicator != null)
            {
                TweenMax.KillAllByCancelationToken(this.mc_indicator);
                TweenLite.To(this.mc_indicator, 250, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 0f), int.MinValue, this.mc_indicator);
            }
            if (this.mc_handle != null)
            {
                TweenMax.KillAllByCancelationToken(this.mc_handle);
                TweenLite.To(this.mc_handle, 250, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 0.5f), int.MinValue, null);
            }
            this.DispatchUpdateEvent(new JoystickEventArgs(JoystickEventArgs.JoystickEventType.RELEASE, true, true, this.Ratio, this.IsDragging, false, false));
            base.ReleaseAnimation();
        }

        protected virtual void UpdatePosition(TouchEventArgs touchEvent)
        {
            this._position = base.GlobalToLocal(touchEvent.StagePos);
            Vector2 vector = new Vector2(this.mc_dragZone.X, this.mc_dragZone.Y);
            // Ratio is not clamped: with the zone at (0, 0) and DragRadius 85, a touch at (170, 0)
            // gives (2, 0).
            this.Ratio = (this._position - vector) / this.DragRadius;
            if (this.mc_indicator != null)
            {
                float x = this._position.X - this.mc_dragZone.X;
                float y = this._position.Y - this.mc_dragZone.Y;
                // Atan2 in degrees is mapped to 0..360 and turned by 90 because the indicator
                // points up; a touch straight right gives 90, and straight up gives -90 + 360 + 90
                // = 360.
                this.mc_indicator.RotationZ = (float)(Math.Atan2(y, x) * 180.0 / 3.1415926535897931) + ((y < 0f) ? 360 : 0) + 90f;
            }
            // Past the radius, rotating (0, -DragRadius) by the indicator's rotation puts the
            // handle on the circle in the touch direction; this reuses mc_indicator's rotation.
            if (Vector2.Distance(vector, this._position) > this.DragRadius)
            {
                Vector2 vector2 = Vector2.Rotate(new Vector2(0f, -this.DragRadius), Angle.FromDegrees(this.mc_indicator.RotationZ));
                this.mc_handle.X = vector.X + vector2.X;
                this.mc_handle.Y = vector.Y + vector2.Y;
                return;
            }
            this.mc_handle.X = this._position.X;
            this.mc_handle.Y = this._position.Y;
        }

        /// <summary>
        /// With no subscribers the event is dropped without error.
        /// </summary>
        public void DispatchUpdateEvent(JoystickEventArgs e)
        {
            if (this.JoystickChange != null)
            {
                this.JoystickChange(this, e);
            }
        }

        /// <summary>
        /// With Root present, the hit rect is sized from the global master size; for 1920x1080 it
        /// is 633 by 710 at (-259.9, -472.5). The inner rect is then 633 - drag asset width - 50
        /// wide and 220 high at (-70, -140).
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
            if (base.Root != null && this.mc_dragAsset != null)
            {
                Rectangle hitRect = default(Rectangle);
                hitRect.Width = (int)(global::UserInterface.Config.Global.Master.Width * 0.33f);
                hitRect.Height = (int)(global::UserInterface.Config.Global.Master.Height - 370f);
                hitRect.X = hitRect.Width * -0.3f - 70f;
                hitRect.Y = hitRect.Height * -0.75f + 60f;
                base.HitRect = hitRect;
                this._innerHitRect = new Rectangle(0f, 0f, hitRect.Width - this.mc_dragAsset.Width - 50f, 220f);
                this._innerHitRect.X = -70f;
                this._innerHitRect.Y = -this._innerHitRect.Height + 80f;
            }
        }

        /// <summary>
        /// Drops the HUD reference; later presses and releases then skip HoldedButtons through
        /// their null checks.
        /// </summary>
        public virtual void Clear()
        {
            this.HudRef = null;
        }
    }
}
