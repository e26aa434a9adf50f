using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using UserInterface.Utilities;

namespace UserInterface.Components
{
    /// <summary>
    /// Generic Scroll Pane
    /// </summary>
    public class ScrollPaneBase : ScrollPane
    {
        /// <summary>
        /// Is this component locked for interaction
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// The content mask that was created when SetBounds() was called
        /// </summary>
        public DisplayObject ContentMask { get { return GetChildByName("mc_mask"); } }

        /// <summary>
        /// Prevent touch events that are not happening on/inside this pane from propagating
        /// </summary>
        public bool PreventEventPropagation { get; set; } = true;

        /// <summary>
        /// Generic Scroll Pane
        /// </summary>
        public ScrollPaneBase():base()
        {
            // The art's pane holds its scroll area and the content's mask; blank ones stand in
            // for them (the screens size them) until SetBounds draws real ones.
            Bounds = new Sprite();
            Bounds.Name = "mc_bounds";
            Bounds.Visible = false;
            AddChild(Bounds);
            Sprite mask = new Sprite();
            mask.Name = "mc_mask";
            AddChild(mask);
            Content.Mask = mask;

            // If the pane leaves the stage during a drag, no touch end reaches it, so the stage
            // capture handlers are detached here instead.
            RemovedFromStage += RemovedFromStageHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            RemoveTouchListeners();
        }

        /// <summary>
        /// Removing a handler that is not subscribed has no effect, so this can run whether or not
        /// a drag is in progress.
        /// </summary>
        private void RemoveTouchListeners()
        {
            Stage.TouchMove -= StageTouchMoveHandler;
            Stage.CaptureTouchEnd -= StageTouchEndHandler;
            Stage.CaptureTouchHold -= StageCaptureTouchHandler;
            Stage.CaptureTouchMove -= StageCaptureTouchHandler;
            Stage.CaptureTouchOut -= StageCaptureTouchHandler;
            Stage.CaptureTouchOver -= StageCaptureTouchHandler;
            Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
        }

        /// <summary>
        /// If IsLocked is true, TouchBeginHandler of the base ScrollPane won't be executed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="touchEvent"></param>
        protected override void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // While locked, neither the base drag nor the stage capture handlers are started.
            if (!IsLocked)
            {
                base.TouchBeginHandler(sender, touchEvent);
                // These handlers are added on every touch begin and removed on the captured touch
                // end, so each drag subscribes them for its own duration only.
                Stage.CaptureTouchHold += StageCaptureTouchHandler;
                Stage.CaptureTouchMove += StageCaptureTouchHandler;
                Stage.CaptureTouchOut += StageCaptureTouchHandler;
                Stage.CaptureTouchOver += StageCaptureTouchHandler;
                Stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
            }
        }

        private void StageCaptureTouchHandler(object sender, TouchEventArgs touchEvent)
        {
            CheckPreventPropagation(touchEvent);
        }

        private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Handlers are detached first, but the end event itself is still filtered by the check
            // below.
            RemoveTouchListeners();
            CheckPreventPropagation(touchEvent);
        }

        private void CheckPreventPropagation(TouchEventArgs touchEvent)
        {
            // Check if PreventEventPropagation is true and touchEvent target is neither this pane nor a child of it
            if (PreventEventPropagation && !DisplayObjectUtilities.IsDisplayObjectOrChildOf(touchEvent.Target, this))
            {
                // Stop the propagation of the touchEvent
                touchEvent.StopImmediatePropaggation();
            }
        }

        /// <summary>
        /// Move content
        /// </summary>
        /// <param name="delta">amount</param>
        public void MoveBy(Vector2 delta)
        {
            base.MoveBy(delta);
        }

        /// <summary>
        /// Resets the content bounds and mask if setMask is set to true
        /// </summary>
        /// <param name="bounds"></param>
        /// <param name="setMask"></param>
        public void SetBounds(Rectangle bounds, bool setMask = false)
        {
            // The previous bounds rectangle is removed so repeated calls do not stack children.
            if (Bounds != null)
                RemoveChild(Bounds);
            Bounds = Utilities.Draw.DrawRectangle(bounds, 0xFFFF);
            Bounds.Name = "mc_bounds";
            // Hidden: it only defines the scroll area and is not meant to be seen.
            Bounds.Visible = false;
            AddChild(Bounds);

            // When setMask is false, a mask from an earlier call stays in place with its old size.
            if (setMask)
            {
                // The content is unmasked before the old mask is removed so it is not left clipped
                // by a detached object.
                if (ContentMask != null)
                {
                    Content.Mask = null;
                    RemoveChild(ContentMask);
                }

                Sprite mask = Utilities.Draw.DrawRectangle(bounds, 0xFFFF00);
                mask.Name = "mc_mask";
                AddChild(mask);
                Content.Mask = mask;
            }
        }
    }
}
