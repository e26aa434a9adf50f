/*
 * Provides three shake animations, each driven by an Oscillator built from a frequency and the
 * shake duration. Each shake resets its timer in Start, advances it in Update, and marks itself
 * done once the elapsed seconds reach Duration. The yaw/pitch and roll shakes slerp between a
 * rotation and its inverse. The positional shake lerps each axis between minus and plus its
 * amplitude and exposes the result, rotated, as LocalPosition. With RandomizeAmplitude set, Start
 * scales the amplitudes by non-deterministic random values.
 */
using Ixtarex.Engine;

namespace Game
{
    internal class CameraYawPitchShake : CameraAnimation
    {
        Time timer;
        Oscillator oscillator;
        Quaternion maxRotation;
        Quaternion minRotation;

        public float Amplitude { get; set; }
        public float Frequency { get; set; }
        public float Duration { get; set; }
        public bool RandomizeAmplitude { get; set; } = true;

        public override void Start()
        {
            timer = Time.Zero;
            oscillator = new Oscillator(Frequency, Time.FromSeconds(Duration));
            var amplitude = Vector2.One * Amplitude;
            // Scales each axis by a random unit vector. For example, Amplitude 2 with (0.6, 0.8)
            // gives 1.2° yaw and 1.6° pitch.
            if (RandomizeAmplitude) amplitude *= GameRandom.NonDeterministic.NextUnitVector2;
            maxRotation = Quaternion.FromYawPitch(Angle.FromDegrees(amplitude.X), Angle.FromDegrees(amplitude.Y));
            // Using the inverse makes the swing symmetric, so the midpoint of the slerp is the
            // identity rotation.
            minRotation = maxRotation.Inverse();
            IsDone = false;
        }

        public override void Update(Time dt)
        {
            timer += dt;

            if (timer.Seconds >= Duration)
            {
                IsDone = true;
            }
        }

        public override Quaternion LocalRotation
        {
            get
            {
                // An oscillator position of -1 maps to minRotation, 0 to no rotation, and 1 to
                // maxRotation.
                return Quaternion.Slerp(minRotation, maxRotation, 0.5f * oscillator.GetPositionAt(timer) + 0.5f);
            }
        }
    }

    internal class CameraRollShake : CameraAnimation
    {
        Time timer;
        Oscillator oscillator;

        Quaternion maxRotation;
        Quaternion minRotation;

        public float Amplitude { get; set; }
        public float Frequency { get; set; }
        public float Duration { get; set; }
        public bool RandomizeAmplitude { get; set; } = true;

        public override void Start()
        {
            timer = Time.Zero;
            oscillator = new Oscillator(Frequency, Time.FromSeconds(Duration));
            var amplitude = Amplitude;
            // Example: Amplitude 4 with a factor of 0.5 and sign -1 gives -2°, applied about
            // Vector3.Front.
            if (RandomizeAmplitude) amplitude *= GameRandom.NonDeterministic.NextFloatInRange(0.25f, 1) * GameRandom.NonDeterministic.NextSign;
            maxRotation = Quaternion.FromAngleAxis(Angle.FromDegrees(amplitude), Vector3.Front);
            minRotation = maxRotation.Inverse();
            IsDone = false;
        }

        public override void Update(Time dt)
        {
            timer += dt;

            if (timer.Seconds >= Duration)
            {
                IsDone = true;
            }
        }

        public override Quaternion LocalRotation
        {
            get
            {
                return Quaternion.Slerp(minRotation, maxRotation, 0.5f * oscillator.GetPositionAt(timer) + 0.5f);
            }
        }
    }

    internal class CameraShake : CameraAnimation
    {
        Time timer;
        /// <summary>
        /// One oscillator per axis, indexed the same as the X, Y and Z components of Frequency and
        /// Amplitude.
        /// </summary>
        Oscillator[] oscillator = new Oscillator[3];
        Vector3 positionOffset;

        public Vector3 Amplitude { get; set; }
        public Vector3 Frequency { get; set; }
        public float Duration { get; set; }
        public bool RandomizeAmplitude { get; set; } = true;
        
        /// <summary>
        /// Rotation applied to the positional offset when LocalPosition is read.
        /// </summary>
        public Quaternion LocalRotation { get; set; }

        public override void Start()
        {
            timer = Time.Zero;
            var amplitude = new Vector3();
            for (int i = 0; i != 3; ++i)
            {
                oscillator[i] = new Oscillator(Frequency[i], Time.FromSeconds(Duration));
                amplitude[i] = Amplitude[i];
                if (RandomizeAmplitude) amplitude[i] *= GameRandom.NonDeterministic.NextFloatInRange(0.25f, 1) * GameRandom.NonDeterministic.NextSign;
            }

            // The randomized values are written back into Amplitude, so Update uses them and the
            // value set before Start is replaced.
            Amplitude = amplitude;
            IsDone = false;
        }

        public override void Update(Time dt)
        {
            timer += dt;

            // Each axis moves between -Amplitude and +Amplitude, and an oscillator position of 0
            // gives no offset.
            positionOffset.X = GameMath.Lerp(-Amplitude.X, Amplitude.X, 0.5f * oscillator[0].GetPositionAt(timer) + 0.5f);
            positionOffset.Y = GameMath.Lerp(-Amplitude.Y, Amplitude.Y, 0.5f * oscillator[1].GetPositionAt(timer) + 0.5f);
            positionOffset.Z = GameMath.Lerp(-Amplitude.Z, Amplitude.Z, 0.5f * oscillator[2].GetPositionAt(timer) + 0.5f);

            if (timer.Seconds >= Duration)
            {
                IsDone = true;
            }
        }

        public override Vector3 LocalPosition
        {
            get
            {
                return LocalRotation * positionOffset;
            }
        }
    }
}
