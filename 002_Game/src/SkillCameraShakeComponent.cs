/*
 * Script-callable skill effect that shakes the main top-down camera in one of three ways: by
 * position, by rotation, or with amplitude set by distance from an origin. The editor shows either
 * Amplitude or the min/max falloff fields, depending on UseShakeFalloff. The camera is found on
 * first access and then cached.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System.ComponentModel;
using System.Linq;
using Time = Ixtarex.Engine.Time;

namespace Game
{
    [Scriptable]
    [Component("Skills/Camera Shake", false)]
    internal class SkillCameraShakeComponent : SkillEffectComponent
    {
        TopDownCameraComponent camera;
        /// <summary>
        /// Lets VisibleIf show Amplitude only when falloff is turned off.
        /// </summary>
        bool DoNotUseShakeFalloff => !UseShakeFalloff;

        [Category("Shake")]
        public bool UseShakeFalloff { get; set; }
        
        [Category("Shake")]
        [VisibleIf("DoNotUseShakeFalloff")]
        public Vector3 Amplitude { get; set; }
        
        [Category("Shake")]
        [VisibleIf("UseShakeFalloff")]
        public Vector3 MinAmplitude { get; set; }
        
        [Category("Shake")]
        [VisibleIf("UseShakeFalloff")]
        public float MinAmplitudeDistance { get; set; }
        
        [Category("Shake")]
        [VisibleIf("UseShakeFalloff")]
        public Vector3 MaxAmplitude { get; set; }
        
        [Category("Shake")]
        [VisibleIf("UseShakeFalloff")]
        public float MaxAmplitudeDistance { get; set; }
        
        [Category("Shake")]
        public Vector3 Frequency { get; set; }
        
        [Category("ShakeRotation")]
        public float YawPitchAmplitude { get; set; }
        
        [Category("ShakeRotation")]
        public float RollAmplitude { get; set; }
        
        [Category("ShakeRotation")]
        public float RotationFrequency { get; set; }
        
        public Time Duration { get; set; }
        
        public bool RandomizeAmplitude { get; set; } = true;

        /// <summary>
        /// Searches active components for the one flagged MainTopDownCamera; a null result is not
        /// cached, so the search repeats on each access until a camera is found.
        /// </summary>
        public TopDownCameraComponent Camera => camera ?? (camera = World.EnumerateActiveComponents<TopDownCameraComponent>(default(ComponentGroupOptions)).FirstOrDefault(x => x.MainTopDownCamera));

        [Scriptable]
        public void Shake()
        {
            // Shakes only when the skill's character is the player, so other characters' skills do
            // not move the camera.
            if (Character.IsPlayer)
                Camera?.Shake(Amplitude, Frequency, Duration.Seconds, RandomizeAmplitude);
        }

        [Scriptable]
        public void ShakeRotation()
        {
            if(Character.IsPlayer)
                Camera?.ShakeRotation(YawPitchAmplitude, RollAmplitude, RotationFrequency, Duration.Seconds, RandomizeAmplitude);
        }
        
        [Scriptable]
        public void ShakeWithFalloff(Vector3 origin)
        {
            // Unlike Shake and ShakeRotation, this method does not check Character.IsPlayer.
            Camera?.ShakeWithFalloff(origin, MinAmplitude, MinAmplitudeDistance, MaxAmplitude, MaxAmplitudeDistance, Frequency, Duration.Seconds, RandomizeAmplitude);
        }
    }
}
