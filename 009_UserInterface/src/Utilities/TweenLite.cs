using System.Collections.Generic;

namespace UserInterface.Utilities
{
	/// <summary>Tweens with typed settings; they run and are killed like TweenMax's.</summary>
	public class TweenLite
	{
		public static ITween To(object target, float duration, TweenLiteArgs args, int tag = int.MinValue, object token = null)
		{
			return TweenMax.Start(target, duration, ToValues(args, token), false, tag, token ?? args?.token);
		}

		public static ITween From(object target, float duration, TweenLiteArgs args, int tag = int.MinValue, object token = null)
		{
			return TweenMax.Start(target, duration, ToValues(args, token), true, tag, token ?? args?.token);
		}

		private static Dictionary<string, object> ToValues(TweenLiteArgs args, object token)
		{
			var values = new Dictionary<string, object>();
			if (args == null)
				return values;
			values["X"] = args.x;
			values["Y"] = args.y;
			values["ScaleX"] = args.scaleX;
			values["ScaleY"] = args.scaleY;
			values["Rotation"] = args.rotation;
			values["RotationZ"] = args.rotationZ;
			values["Width"] = args.width;
			values["Height"] = args.height;
			values["Z"] = args.z;
			values["Alpha"] = args.alpha;
			values["delay"] = args.delay;
			values["repeat"] = args.repeat;
			values["yoyo"] = args.yoyo;
			values["ease"] = args.ease;
			values["onComplete"] = args.onComplete;
			values["onCompleteParam"] = args.onCompleteParam;
			return values;
		}
	}
}
