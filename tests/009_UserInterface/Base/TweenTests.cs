using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Utilities;
using Xunit;

namespace Tests.UserInterface.Base
{
	public class TweenTests
	{
		[Fact]
		public void ATweenReachesItsEndValueAndCallsBackUnlessItsTokenKillsIt()
		{
			var sprite = new Sprite();
			bool done = false;
			TweenMax.To(sprite, 100, new { alpha = 0.5f, x = 10, onComplete = new TweenDelegate((t, p) => done = true) });
			Tween.UpdateAll(50);
			Assert.Equal(0.75f, sprite.Alpha, 3);
			Tween.UpdateAll(50);
			Assert.Equal(10f, sprite.X);
			Assert.True(done);

			var token = new TweenCancellationToken();
			TweenLite.To(sprite, 100, new TweenLiteArgs(x: 20, cancelationToken: token));
			Tween.UpdateAll(50);
			TweenMax.KillAllByCancelationToken(token);
			Tween.UpdateAll(100);
			Assert.Equal(15f, sprite.X);
		}
	}
}
