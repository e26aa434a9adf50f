using System;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// A list view that lays its items out with its settings' strategy and scrolls them when a
	/// touch that began on it moves over the stage (unless ManualScroll is set).
	/// </summary>
	public class ScrollableListView : ListView
	{
		private Vector2 lastPos;
		private bool dragging;

		public ListSettings Setting { get; private set; }
		public Rectangle ViewBounds
		{
			get => Setting.ViewBounds;
			set => Setting.ViewBounds = value;
		}
		public int FirstMainItemIndex { get; protected set; }

		public ScrollableListView(ListSettings setting) : base(setting.ItemType)
		{
			Setting = setting;
			Setting.Strategy.Init(Setting, holder);
			// The list comes masked to its view (its "mask" child, which screens resize or take off).
			AddMask();
			TouchBegin += TouchBeginHandler;
			RemovedFromStage += (object sender, EventArgs e) => StopDragging();
		}

		public ScrollableListView(ListStrategies strategy, Type itemType, Rectangle viewBounds, Rectangle? listBounds = null,
			float itemScale = 1f, int indexIncrements = 1, float columnSpacing = 0f, float rowSpacing = 0f, bool manualScroll = false,
			float touchKineticsCoefficient = 0.1f, float mouseWheelKineticsCoefficient = 0.1f, float easeCoefficient = 0.75f,
			float elasticBoundsDistance = 20f)
			: this(new ListSettings(ListSettings.CreateStrategy(strategy), itemType, viewBounds, listBounds, itemScale, indexIncrements,
				columnSpacing, rowSpacing, manualScroll, touchKineticsCoefficient, mouseWheelKineticsCoefficient, easeCoefficient, elasticBoundsDistance))
		{
		}

		/// <summary>
		/// Settings read from authored items laid out in a holder (named item_pre*, item_main*,
		/// item_post*): the view spans the main items, the type and spacing come from them.
		/// </summary>
		public static ListSettings FindScrollingSetting(Sprite holder)
		{
			DisplayObject[] main = holder.Children.Where(c => c.Name != null && c.Name.StartsWith("item_main")).ToArray();
			if (main.Length == 0)
				main = holder.Children;
			Rectangle view = Rectangle.Invalid;
			foreach (DisplayObject item in main)
				view.Expand(item.GetBounds(holder));
			if (!view.IsValid)
				view = new Rectangle();
			bool horizontal = main.Length > 1 && main[1].X != main[0].X && main[1].Y == main[0].Y;
			float spacing = 0;
			if (main.Length > 1)
			{
				Rectangle first = main[0].GetBounds(holder);
				spacing = horizontal ? main[1].X - main[0].X - first.Width : main[1].Y - main[0].Y - first.Height;
			}
			ListStrategies strategy = horizontal ? ListStrategies.HORIZONTAL : ListStrategies.VERTICAL;
			return new ListSettings(ListSettings.CreateStrategy(strategy), main.Length > 0 ? main[0].GetType() : null, view, view,
				1f, 1, horizontal ? spacing : 0f, horizontal ? 0f : spacing);
		}

		public override void DisplayList()
		{
			base.DisplayList();
			Setting.Strategy.Layout();
		}

		/// <summary>Masks the holder with the given bounds, or the view's.</summary>
		public void AddMask(Rectangle? bounds = null)
		{
			Rectangle r = bounds ?? Setting.ViewBounds;
			if (holder.Mask != null)
				RemoveChild(holder.Mask);
			Sprite mask = new Sprite();
			mask.Name = "mask";
			mask.Graphics.BeginFill(0xFFFFFF);
			mask.Graphics.DrawRect(r);
			mask.Graphics.EndFill();
			AddChild(mask);
			holder.Mask = mask;
		}

		/// <summary>Told after each move of the items (by a drag or by code).</summary>
		public event EventHandler<ScrollEventArgs> Scroll;

		/// <summary>Scrolls the items by the delta, within the content and the elastic distance.</summary>
		public void MoveBy(Vector2 delta, bool applyElasticDistance = false)
		{
			int newFirst;
			Setting.Strategy.Move(delta, 0, FirstMainItemIndex, applyElasticDistance, out newFirst);
			FirstMainItemIndex = newFirst;
			Scroll?.Invoke(this, new ScrollEventArgs(delta));
		}

		/// <summary>Told when a drag of the items begins.</summary>
		public event EventHandler StartDrag;

		protected void TouchBeginHandler(object sender, TouchEventArgs e)
		{
			if (Setting.ManualScroll || Stage == null || dragging)
				return;
			dragging = true;
			StartDrag?.Invoke(this, EventArgs.Empty);
			lastPos = e.StagePos;
			Stage.TouchMove += StageTouchMoveHandler;
			Stage.TouchEnd += StageTouchEndHandler;
		}

		private void StageTouchMoveHandler(object sender, TouchEventArgs e)
		{
			MoveBy(e.StagePos - lastPos);
			lastPos = e.StagePos;
		}

		private void StageTouchEndHandler(object sender, TouchEventArgs e)
		{
			StopDragging();
		}

		/// <summary>Drops a drag under way.</summary>
		public void ClearInteractions()
		{
			StopDragging();
		}

		private void StopDragging()
		{
			if (!dragging)
				return;
			dragging = false;
			if (Stage != null)
			{
				Stage.TouchMove -= StageTouchMoveHandler;
				Stage.TouchEnd -= StageTouchEndHandler;
			}
		}
	}
}
