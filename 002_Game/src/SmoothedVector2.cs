/*
 * Vector2 counterpart of SmoothedValue; Smooth is read-only outside, so it starts at the default
 * vector and moves only through Update.
 */
namespace Game
{
    using Ixtarex.Engine;
    
    internal class SmoothedVector2
    {
        private Vector2 velocity;
        public Vector2 Smooth { get; private set; }
        public Vector2 Target { get; set; }
        public Time SmoothDuration { get; set; }

        public void Update(Time dt)
        {
            Smooth = GameMath.SmoothDamp(Smooth, Target, ref velocity, SmoothDuration, dt, 1000.0f);
        }
    }
}
