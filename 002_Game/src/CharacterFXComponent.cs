using Ixtarex.Engine;
using Ixtarex.Aspects;

namespace Game
{
    internal abstract class CharacterFXComponent : Component
    {
        public delegate bool ShouldPlayFootstepDelegate(bool footstepsOnPlayerOnly, bool idleFootsteps, out bool isPlayer);
        public delegate bool ShouldEnableVFXDelegate();

        public enum FXContext
        {
            Gameplay,
            Menu
        }

        /// <summary>
        /// The context on which this FX should be relevant. During combat (in the gameplay scene), 
        /// and in the menu/showcase (in the Menu scene).
        /// </summary>
        protected abstract FXContext Context { get; }

        // We need to subscribe to morpheme to get the discrete event, so we can time our
        // audio properly in the animation.
        public override void OnActivate()
        {
            base.OnActivate();
            // Requires a MorphemeComponent on the same object, or the lookup result is null here.
            this.GetComponent<MorphemeComponent>().OnDiscreteEvent += OnMorphemeDiscreteEvent;
        }
        public override void OnDeactivate()
        {
            base.OnDeactivate();
            // Must mirror the subscription in OnActivate so a deactivated component doesn't keep
            // getting animation events.
            this.GetComponent<MorphemeComponent>().OnDiscreteEvent -= OnMorphemeDiscreteEvent;
        }
        protected abstract void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e);

        /// <summary>
        /// Should be called for each component that inherits from this class when the context changes (such as from gameplay to
        /// menu, or starting a level, for example). This is used so that components that are not active on a specific context
        /// can simply be disabled.
        /// </summary>
        /// <param name="currentContext">The new value</param>
        public void UpdateActive(FXContext currentContext)
        {
            // Turns off every component whose context doesn't match, including when switching from
            // menu to gameplay.
            Enabled = currentContext == this.Context;
        }
    }
}
