using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Controls;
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

		public ScrollableListBase(ListSettings setting) : base(setting)
		{
			ItemTap += (sender, e) => ListBase.PlaySfx(this, SfxItemTap);
			ItemSelect += (sender, e) => ListBase.PlaySfx(this, SfxItemSelect);
			ItemDeselect += (sender, e) => ListBase.PlaySfx(this, SfxItemDeselect);
		}

		public ScrollableListBase(ListStrategies strategy, Type itemType, Rectangle viewBounds, Rectangle? listBounds = null,
			float itemScale = 1f, int indexIncrements = 1, float columnSpacing = 0f, float rowSpacing = 0f, bool manualScroll = false,
			float touchKineticsCoefficient = 0.1f, float mouseWheelKineticsCoefficient = 0.1f, float easeCoefficient = 0.75f,
			float elasticBoundsDistance = 20f)
			: this(new ListSettings(ListSettings.CreateStrategy(strategy), itemType, viewBounds, listBounds, itemScale, indexIncrements,
				columnSpacing, rowSpacing, manualScroll, touchKineticsCoefficient, mouseWheelKineticsCoefficient, easeCoefficient, elasticBoundsDistance))
		{
		}

		public DisplayObject[] GetAllDisplayItems()
		{
			return holder.Children;
		}
	}
}
