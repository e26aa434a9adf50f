/*
 * A list that turns a touch on one of its items into drag events. After a touch begins on an item,
 * OnTouchMove counts moves with non-zero displacement until the count reaches Tolerance, and then
 * ItemDragBegin fires. After that, each stage move raises ItemDragMove and the touch end raises
 * ItemDragEnd. One event-args object, created at touch begin, carries the item index, the display
 * item and the latest stage position through all three events. The stage move and end handlers are
 * attached only while a touch is in progress.
 */
using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonMisc
{
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using System;
    using UserInterface.Components;

    /// <summary>
    /// During a drag the same instance is updated in place, so any listener that keeps a reference
    /// sees StagePos change.
    /// </summary>
    public class DragDropListViewItemEventArgs : ListViewItemEventArgs
    {
        #region Public properties
        public Vector2 StagePos { get; set; }
        #endregion

        #region Public functions
        /// <summary>
        /// When no position is given, the stage position defaults to (0,0).
        /// </summary>
        public DragDropListViewItemEventArgs(int itemIndex, Vector2 stagePos = new Vector2()) : base(itemIndex)
        {
            this.StagePos = stagePos;
        }
        #endregion
    }

    public class DragDropList : ListBase
    {
        #region events
        public event ItemDragDelegate ItemDragBegin;
        public event ItemDragDelegate ItemDragMove;
        public event ItemDragDelegate ItemDragEnd;
        #endregion

        #region Public properties
        /// <summary>
        /// The counter is compared after it is incremented, so with the default of 8 the drag
        /// begins on the eighth non-zero move.
        /// </summary>
        private uint _tolerance = 8;

        public uint Tolerance
        {
            get { return _tolerance; }
            set { _tolerance = value; }
        }
        #endregion

        #region Public function
        public DragDropList() : this(typeof(Ixtarex.Engine.UI.Flash.Display.Sprite))
        {
        }

        public DragDropList(Type itemType) : base(itemType)
        {
            // Removes the stage handlers when the list leaves the stage, so they do not outlive
            // it.
            this.RemovedFromStage += this.RemovedFromStageHandler;
        }

        /// <summary>
        /// Only items that are InteractiveObject get the touch-begin hook. Other items can never
        /// start a drag.
        /// </summary>
        protected override DisplayObject AddDisplayItem(int dataIndex)
        {
            var displayItem = base.AddDisplayItem(dataIndex);
            if (displayItem is InteractiveObject)
            {
                (displayItem as InteractiveObject).TouchBegin += this.OnItemTouchBegin;
            }
            return displayItem;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            this.Stage.TouchMove -= this.OnTouchMove;
            this.Stage.TouchMove -= this.OnDragging;
            this.Stage.TouchEnd -= this.OnTouchEnd;
        }

        private void OnItemTouchBegin(object sender, TouchEventArgs touchEvent)
        {
            var src = touchEvent.CurrentTarget as InteractiveObject;

            var dataIndex = this.GetItemIndex(src);
            // A touch on an object with no data index starts nothing and discards any pending
            // args.
            if (dataIndex == ListView.INVALID_INDEX)
            {
                this._reservedEventArgs = null;
                return;
            }

            this._reservedEventArgs = new DragDropListViewItemEventArgs(dataIndex, touchEvent.StagePos);
            this._reservedEventArgs.DisplayItem = src;
            // Resets the tracking state, so no counts carry over from a previous touch.
            this._lastPos = touchEvent.StagePos;
            this._checkingCount = 0;
            this._factorX = 0f;
            this._factorY = 0f;

            this.Stage.TouchMove += this.OnTouchMove;
            this.Stage.TouchEnd += this.OnTouchEnd;
        }

        private void OnTouchMove(object sender, TouchEventArgs touchEvent)
        {
            // Measures each move against the previous event. Zero-length moves are neither counted
            // nor accumulated.
            var dif = touchEvent.StagePos - this._lastPos;
            this._lastPos = touchEvent.StagePos;
            if (dif.X == 0f && dif.Y == 0f)
            {
                return;
            }

            this._checkingCount++;
            // For example, with a tolerance of 8, moves 1 to 7 add their offsets to the factors
            // and move 8 starts the drag. The offset of move 8 is never added.
            if (this._checkingCount == this._tolerance)
            {
                // check again briefly
                this._factorX = Math.Abs(this._factorX);
                this._factorY = Math.Abs(this._factorY);
                if (this._factorX > TouchManager.TAP_MAX_DISTANCE ||
                    this._factorY > TouchManager.TAP_MAX_DISTANCE)
                {
                    // user's finger moves too far
                    this.Stage.TouchMove -= this.OnTouchMove;
                }

                // The counters are cleared, so the next gesture starts from zero.
                this._factorX = 0f;
                this._factorY = 0f;
                this._checkingCount = 0;

                // Hands later moves to OnDragging, so they are reported as drag moves instead of
                // being counted.
                this.Stage.TouchMove -= this.OnTouchMove;
                this._isDraggingItem = true;
                this.ItemDragBegin?.Invoke(this, this._reservedEventArgs);

                // wait for more dragging (moving)
                this.Stage.TouchMove += this.OnDragging;
            }
            else
            {
                this._factorX += dif.X;
                this._factorY += dif.Y;
            }
        }

        private void OnDragging(object sender, TouchEventArgs touchEvent)
        {
            // Updates the shared args in place before raising the event.
            this._reservedEventArgs.StagePos = touchEvent.StagePos;
            this.ItemDragMove?.Invoke(this, this._reservedEventArgs);
        }

        private void OnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // Either move handler may be attached, depending on whether the drag had begun, so
            // both are removed.
            this.Stage.TouchMove -= this.OnDragging;
            this.Stage.TouchMove -= this.OnTouchMove;
            this.Stage.TouchEnd -= this.OnTouchEnd;

            // ItemDragEnd is raised only when a drag actually began. A short tap just clears the
            // pending args.
            if (this._isDraggingItem)
            {
                this.ItemDragEnd?.Invoke(this, this._reservedEventArgs);
                this._isDraggingItem = false;
            }
            this._reservedEventArgs = null;
        }

        public override DisplayObject GetItemByDataIndex(int index)
        {
            // Any exception from the base lookup becomes null, so callers must check the result
            // for null.
            try
            {
                return base.GetItemByDataIndex(index);
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Private properties
        /// <summary>
        /// Holds the per-touch drag state. It is set up in OnItemTouchBegin and cleared in
        /// OnTouchEnd.
        /// </summary>
        private uint _checkingCount;
        private float _factorX;
        private float _factorY;
        private bool _isDraggingItem;
        private Vector2 _lastPos;
        private DragDropListViewItemEventArgs _reservedEventArgs;
        #endregion

        #region Delegate
        /// <summary>
        /// The sender is the list. The args object is the single instance shared across the whole
        /// drag.
        /// </summary>
        public delegate void ItemDragDelegate(object sender, DragDropListViewItemEventArgs e);
        #endregion
    }
}
