namespace UserInterface.Controls.CommonMisc
{
	using System;
	using System.Collections.Generic;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Controls.List;
	using Ixtarex.Engine.UI.Flash.Display;
	using UserInterface.Components;

	/// <summary>
	/// A scrollable list whose items can be dragged out, as DragDropList does for a plain list:
	/// touching an item arms a drag, after Tolerance moves ItemDragBegin fires, later moves fire
	/// ItemDragMove and lifting the finger fires ItemDragEnd. SelectedIndexes is the live list of
	/// selected indexes; while IsMute is set, setting it raises no select or deselect event and
	/// keeps the indexes as given.
	/// </summary>
	public class DragDropScrollList : ScrollableListBase
	{
		public event DragDropList.ItemDragDelegate ItemDragBegin;
		public event DragDropList.ItemDragDelegate ItemDragMove;
		public event DragDropList.ItemDragDelegate ItemDragEnd;

		private uint _checkingCount;
		private float _factorX;
		private float _factorY;
		private bool _isDraggingItem;
		private Vector2 _lastPos;
		private DragDropListViewItemEventArgs _reservedEventArgs;
		private Stage _stage;

		public uint Tolerance { get; set; } = 8;

		public bool IsMute { get; set; }

		public new List<int> SelectedIndexes
		{
			get { return selectedIndexes; }
			set
			{
				if (IsMute)
				{
					selectedIndexes.Clear();
					selectedIndexes.AddRange(value);
				}
				else
				{
					SetSelectedIndexes(value.ToArray());
				}
			}
		}

		public DragDropScrollList(ListSettings setting) : base(setting)
		{
			RemovedFromStage += (sender, e) => ClearInteractions();
		}

		/// <summary>Selects one more index, by the list's selection rules.</summary>
		public void AddToSelectedIndexes(int index)
		{
			AddSelectedIndex(index);
		}

		/// <summary>Drops a touch or drag under way; no drag event follows it.</summary>
		public void ClearInteractions()
		{
			if (_stage != null)
			{
				_stage.TouchMove -= OnTouchMove;
				_stage.TouchMove -= OnDragging;
				_stage.TouchEnd -= OnTouchEnd;
				_stage = null;
			}
			_checkingCount = 0;
			_factorX = 0f;
			_factorY = 0f;
			_isDraggingItem = false;
			_reservedEventArgs = null;
		}

		protected override DisplayObject AddDisplayItem(int dataIndex)
		{
			var displayItem = base.AddDisplayItem(dataIndex);
			if (displayItem is InteractiveObject interactive)
			{
				interactive.TouchBegin -= OnItemTouchBegin;
				interactive.TouchBegin += OnItemTouchBegin;
			}
			return displayItem;
		}

		private void OnItemTouchBegin(object sender, TouchEventArgs touchEvent)
		{
			var src = touchEvent.CurrentTarget as InteractiveObject;
			var dataIndex = GetItemIndex(src);
			ClearInteractions();
			if (dataIndex == INVALID_INDEX || Stage == null)
			{
				return;
			}
			_reservedEventArgs = new DragDropListViewItemEventArgs(dataIndex, touchEvent.StagePos);
			_reservedEventArgs.DisplayItem = src;
			_lastPos = touchEvent.StagePos;
			_stage = Stage;
			_stage.TouchMove += OnTouchMove;
			_stage.TouchEnd += OnTouchEnd;
		}

		private void OnTouchMove(object sender, TouchEventArgs touchEvent)
		{
			var dif = touchEvent.StagePos - _lastPos;
			_lastPos = touchEvent.StagePos;
			_factorX += Math.Abs(dif.X);
			_factorY += Math.Abs(dif.Y);
			_checkingCount++;
			if (_checkingCount < Tolerance)
			{
				return;
			}
			_stage.TouchMove -= OnTouchMove;
			// A finger that went far in the list's scroll direction scrolls the list instead.
			if (IsScrollable && (Setting.Strategy is LeftAlignedList ? _factorX : _factorY) > TouchManager.TAP_MAX_DISTANCE)
			{
				return;
			}
			_isDraggingItem = true;
			ItemDragBegin?.Invoke(this, _reservedEventArgs);
			_stage.TouchMove += OnDragging;
		}

		private void OnDragging(object sender, TouchEventArgs touchEvent)
		{
			_reservedEventArgs.StagePos = touchEvent.StagePos;
			ItemDragMove?.Invoke(this, _reservedEventArgs);
		}

		private void OnTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			bool wasDragging = _isDraggingItem;
			var args = _reservedEventArgs;
			ClearInteractions();
			if (wasDragging)
			{
				ItemDragEnd?.Invoke(this, args);
			}
		}
	}
}
