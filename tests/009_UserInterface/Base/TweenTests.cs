/*
 * Steps tweens by hand through Tween.UpdateAll to check interpolated values, completion callbacks,
 * killing by cancellation token, and Bezier To and From tweens.
 */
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
			// Halfway through, alpha has moved from 1 to 0.75, on the way to 0.5.
			Assert.Equal(0.75f, sprite.Alpha, 3);
			Tween.UpdateAll(50);
			Assert.Equal(10f, sprite.X);
			Assert.True(done);

			var token = new TweenCancellationToken();
			TweenLite.To(sprite, 100, new TweenLiteArgs(x: 20, cancelationToken: token));
			Tween.UpdateAll(50);
			// Killed halfway, x stays at 15, midway from 10 to 20, and further updates don't move
			// it.
			TweenMax.KillAllByCancelationToken(token);
			Tween.UpdateAll(100);
			Assert.Equal(15f, sprite.X);
		}

		[Fact]
		public void ABezierTweenCurvesThroughItsControlPointToTheEndAndAFromTweenRunsItBack()
		{
			// The combat text's flight: from (0, 0) by the control point (0, 100) to (100, 0).
			var sprite = new Sprite();
			TweenLite.To(sprite, 100, new TweenLiteArgs(bezier: new[] { 0f, 100f, 100f, 0f }));
			Tween.UpdateAll(50);
			// At the midpoint the curve gives 0.25 × 0 + 0.5 × 0 + 0.25 × 100 = 25 across and 0.5
			// × 100 = 50 down.
			Assert.Equal(25f, sprite.X, 3);
			Assert.Equal(50f, sprite.Y, 3);
			Tween.UpdateAll(50);
			Assert.Equal(100f, sprite.X, 3);
			Assert.Equal(0f, sprite.Y, 3);

			// From jumps the sprite to x 0 at once and runs it back along the curve to where it
			// stood, (100, 0).
			TweenLite.From(sprite, 100, new TweenLiteArgs(bezier: new[] { 100f, 100f, 0f, 0f }));
			Assert.Equal(0f, sprite.X, 3);
			Tween.UpdateAll(100);
			Assert.Equal(100f, sprite.X, 3);
			Assert.Equal(0f, sprite.Y, 3);
		}
	}
}
