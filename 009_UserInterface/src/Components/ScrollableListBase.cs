using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Components
{
	/// <summary>
	/// A scrollable list that plays a sound when an item is tapped, selected or deselected, and
	/// scrolls only while IsScrollable.
	/// </summary>
	public class ScrollableListBase : ScrollableListView
	{
		/// <summary>The selected indexes as the list keeps them (a live list); setting it selects them by the list's rules.</summary>
		public new List<int> SelectedIndexes
		{
			get { return selectedIndexes; }
			set { SetSelectedIndexes(value.ToArray()); }
		}

		public string SfxItemTap { get; set; }
		public string SfxItemTouchEnd { get; set; }
		public string SfxItemSelect { get; set; } = "sfx_ui_confirm";
		public string SfxItemDeselect { get; set; }

		public bool IsScrollable
		{
			get { return !Setting.ManualScroll; }
			set { Setting.ManualScroll = !value; }
		}

		/// <summary>The number of items the view shows at once.</summary>
		public int VisibleItems
		{
			get { return holder.Children.Count(c => c.Visible && ViewBounds.ContainsPoint(new Ixtarex.Engine.Vector2(c.X, c.Y))); }
		}

		/// <summary>When set, the list plays no sound.</summary>
		public bool IsMute { get; set; }

		/// <summary>When set, the items do not scroll.</summary>
		public bool IsLocked
		{
			get { return Setting.ManualScroll; }
			set { Setting.ManualScroll = value; }
		}

		// Kept for the screens that set them: whether a touch end on an item goes on to the list's
		// parents, and whether setting the items scrolls back to the first.
		public bool PreventsTouchEndPropagation { get; set; } = true;
		/// <summary>Whether a tap (rather than a touch end) picks an item.</summary>
		public bool UseTouchTap { get; set; } = true;
		public bool ResetListOnItemSet { get; set; } = true;

		protected override bool SelectsOnTap => UseTouchTap;

		/// <summary>Told, after each scroll, every item with its distance from the middle of the view.</summary>
		public Action<DisplayObject, float> ItemDistance { get; set; }

		public Sprite Holder => holder;

		public Rectangle ListBounds
		{
			get { return Setting.ListBounds; }
			set { Setting.ListBounds = value; }
		}

		/// <summary>Shows the items, the settings' start index first.</summary>
		public override void DisplayList()
		{
			base.DisplayList();
			if (Setting.StartIndex > 0)
				Value = Setting.StartIndex;
		}

		/// <summary>Shows the items again, the given one first.</summary>
		public void DisplayList(int firstIndex)
		{
			DisplayList();
			Value = firstIndex;
		}

		/// <summary>The mask over the items (the view's bounds until one is set).</summary>
		public DisplayObject ListMask
		{
			get
			{
				if (holder.Mask == null)
					AddMask();
				return holder.Mask;
			}
		}

		/// <summary>The zone under the items that takes the touches of the whole view.</summary>
		public Sprite Hitzone
		{
			get
			{
				if (_hitzone == null)
					SetHitzone();
				return _hitzone;
			}
		}

		private Sprite _hitzone;

		private bool Horizontal => Setting.Strategy is Ixtarex.Engine.UI.Controls.List.LeftAlignedList;

		/// <summary>The index of the first item at or past the start of the view.</summary>
		public int Value
		{
			get
			{
				DisplayObject[] items = holder.Children;
				float start = Horizontal ? ViewBounds.Left : ViewBounds.Top;
				for (int i = 0; i < items.Length; i++)
					if ((Horizontal ? items[i].X : items[i].Y) >= start - 0.5f)
						return i;
				return Math.Max(0, items.Length - 1);
			}
			set
			{
				DisplayObject[] items = holder.Children;
				if (items.Length == 0)
					return;
				DisplayObject item = items[Math.Max(0, Math.Min(items.Length - 1, value))];
				float delta = (Horizontal ? ViewBounds.Left - item.X : ViewBounds.Top - item.Y);
				MoveBy(Horizontal ? new Vector2(delta, 0f) : new Vector2(0f, delta));
			}
		}

		/// <summary>True when the items cannot scroll further back (or on).</summary>
		public bool AtBeginning => holder.NumChildren == 0 || (Horizontal ? holder.GetBounds(holder).Left >= ViewBounds.Left - 0.5f : holder.GetBounds(holder).Top >= ViewBounds.Top - 0.5f);

		public bool AtEnd => holder.NumChildren == 0 || (Horizontal ? holder.GetBounds(holder).Right <= ViewBounds.Right + 0.5f : holder.GetBounds(holder).Bottom <= ViewBounds.Bottom + 0.5f);

		public ScrollableListBase(ListSettings setting) : base(setting)
		{
			ItemTap += (sender, e) => { if (!IsMute) ListBase.PlaySfx(this, SfxItemTap); };
			ItemTouchEnd += (sender, e) => { if (!IsMute) ListBase.PlaySfx(this, SfxItemTouchEnd); };
			ItemSelect += (sender, e) => { if (!IsMute) ListBase.PlaySfx(this, SfxItemSelect); };
			ItemDeselect += (sender, e) => { if (!IsMute) ListBase.PlaySfx(this, SfxItemDeselect); };
			Scroll += (sender, e) => TellItemDistances();
		}

		/// <summary>Lays the touch zone over the view, under the items.</summary>
		public void SetHitzone()
		{
			if (_hitzone == null)
			{
				_hitzone = new Sprite();
				_hitzone.Name = "mc_hitzone";
				AddChildAt(_hitzone, 0);
			}
			_hitzone.Graphics.Clear();
			_hitzone.Graphics.BeginFill(0x000000u, 0f);
			_hitzone.Graphics.DrawRect(ViewBounds);
			_hitzone.Graphics.EndFill();
		}

		/// <summary>Lays the items out again after their settings changed.</summary>
		public void RefreshSettings()
		{
			Setting.Strategy.Init(Setting, holder);
			Setting.Strategy.Layout();
			TellItemDistances();
		}

		public void MoveItemsBy(Vector2 delta)
		{
			MoveBy(delta);
		}

		public void BlockScrolling()
		{
			IsLocked = true;
		}

		public void ResumeScrolling()
		{
			IsLocked = false;
		}

		/// <summary>Back to the first item.</summary>
		public void ResetValueIndex()
		{
			Value = 0;
		}

		// The list moves only as far as it is dragged: no throw or animation is left to stop, and
		// stopping aligns the nearest item with the start of the view.
		public void StopAnimateToValue()
		{
		}

		public void StopThrowEffect()
		{
		}

		public void StopToNearest()
		{
			Value = Value;
		}

		private void TellItemDistances()
		{
			if (ItemDistance == null)
				return;
			float middle = Horizontal ? ViewBounds.Left + ViewBounds.Width * 0.5f : ViewBounds.Top + ViewBounds.Height * 0.5f;
			foreach (DisplayObject item in holder.Children)
			{
				Rectangle b = item.GetBounds(holder);
				float center = Horizontal ? b.Left + b.Width * 0.5f : b.Top + b.Height * 0.5f;
				ItemDistance(item, center - middle);
			}
		}

		public ScrollableListBase(ListStrategies strategy, Type itemType, Rectangle viewBounds, Rectangle? listBounds = null,
			float itemScale = 1f, int indexIncrements = 1, float columnSpacing = 0f, float rowSpacing = 0f, bool manualScroll = false,
			float touchKineticsCoefficient = 0.1f, float mouseWheelKineticsCoefficient = 0.1f, float easeCoefficient = 0.75f,
			float elasticBoundsDistance = 20f, float topPadding = 0f, float leftPadding = 0f, int startIndex = 0)
			: this(new ListSettings(ListSettings.CreateStrategy(strategy), itemType, viewBounds, listBounds, itemScale, indexIncrements,
				columnSpacing, rowSpacing, manualScroll, touchKineticsCoefficient, mouseWheelKineticsCoefficient, easeCoefficient, elasticBoundsDistance,
				topPadding, leftPadding, startIndex))
		{
		}

		/// <summary>A list laid out by a strategy of the caller's own (not one of ListStrategies).</summary>
		public ScrollableListBase(IListStrategy strategy, Type itemType, Rectangle viewBounds, Rectangle? listBounds = null,
			float itemScale = 1f, int indexIncrements = 1, float columnSpacing = 0f, float rowSpacing = 0f, bool manualScroll = false,
			float touchKineticsCoefficient = 0.1f, float mouseWheelKineticsCoefficient = 0.1f, float easeCoefficient = 0.75f,
			float elasticBoundsDistance = 20f, float topPadding = 0f, float leftPadding = 0f, int startIndex = 0)
			: this(new ListSettings(strategy, itemType, viewBounds, listBounds, itemScale, indexIncrements,
				columnSpacing, rowSpacing, manualScroll, touchKineticsCoefficient, mouseWheelKineticsCoefficient, easeCoefficient, elasticBoundsDistance,
				topPadding, leftPadding, startIndex))
		{
		}

		public DisplayObject[] GetAllDisplayItems()
		{
			return holder.Children;
		}
	}
}
