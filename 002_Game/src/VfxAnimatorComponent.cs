/*
 * Plays a visual effect in up to three phases on an embedded animator: an optional one-shot
 * "begin" clip, an optional looping "idle" clip and an optional one-shot "end" clip, each looked
 * up by name when the component is created. OnCreate resolves the animator and clip indices and
 * subscribes to animator events, and OnStart picks the first phase that exists. From there each
 * "clipEnd" event moves the state machine forward. TriggerEnd lets outside code ask for the
 * ending, either at once or after the current loop pass. When no further clip is left, teardown is
 * posted to the world context, which raises AnimationEndedEvent and then runs the destroy
 * delegate, by default destroying the game object.
 */
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Engine;
using Ixtarex.Templates;
using System;
using System.ComponentModel;
using System.Linq;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("Util/Vfx Animator", false)]
    public class VfxAnimatorComponent : Component
    {
        public enum State
        {
            Start,
            Loop,
            WaitForLoopEnd,
            End
        }

        readonly string startClipName = "begin";

        readonly string loopClipName = "idle";

        readonly string endClipName = "end";

        /// <summary>
        /// Every check below treats -1 as "this clip is absent", so each phase is optional.
        /// </summary>
        int startClipIndex = -1;

        int loopClipIndex = -1;

        int endClipIndex = -1;

        System.Action _destroyDelegate;

        System.Action defaultDestroyDelegate;

        public EmbeddedAnimatorComponent Animator
        {
            get;
            set;
        }

        public bool WaitForLoopEndToSwitchToEndClip
        {
            get;
            set;
        }

        public event Action<VfxAnimatorComponent> AnimationEndedEvent;

        public Action DestroyDelegate
        {
            get
            {
                return this._destroyDelegate;
            }

            set
            {
                // Assigning null restores the default teardown instead of leaving no teardown at
                // all.
                this._destroyDelegate = value ?? this.defaultDestroyDelegate;
            }
        }

        State currentState;

        [TemplateIgnore(true)]
        [Browsable(false)]
        public State CurrentState
        {
            get
            {
                return this.currentState;
            }
            private set
            {
                base.NotifySet<State>(ref this.currentState, value, "CurrentState");
            }
        }
        public VfxAnimatorComponent()
        {
            // Built in the constructor so the fallback exists before any DestroyDelegate
            // assignment, including one made from a template.
            this.defaultDestroyDelegate = delegate ()
            {
                base.GameObject.Destroy();
            };
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // When no animator was assigned, uses the single animator on the game object. The
            // guess is null if there are none or several.
            if (this.Animator == null)
            {
                this.Animator = this.GuessCorrectAnimator();
            }
            this.startClipIndex = this.Animator.GetClipIndex(this.startClipName);
            this.loopClipIndex = this.Animator.GetClipIndex(this.loopClipName);
            this.endClipIndex = this.Animator.GetClipIndex(this.endClipName);
            this.Animator.EventHandlers += this.AnimatorEvent;
            // The backing field starts null, so this covers the case where the setter never ran.
            if (this.DestroyDelegate == null)
            {
                this.DestroyDelegate = this.defaultDestroyDelegate;
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            this.TriggerStart();
            this.Animator.FakeUpdate(0f);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Detaches the handler so later animator events no longer reach this component.
            this.Animator.EventHandlers -= this.AnimatorEvent;
        }

        /// <summary>
        /// Chooses the first phase that exists, in the order start, loop, end. For example, with
        /// only "idle" and "end" present, it loops "idle". With none present, it tears down at
        /// once.
        /// </summary>
        public void TriggerStart()
        {
            if (this.startClipIndex != -1)
            {
                this.Animator.CurrentClip = this.startClipIndex;
                this.Animator.Loop = false;
                this.CurrentState = State.Start;
            }
            else if (this.loopClipIndex != -1)
            {
                this.Animator.CurrentClip = this.loopClipIndex;
                this.Animator.Loop = true;
                this.CurrentState = State.Loop;
            }
            else if (this.endClipIndex != -1)
            {
                this.Animator.CurrentClip = this.endClipIndex;
                this.Animator.Loop = false;
                this.CurrentState = State.End;
            }
            else
            {
                this.Destroy();
            }
        }

        /// <summary>
        /// Does nothing once the end clip is playing. From Loop with the wait flag set, it only
        /// turns looping off, so the current pass finishes and its clipEnd starts the end clip.
        /// From any other state, including Start or WaitForLoopEnd, it cuts straight to the end
        /// clip, or tears down if there is none.
        /// </summary>
        public void TriggerEnd()
        {
            if (this.CurrentState != State.End)
            {
                if (this.CurrentState == State.Loop && this.WaitForLoopEndToSwitchToEndClip)
                {
                    this.Animator.Loop = false;
                    this.CurrentState = State.WaitForLoopEnd;
                }
                else if (this.endClipIndex != -1)
                {
                    this.Animator.CurrentClip = this.endClipIndex;
                    this.Animator.Loop = false;
                    this.CurrentState = State.End;
                }
                else
                {
                    this.Destroy();
                }
            }
        }

        /// <summary>
        /// Returns the only animator found. On reaching a second candidate it returns null, and
        /// with no candidates the result stays null.
        /// </summary>
        private EmbeddedAnimatorComponent GuessCorrectAnimator()
        {
            EmbeddedAnimatorComponent result = null;
            EmbeddedAnimatorComponent[] animators = base.GameObject.AllComponents.OfType<EmbeddedAnimatorComponent>().ToArray<EmbeddedAnimatorComponent>();
            for (int i = 0; i < animators.Length; i++)
            {
                EmbeddedAnimatorComponent candidate = animators[i];
                if (result != null)
                {
                    return null;
                }
                result = candidate;
            }
            return result;
        }

        private void AnimatorEvent(object sender, AnimatorEventArgs e)
        {
            // Only clip-completion events advance the state machine; all other named events are
            // ignored.
            if (e.Name == "clipEnd")
            {
                switch (this.CurrentState)
                {
                    case State.Start:
                        if (this.loopClipIndex != -1)
                        {
                            this.Animator.CurrentClip = this.loopClipIndex;
                            this.Animator.Loop = true;
                            this.CurrentState = State.Loop;
                        }
                        else if (this.endClipIndex != -1)
                        {
                            this.Animator.CurrentClip = this.endClipIndex;
                            this.Animator.Loop = false;
                            this.CurrentState = State.End;
                        }
                        else
                        {
                            this.Destroy();
                        }
                        break;
                    case State.Loop:
                        // The loop clip keeps replaying, so nothing changes until TriggerEnd is
                        // called.
                        break;
                    case State.WaitForLoopEnd:
                        if (this.endClipIndex != -1)
                        {
                            this.Animator.CurrentClip = this.endClipIndex;
                            this.Animator.Loop = false;
                            this.CurrentState = State.End;
                        }
                        else
                        {
                            this.Destroy();
                        }
                        break;
                    case State.End:
                        // The end clip has finished, so the effect is over.
                        this.Destroy();
                        break;
                    default:
                        return;
                }
            }
        }

        private void Destroy()
        {
            // Posting defers the teardown until after the current call or animator event has
            // returned. Listeners of AnimationEndedEvent run before the destroy delegate.
            base.World.Context.Post(delegate (object x)
            {
                Action<VfxAnimatorComponent> animationEndedEvent = this.AnimationEndedEvent;
                if (animationEndedEvent != null)
                {
                    animationEndedEvent(this);
                }
                Action destroyDelegate = this.DestroyDelegate;
                if (destroyDelegate != null)
                {
                    destroyDelegate();
                }
            }, null);
        }
    }
}
