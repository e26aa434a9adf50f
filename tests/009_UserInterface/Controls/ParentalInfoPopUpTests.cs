using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Menus.Setting.Controls;
using Xunit;

namespace Tests.UserInterface.Controls
{
	public class ParentalInfoPopUpTests
	{
		[Fact]
		public void ThePopUpShowsItsLinesUntilItsCloseMarkTakesItOffTheLayer()
		{
			// The layer on the stage, as the root has it there (a touch lands only on what is shown).
			var layer = new Sprite();
			new Stage(null, null, 1024f, 768f).AddChild(layer);
			var popUp = new ParentalInfoPopUp("Sync Error");
			layer.AddChild(popUp);
			popUp.TextLines = "first\nsecond".Split('\n');
			Assert.False(popUp.Visible);
			popUp.Show();

			var lines = (TextPane)popUp.GetChildByName("list_text");
			Assert.True(popUp.Visible);
			Assert.Equal(2, lines.ItemCount);

			((InteractiveObject)popUp.GetChildByName("btn_close")).DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_END, true, true));
			Assert.Null(popUp.Parent);
			Assert.False(popUp.Visible);
		}
	}
}
