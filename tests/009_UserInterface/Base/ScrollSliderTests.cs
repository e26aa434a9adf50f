/*
 * Checks that wheel scrolling moves a slider's handle in fixed steps, stops it at the track's end,
 * and reports each move's value to Change.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Xunit;

namespace Tests.UserInterface.Base
{
	public class ScrollSliderTests
	{
		private static Sprite Box(float width, float height)
		{
			var s = new Sprite();
			s.Graphics.DrawRect(0, 0, width, height);
			return s;
		}

		[Fact]
		public void WheelStepsMoveTheHandleWithinTheTrack()
		{
			// A 200-wide track with a 20-wide handle leaves 180 of travel, so one 10-pixel step
			// gives a value of 10/180.
			var slider = new ScrollSliderBase(Box(200, 10), Box(20, 10));
			new SWFComponent(new World(), 2048, 1536).Stage.AddChild(slider);
			float last = -1;
			slider.Change = (sender, value, prev) => last = value;

			Assert.True(slider.Scroll(true));
			Assert.Equal(10f, slider.Handle.X);
			Assert.Equal(10f / 180f, last, 4);

			for (int i = 0; i < 30; i++)
				slider.Scroll(true);
			Assert.Equal(180f, slider.Handle.X);
			Assert.Equal(1f, slider.Value, 4);

			// Once the handle sits at the end, another scroll does not call Change.
			last = -1;
			slider.Scroll(true);
			Assert.Equal(-1, last);
		}
	}
}
