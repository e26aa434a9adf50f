/*
 * Eases Smooth toward Target each Update via SmoothDamp, carrying velocity between calls;
 * SmoothDuration sets the approach time.
 */
namespace Game
{
    using Ixtarex.Engine;
    
    internal class SmoothedValue
    {
        private float velocity;
        public float Smooth { get; set; }
        public float Target { get; set; }
        public Time SmoothDuration { get; set; }

        public void Update(Time dt)
        {
            Smooth = GameMath.SmoothDamp(Smooth, Target, ref velocity, SmoothDuration, dt, 1000.0f);
        }
    }
}
