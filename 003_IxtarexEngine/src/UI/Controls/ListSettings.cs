using System;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// How a scrollable list lays out and scrolls: its strategy and item type, the view it shows,
	/// the item scale, items a row and spacings, and the touch scrolling's coefficients.
	/// </summary>
	public class ListSettings
	{
		public IListStrategy Strategy { get; set; }
		public Type ItemType { get; set; }
		public Rectangle ViewBounds { get; set; }
		public Rectangle ListBounds { get; set; }
		public float ItemScale { get; set; } = 1f;
		public int IndexIncrements { get; set; } = 1;
		public float ColumnSpacing { get; set; }
		public float RowSpacing { get; set; }
		public bool ManualScroll { get; set; }
		public float TouchKineticsCoefficient { get; set; } = 0.1f;
		public float MouseWheelKineticsCoefficient { get; set; } = 0.1f;
		public float EaseCoefficient { get; set; } = 0.75f;
		public float ElasticBoundsDistance { get; set; } = 20f;
		public bool Looped { get; set; }
		// How strongly a released list settles on the nearest item (0: it stays where it stopped).
		public float ToNearestMultiplier { get; set; } = 1f;
		// Where the first item sits inside the view (from its top and left edges).
		public float TopPadding { get; set; }
		public float LeftPadding { get; set; }
		// The item the view shows first once the items are displayed.
		public int StartIndex { get; set; }

		public ListSettings()
		{
			Strategy = new TopAlignedList();
		}

		public ListSettings(IListStrategy strategy, Type itemType, Rectangle viewBounds, Rectangle? listBounds = null,
			float itemScale = 1f, int indexIncrements = 1, float columnSpacing = 0f, float rowSpacing = 0f, bool manualScroll = false,
			float touchKineticsCoefficient = 0.1f, float mouseWheelKineticsCoefficient = 0.1f, float easeCoefficient = 0.75f,
			float elasticBoundsDistance = 20f, float topPadding = 0f, float leftPadding = 0f, int startIndex = 0)
		{
			Strategy = strategy ?? new TopAlignedList();
			ItemType = itemType;
			ViewBounds = viewBounds;
			ListBounds = listBounds ?? viewBounds;
			ItemScale = itemScale;
			IndexIncrements = indexIncrements;
			ColumnSpacing = columnSpacing;
			RowSpacing = rowSpacing;
			ManualScroll = manualScroll;
			TouchKineticsCoefficient = touchKineticsCoefficient;
			MouseWheelKineticsCoefficient = mouseWheelKineticsCoefficient;
			EaseCoefficient = easeCoefficient;
			ElasticBoundsDistance = elasticBoundsDistance;
			TopPadding = topPadding;
			LeftPadding = leftPadding;
			StartIndex = startIndex;
		}

		public static IListStrategy CreateStrategy(ListStrategies strategy)
		{
			return strategy == ListStrategies.HORIZONTAL ? new LeftAlignedList() : (IListStrategy)new TopAlignedList();
		}
	}
}
