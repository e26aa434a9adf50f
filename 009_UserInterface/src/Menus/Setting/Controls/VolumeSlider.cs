/*
 * Implements a horizontal volume slider from an empty track bitmap, a draggable handle, and a
 * filled track made of a full bitmap plus a gradient. A rectangle mask clips the filled track, and
 * its width follows the handle's X, both while dragging and when Value is set. Each update also
 * moves the gradient to the handle and resets the hit rectangle to the handle's bounds. Touch
 * handling subscribes to the stage's captured touch end when a touch begins, so a release anywhere
 * ends the drag.
 */
using System;
using UserInterface.Assets;
using UserInterface.Components;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Utilities;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Setting.Controls
{
    public class VolumeSlider : ScrollSliderBase, IFastAccess
	{
        private BitmapBase mc_track;
        private BitmapBase mc_handle;
        private BitmapBase mc_gradation;

        private Sprite mc_filledTrack;

        // Used for mask the image
        private Sprite mc_mask;

        /// <summary>
        /// The base class keeps these bitmaps as slot and handle; the constructor casts them back
        /// to reach their Bitmap members.
        /// </summary>
        public VolumeSlider() : base(new BitmapBase(menuSettings.settings_slider_bg_empty), new BitmapBase(menuSettings.settings_slider_button))
        {
            mc_track = this.slot as BitmapBase;
            mc_handle = this.handle as BitmapBase;

            mc_track.Name = "mc_track";
            mc_handle.Name = "mc_handle";

            mc_handle.Center(0.5f);
            mc_track.CenterV(0.5f);

            mc_filledTrack = new Sprite();
            mc_filledTrack.Name = "mc_filledTrack";

            BitmapBase l_bgFilled = new BitmapBase(menuSettings.settings_slider_bg_full);
            l_bgFilled.Name = "mc_bgAsset";
            l_bgFilled.CenterV(0.5f);
            mc_filledTrack.AddChild(l_bgFilled);

            mc_gradation = new BitmapBase(menuSettings.settings_slider_gradient);
            mc_gradation.Name = "mc_gradation";
            mc_gradation.CenterV(0.5f);
            // Init gradation position
            mc_gradation.Bitmap.X = -mc_gradation.Bitmap.Width;
            mc_filledTrack.AddChild(mc_gradation);

            mc_mask = Draw.DrawRectangle(mc_track.Bitmap.X, mc_track.Bitmap.Y, mc_track.Bitmap.Width, mc_track.Bitmap.Height);
            mc_mask.Name = "mc_mask";
            // Starts 1 wide so almost none of the filled track shows until a value or drag sets
            // the width.
            mc_mask.Width = 1;

            mc_filledTrack.Mask = mc_mask;

            AddChild(mc_mask);
            AddChild(mc_filledTrack);

            // Moves the handle to the top of its parent's child list so it draws above the mask
            // and the filled track added just before.
            handle.Parent.SetChildIndex(handle, handle.Parent.NumChildren - 1);
            // Limits touch hits to the handle's area rather than the whole track.
            HitRect = handle.GetBounds(this);
            YScroll = false;

            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        protected override void GetBoundsAndMoveItAllAround()
        {
            Rectangle l_containerBounds = slot.GetBounds(this);

            // The drag range runs from the track's left edge to its right edge, in the slider's
            // own coordinates.
            minPos = l_containerBounds.Left;
            maxPos = l_containerBounds.Right;
        }

        protected override void StartDraggingHandle(Vector2 deltaPos)
        {
            base.StartDraggingHandle(deltaPos);

            // Clamped to at least 1, so a handle at X 0 still leaves a 1-wide mask.
            mc_mask.Width = GameMath.Max(1, handle.X);

            if (mc_mask.ScaleX == 0)
                mc_mask.ScaleX = 0.001f;

            mc_gradation.X = handle.X;

            HitRect = mc_handle.GetBounds(this);
        }

        public float Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = value;
                
                // Not clamped here, so a handle at X 0 gives a zero width; the ScaleX check below
                // replaces a zero scale with 0.001.
                mc_mask.Width = handle.X;
                mc_gradation.X = handle.X;

                if (mc_mask.ScaleX == 0)
                    mc_mask.ScaleX = 0.001f;

                HitRect = mc_handle.GetBounds(this);
            }
        }
        private void AddedToStageHandler(object sender, EventArgs e)
        {
            TouchBegin += TouchBeginHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            // Stage can already be null during removal, so the capture handler is detached only
            // when a stage is still reachable.
            if (Stage != null)
                Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
            TouchBegin -= TouchBeginHandler;
        }

        private void TouchBeginHandler(object sender, TouchEventArgs e)
        {
            // Removing before adding keeps a single subscription when several touches begin before
            // one ends.
            Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
            Stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
        }

        private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // One-shot: the handler detaches itself, and the next TouchBegin attaches it again.
            Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;

            // Raises a synthetic release-capture touch end on the slider itself, so it gets a
            // touch end even when the finger lifts outside its bounds.
            DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.EVT_TOUCH_RELEASE_CAPTURE, true, true, 0, false, new Vector2(), new Vector2()));
        }
    }
}
