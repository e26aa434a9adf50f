/*
 * Plays an optional one-shot begin clip, then a looping idle clip, on the first animator found on
 * the game object. When the destructible is activated, it switches to a one-shot destruction clip.
 * OnStart subscribes to the animator's events and OnStop unsubscribes. The clip-end handler moves
 * the animator from the begin clip to the idle clip and, if enabled, destroys the object once the
 * destruction clip ends.
 */
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Engine.UI.VFX;

namespace Game
{
    #region AnimationDestructibleComponent

    [Scriptable]
    [Component("Objects/AnimationDestructible")]
    class AnimationDestructibleComponent : DestructibleComponent, IFastAccess
    {
        #region Properties

        /// <summary>
        /// Null when the game object has no IAnimator, so every use outside the event handler
        /// checks it first.
        /// </summary>
        private IAnimator animator;

        public string BeginAnimation { get; set; }
        public string IdleAnimation { get; set; }
        public string DestructionAnimation { get; set; }
        public bool DestroyDestructibleAfterDestructionAnimation { get; set; }
        #endregion

        #region Components

        public override void OnStart()
        {
            base.OnStart();

            animator = GameObject.Components.OfType<IAnimator>().FirstOrDefault();

            if (animator != null)
            {
                animator.EventHandlers += AnimatorEventHandlers;

                // The first clip is chosen through the world context rather than inline; if
                // neither name is set, the animator is left as it is.
                World.Context.Post(p =>
                {
                    if (!string.IsNullOrEmpty(BeginAnimation))
                    {
                        animator.Loop = false;
                        animator.CurrentClip = animator.GetClipIndex(BeginAnimation);
                    }
                    else
                        if (!string.IsNullOrEmpty(IdleAnimation))
                        {
                            animator.Loop = true;
                            animator.CurrentClip = animator.GetClipIndex(IdleAnimation);
                        }
                }, null);
            }

            toShrink.Add(GameObject);
        }

        public override void OnStop()
        {
            base.OnStop();

            if (animator != null)
            {
                // Matches the subscription in OnStart, so a stopped component stops reacting to
                // clip ends.
                animator.EventHandlers -= AnimatorEventHandlers;
            }
        }

        private void AnimatorEventHandlers(object sender, AnimatorEventArgs e)
        {
            if (e.Name == "clipEnd")
            {
                // With begin "Open" and idle "Idle", the end of Open starts Idle looping; with no
                // idle name, the begin clip simply ends.
                if (!string.IsNullOrEmpty(BeginAnimation) && 
                    animator.CurrentClip == animator.GetClipIndex(BeginAnimation) &&
                    !string.IsNullOrEmpty(IdleAnimation))
                {
                    animator.Loop = true;
                    animator.CurrentClip = animator.GetClipIndex(IdleAnimation);
                }
                else
                    if (!string.IsNullOrEmpty(DestructionAnimation) &&
                        animator.CurrentClip == animator.GetClipIndex(DestructionAnimation) &&
                        DestroyDestructibleAfterDestructionAnimation)
                    {
                        // Only runs when the flag is set; otherwise the object keeps its final
                        // destruction pose.
                        GameObject.Destroy();
                    }
            }
        }

        public override void ActivateDestructible(Vector3 impulseDirection)
        {
            base.ActivateDestructible(impulseDirection);

            // Loop is turned off so the destruction clip ends and raises the clipEnd event that
            // the handler checks.
            if (animator != null && !string.IsNullOrEmpty(DestructionAnimation))
            {
                animator.Loop = false;
                animator.CurrentClip = animator.GetClipIndex(DestructionAnimation);
            }
        }
        #endregion
    }
    #endregion
}
