/*
 * Draws a row of rectangular dots that blink in a staggered wave. The constructor schedules each
 * dot's start with a growing delay that ends in StartBlink, which begins an endless fade, and
 * leaving the stage cancels pending starts and kills running fades.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine.UI;
using System.Diagnostics.CodeAnalysis;
using Ixtarex.Engine.UI.Animation;
namespace UserInterface.Controls.Throbber
{
    public class DotThrobber : Sprite
    {
        private int _dotCount;
        private int _duration;
        private int _timeInterval;
        private float _ratio;
        private Sprite mc_holder;
        private List<ITween> tweens = new List<ITween>();

        public DotThrobber(int dotCount = 3, uint color = 0xffffff, float dotWidth = 6, float dotHeight = 6, float distance = 20, int frameInterval = 15)
        {
            mc_holder = new Sprite();
            mc_holder.Name = nameof(mc_holder);
            AddChild(mc_holder);
            _dotCount = Math.Max(2, dotCount);
            _duration = frameInterval;
            // Sets the gap between dot starts: with the defaults, 15 / 2 gives 7 by integer
            // division, so the dots start at 0, 7 and 14.
            _timeInterval = _duration / (_dotCount - 1);
            _ratio = 1 - (float)(_dotCount - 1) / _dotCount;

            var time = 0;
            while (--dotCount >= 0)
            {
                var dot = CreateDot(dotWidth, dotHeight, color, distance);
                // A tween with no target properties serves only as a delay that passes this dot to
                // StartBlink, and the token lets removal from the stage cancel it.
                TweenLite.To(this, time, new TweenLiteArgs(onComplete: StartBlink, onCompleteParam: dot, cancelationToken: this));
                time += _timeInterval;
            }

            mc_holder.X = -mc_holder.Width * 0.5f;
            RemovedFromStage += RemovedFromStageHandler;
        }

        private void StartBlink(ITween tween, object param)
        {
            // Skips starting the fade if the throbber was already detached when the delay ended.
            if (Parent != null)
            {
                tweens.Add(TweenLite.To(param as DisplayObject, _duration, new TweenLiteArgs(alpha: 0, repeat: -1, yoyo: true, cancelationToken: this)));
            }
        }

        private Sprite CreateDot(float dotWidth, float dotHeight, uint color, float distance)
        {
            var dot = Draw.DrawRectangle(0, -dotHeight * 0.5f, dotWidth, dotHeight, color);
            dot.MouseChildren = false;
            dot.MouseEnabled = false;
            dot.Name = "mc_dot";
            // Set before the dot is added, so NumChildren is this dot's index: with distance 20,
            // the dots sit at 0, 20 and 40.
            dot.X = distance * mc_holder.NumChildren;
            mc_holder.AddChild(dot);

            return dot;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            RemovedFromStage -= RemovedFromStageHandler;
            TweenMax.KillAllByCancelationToken(this);

            foreach(var tween in tweens)
            {
                tween.Kill();
            }
            tweens.Clear();
        }
    }
}
