// Stand-in for the engine's UI animation runtime: the end values and settings of a tween, given
// as the properties of an object.
namespace Ixtarex.Engine.UI.Animation
{
	public class TweenProperties
	{
		public object Values { get; private set; }
		public float Delay { get; set; }
		public Tween.EaseDelegate Ease { get; set; }

		public TweenProperties(object values)
		{
			Values = values;
		}

		public TweenProperties(object values, float delay, Tween.EaseDelegate ease) : this(values)
		{
			Delay = delay;
			Ease = ease;
		}
	}
}
