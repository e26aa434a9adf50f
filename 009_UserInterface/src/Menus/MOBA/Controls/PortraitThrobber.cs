/*
 * A loading overlay: a translucent dark panel centred on its own origin, with three small squares
 * in a row that blink in a staggered wave. PlayAnimation schedules StartBlink for each dot at
 * delays of 0, 400 and 800. Each dot then fades out and back in endlessly. Every tween uses this
 * throbber as its cancellation token, so ReleaseAnimation, or removal from the stage, kills the
 * whole set in one call.
 */
namespace UserInterface.Menus.MOBA.Controls
{
	using System;

	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Geom;


	using UserInterface.Utilities;

	public class PortraitThrobber : Sprite
    {
        private Sprite mc_background;
        private Sprite mc_dot1;
        private Sprite mc_dot2;
        private Sprite mc_dot3;

        public Sprite AsssetBackground
        {
            get { return mc_background; }
        }

        public PortraitThrobber(Single bgWidth, float bgHeight)
        {
            // With both flags off, neither the throbber nor its children take mouse events.
            MouseChildren = false;
            MouseEnabled = false;

            // The rectangle is centred on the origin. A width of 300 spans x from -150 to 150.
            mc_background = Draw.DrawRectangle(bgWidth * -0.5f, bgHeight * -0.5f, bgWidth, bgHeight, 0x000000);
            mc_background.Name = "mc_background";
            mc_background.Alpha = 0.55f;
            this.AddChild(mc_background);

            // Each dot is 12 by 12 and centred on its own origin, and the three sit at X -20, 0
            // and 20.
            mc_dot1 = Draw.DrawRectangle(-6, -6, 12, 12, 0xB3B4FC);
            mc_dot1.Name = "mc_dot1";
            mc_dot1.X = -20;
            this.AddChild(mc_dot1);

            mc_dot2 = Draw.DrawRectangle(-6, -6, 12, 12, 0xB3B4FC);
            mc_dot2.Name = "mc_dot2";
            mc_dot2.X = 0;
            this.AddChild(mc_dot2);

            mc_dot3 = Draw.DrawRectangle(-6, -6, 12, 12, 0xB3B4FC);
            mc_dot3.Name = "mc_dot3";
            mc_dot3.X = 20;
            this.AddChild(mc_dot3);

            RemovedFromStage += RemovedFromStageHandler;
        }

        public void PlayAnimation()
        {
            // These tweens animate no properties and act only as timers whose completion passes
            // one dot to StartBlink. Calling this twice without ReleaseAnimation starts a second
            // set of blinks.
            TweenMax.To(this, 0, new { onComplete = new TweenDelegate(StartBlink), onCompleteParams = mc_dot1, cancelationToken = this });
            TweenMax.To(this, 400, new { onComplete = new TweenDelegate(StartBlink), onCompleteParams = mc_dot2, cancelationToken = this });
            TweenMax.To(this, 800, new { onComplete = new TweenDelegate(StartBlink), onCompleteParams = mc_dot3, cancelationToken = this });
        }

        private void StartBlink(ITween tween, object param)
        {
            // With repeat set to -1 and yoyo on, the dot fades out and back in forever. Each
            // half-cycle takes 800, so the 400 start offsets keep the three dots out of phase.
            TweenMax.To(param as DisplayObject, 800, new { alpha = 0.0f, repeat = -1, yoyo = true, cancelationToken = this });
        }

        public void ReleaseAnimation()
        {
            TweenMax.KillAllByCancelationToken(this);
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            // The handler unsubscribes itself, so it runs at most once per instance.
            RemovedFromStage -= RemovedFromStageHandler;

            ReleaseAnimation();
        }
    }
}
