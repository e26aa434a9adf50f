using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    [Scriptable]
    internal class BossSpiderAnimatorComponent : BossAnimatorComponent
    {
        /// <summary>
        /// When set, scripts override the head target; null falls back to the base class behaviour.
        /// </summary>
        private Vector3? scriptProvidedLookAtValue = null;

        [Scriptable]
        public void StartLookingAtPoint(Vector3 lookAt)
        {
            scriptProvidedLookAtValue = lookAt;
        }

        [Scriptable]
        public void StopLookingAtPoint()
        {
            // Clearing the value hands head aiming back to the base class on the next frame.
            scriptProvidedLookAtValue = null;
        }

        /// <summary>
        /// Gets the point that the character head should be looking at.
        /// </summary>
        /// <returns>The point the head should be looking at during this frame.</returns>
        protected override Vector3 GetLookAt()
        {
            // if we have a value from a script we should use that - otherwise we fall back to the
            // base class implementation.
            return scriptProvidedLookAtValue ?? base.GetLookAt();
        }
    }
}
