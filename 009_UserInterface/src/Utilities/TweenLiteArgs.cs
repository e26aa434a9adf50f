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
		public int delay;
		public int repeat;
		public bool yoyo;
		public bool useFrames;
		public Tween.EaseDelegate ease;
		public TweenDelegate onComplete;
		public object onCompleteParam;
		public TweenDelegate onUpdate;
		public object token;

		public TweenLiteArgs()
		{
		}

		public TweenLiteArgs(float? x = null, float? y = null, float? scaleX = null, float? scaleY = null, float? rotation = null,
			float? rotationZ = null, float? width = null, float? height = null, float? z = null, float? alpha = null,
			float? brightness = null, float? frame = null, float? volume = null, float? blurX = null, float? blurY = null,
			int delay = 0, int repeat = 0, bool yoyo = false, bool useFrames = false, Tween.EaseDelegate ease = null,
			TweenDelegate onComplete = null, object onCompleteParam = null, TweenDelegate onStart = null, object onStartParam = null,
			TweenDelegate onRepeat = null, object onRepeatParam = null, TweenDelegate onUpdate = null, object onUpdateParam = null,
			object cancelationToken = null, object owner = null, Tween.EaseDelegate easing = null)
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
			this.delay = delay;
			this.repeat = repeat;
			this.yoyo = yoyo;
			this.useFrames = useFrames;
			this.ease = ease ?? easing;
			this.onComplete = onComplete;
			this.onCompleteParam = onCompleteParam;
			this.onUpdate = onUpdate;
			this.token = cancelationToken ?? owner;
		}

		// The same settings under the other names the screens use.
		public float? X { get { return x; } set { x = value; } }
		public float? Y { get { return y; } set { y = value; } }
		public float? Alpha { get { return alpha; } set { alpha = value; } }
		public float? XTo { get { return x; } set { x = value; } }
		public float? YTo { get { return y; } set { y = value; } }
		public float? AlphaTo { get { return alpha; } set { alpha = value; } }
		public int Delay { get { return delay; } set { delay = value; } }
		public int Repeat { get { return repeat; } set { repeat = value; } }
		public bool Reverse { get { return yoyo; } set { yoyo = value; } }
		public Tween.EaseDelegate Ease { get { return ease; } set { ease = value; } }
		public Tween.EaseDelegate rEaseFunction { get { return ease; } set { ease = value; } }
		public TweenDelegate OnTweenFinished { get { return onComplete; } set { onComplete = value; } }
	}
}
