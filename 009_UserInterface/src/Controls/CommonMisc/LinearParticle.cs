/*
 * Spawns a band of small tinted dots, each fading and growing under a looping tween, inside an
 * area set by distanceX and distanceY. The constructor only stores settings. Start creates the
 * dots and their tweens and keeps the tweens in a list. Kill stops those tweens and removes the
 * dots, and it runs when the sprite leaves the stage or is finalized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;

using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Components;

namespace UserInterface.Controls.CommonMisc
{
    public class LinearParticle : Sprite
    {
        int particleNum;

        string emitterUri;

        uint color;

        public LinearParticle(String emitter, int particleNum = 40, uint color = 0xffffff, int distanceX = 15, int distanceY = 43)
        {
            this.emitterUri = emitter;
            this.particleNum = particleNum;

            // Input is turned off on the sprite and its dots, so the effect never takes mouse
            // events from controls underneath.
            this.MouseChildren = false;
            this.MouseEnabled = false;

            this.color = color;

            this.boundsX = distanceX;
            this.boundsY = distanceY;

            // Leaving the stage stops the animation. The handler unsubscribes itself, so it runs
            // only once.
            this.RemovedFromStage += RemovedFromStageHandler;
        }

        int boundsX;

        int boundsY;

        ~LinearParticle()
        {
            this.Kill();
        }

        void RemovedFromStageHandler(object sender, EventArgs e)
        {
            this.RemovedFromStage -= RemovedFromStageHandler;

            this.Kill();
        }

        List<UserInterface.Utilities.TweenMax> tweens = new List<Utilities.TweenMax>();
        /// <summary>
        /// Each call adds particleNum more dots and tweens on top of any already there. Random.Next
        /// excludes its upper bound, so Y falls in 0..boundsY-1 and the start x in 3..boundsX-1. A
        /// distanceX below 3 makes Next throw. With the defaults, dots start at x 3..14 and y
        /// 0..42.
        /// </summary>
        public void Start()
        {
            Random rand = new Random();

            for (int i = 0; i < particleNum; i++)
            {
                Sprite circle = UserInterface.Utilities.Draw.DrawCircle(1, color);
                circle.Y = rand.Next(0, this.boundsY);
                this.AddChild(circle);

                // Duration 400..799 and delay 0..99 are drawn for each dot, so the dots move out
                // of step. repeat -1 loops the tween until Kill stops it.
                UserInterface.Utilities.TweenMax animDistance = UserInterface.Utilities.TweenMax.To(circle, rand.Next(400, 800),
                                                                                                        new
                                                                                                        {
                                                                                                            delay = rand.Next(0, 100),
                                                                                                            alpha = 0.1f,
                                                                                                            scaleX = 2f,
                                                                                                            scaleY = 2f,
                                                                                                            startAt = new
                                                                                                            {
                                                                                                                x = rand.Next(3, this.boundsX),
                                                                                                                alpha = rand.Next(160, 200),
                                                                                                                scale = 2f
                                                                                                            },
                                                                                                            repeat = -1
                                                                                                        });

                this.tweens.Add(animDistance);
            }    
        }

        /// <summary>
        /// Called from the stage-removal handler, from the finalizer, or directly by callers. It
        /// stops every tween Start stored and clears all child dots.
        /// </summary>
        public void Kill()
        {
            foreach(var tw in this.tweens)
            {
                tw.Kill();
            }

            this.RemoveAllChildren();
        }
    }
}
