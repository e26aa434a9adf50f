using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// Items one a row from the top of the view, each slid sideways by SlidingFactor times its
	/// distance from the view's top, so the column leans and the items slide as they scroll.
	/// </summary>
	public class SlidingListAlignStrategy : TopAlignedList
	{
		public float SlidingFactor { get; set; }

		public override void Layout()
		{
			base.Layout();
			Slide();
		}

		public override void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
		{
			base.Move(deltaPos, firstVisibleItemIndex, firstMainItemIndex, applyElasticDistance, out newFirstMainItemIndex);
			Slide();
		}

		private void Slide()
		{
			foreach (DisplayObject item in holder.Children)
				item.X = Setting.ViewBounds.Left + Setting.LeftPadding + (item.Y - Setting.ViewBounds.Top) * SlidingFactor;
		}
	}
}
