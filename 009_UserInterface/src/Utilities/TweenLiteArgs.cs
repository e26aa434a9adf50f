/*
 * Holds a tween's settings without running anything. They can be filled through the long
 * constructor, the fields, the alias properties or the TweenDelegates map. Every alias reads and
 * writes one of the fields, so setting X and then XTo keeps only the last value. The constructor
 * merges paired names into one field, the first non-null winning.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Animation;

namespace UserInterface.Utilities
{
	/// <summary>The settings of a TweenLite tween: end values (null leaves a property alone), timing and callbacks.</summary>
	public class TweenLiteArgs
	{
		public float? x;
		public float? y;
		public float? scaleX;
		public float? scaleY;
		public float? rotation;
		public float? rotationZ;
		public float? width;
		public float? height;
		public float? z;
		public float? alpha;
		public float? brightness;
		// A path for X and Y: its points as x, y pairs, the last one the end (a bezier curve
		// from where the target is, through the others).
		public float[] bezier;
		public int delay;
		public int repeat;
		public bool yoyo;
		public bool useFrames;
		public Tween.EaseDelegate ease;
		public TweenDelegate onComplete;
		public object onCompleteParam;
		public TweenDelegate onUpdate;
		public object onUpdateParam;
		public TweenDelegate onStart;
		public object token;

		public TweenLiteArgs()
		{
		}

		/// <summary>
		/// Every parameter is optional, so callers can name only the ones they need.
		/// </summary>
		public TweenLiteArgs(float? x = null, float? y = null, float? scaleX = null, float? scaleY = null, float? rotation = null,
			float? rotationZ = null, float? width = null, float? height = null, float? z = null, float? alpha = null,
			float? brightness = null, float? frame = null, float? volume = null, float? blurX = null, float[] bezier = null,
			int delay = 0, int repeat = 0, bool yoyo = false, bool useFrames = false, Tween.EaseDelegate ease = null,
			TweenDelegate onComplete = null, object onCompleteParam = null, TweenDelegate onStart = null, object onStartParam = null,
			TweenDelegate onRepeat = null, object onRepeatParam = null, TweenDelegate onUpdate = null, object onUpdateParam = null,
			object cancelationToken = null, object owner = null, Tween.EaseDelegate easing = null, object onCompleteParams = null,
			TweenDelegate complete = null, object tweenCancellationToken = null)
		{
			this.x = x;
			this.y = y;
			this.scaleX = scaleX;
			this.scaleY = scaleY;
			this.rotation = rotation;
			this.rotationZ = rotationZ;
			this.width = width;
			this.height = height;
			this.z = z;
			this.alpha = alpha;
			this.brightness = brightness;
			this.bezier = bezier;
			this.delay = delay;
			this.repeat = repeat;
			this.yoyo = yoyo;
			this.useFrames = useFrames;
			// When both ease and easing are given, ease wins.
			this.ease = ease ?? easing;
			// onComplete wins over complete, and onCompleteParam wins over onCompleteParams.
			this.onComplete = onComplete ?? complete;
			this.onCompleteParam = onCompleteParam ?? onCompleteParams;
			this.onStart = onStart;
			this.onUpdateParam = onUpdateParam;
			this.onUpdate = onUpdate;
			// Priority goes to cancelationToken, then tweenCancellationToken, then owner.
			this.token = cancelationToken ?? tweenCancellationToken ?? owner;
		}

		// The same settings under the other names the screens use.
		public float? X { get { return x; } set { x = value; } }
		public float? Y { get { return y; } set { y = value; } }
		public float? Alpha { get { return alpha; } set { alpha = value; } }
		/// <summary>
		/// XTo, YTo and AlphaTo are the same fields as X, Y and Alpha.
		/// </summary>
		public float? XTo { get { return x; } set { x = value; } }
		public float? YTo { get { return y; } set { y = value; } }
		public float? AlphaTo { get { return alpha; } set { alpha = value; } }
		public int Delay { get { return delay; } set { delay = value; } }
		public int Repeat { get { return repeat; } set { repeat = value; } }
		/// <summary>
		/// Reverse is the yoyo flag.
		/// </summary>
		public bool Reverse { get { return yoyo; } set { yoyo = value; } }
		public Tween.EaseDelegate Ease { get { return ease; } set { ease = value; } }
		public Tween.EaseDelegate rEaseFunction { get { return ease; } set { ease = value; } }
		public TweenDelegate OnTweenFinished { get { return onComplete; } set { onComplete = value; } }
		public TweenDelegate OnComplete { get { return onComplete; } set { onComplete = value; } }
		public object onCompleteParams { get { return onCompleteParam; } set { onCompleteParam = value; } }
		public TweenDelegate OnUpdate { get { return onUpdate; } set { onUpdate = value; } }
		public object OnUpdateParams { get { return onUpdateParam; } set { onUpdateParam = value; } }
		public TweenDelegate OnStart { get { return onStart; } set { onStart = value; } }
		public float? ScaleX { get { return scaleX; } set { scaleX = value; } }
		public float? ScaleY { get { return scaleY; } set { scaleY = value; } }
		/// <summary>
		/// RepeatCount and Repeat both write repeat.
		/// </summary>
		public int RepeatCount { get { return repeat; } set { repeat = value; } }
		public bool Yoyo { get { return yoyo; } set { yoyo = value; } }
		public object CancellationToken { get { return token; } set { token = value; } }

		/// <summary>The callbacks by kind (complete, update, start).</summary>
		public Dictionary<TweenType, TweenDelegate> TweenDelegates
		{
			// Set-only: each entry overwrites the callback of its kind, and kinds missing from the
			// map keep their current callback. A null value clears that callback.
			set
			{
				foreach (KeyValuePair<TweenType, TweenDelegate> pair in value)
				{
					switch (pair.Key)
					{
						case TweenType.onComplete: onComplete = pair.Value; break;
						case TweenType.onUpdate: onUpdate = pair.Value; break;
						case TweenType.onStart: onStart = pair.Value; break;
					}
				}
			}
		}
	}

	/// <summary>The kinds of a tween's callbacks.</summary>
	public enum TweenType
	{
		/// <summary>
		/// The member names match the callback fields they select.
		/// </summary>
		onComplete,
		onUpdate,
		onStart
	}
}
