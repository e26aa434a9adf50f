using System;
using System.Collections.Generic;
using System.Reflection;

namespace UserInterface.Utilities
{
	/// <summary>Tweens whose settings are the properties of an object ({ alpha = 1, delay = 100 }); see TweenLite.</summary>
	public class TweenMax : TweenLite
	{
		public static TweenMax To(object target, float duration, object args, int tag = int.MinValue, object token = null)
		{
			return Start(new TweenMax(), target, duration, Values(args), false, tag, token ?? (args as TweenLiteArgs)?.token);
		}

		public static TweenMax From(object target, float duration, object args, int tag = int.MinValue, object token = null)
		{
			return Start(new TweenMax(), target, duration, Values(args), true, tag, token ?? (args as TweenLiteArgs)?.token);
		}

		/// <summary>A call after duration milliseconds (a tween of nothing that ends then), handed the parameter.</summary>
		public static TweenMax To(object target, float duration, TweenDelegate onComplete, object onCompleteParam = null)
		{
			var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { ["onComplete"] = onComplete, ["onCompleteParam"] = onCompleteParam };
			return Start(new TweenMax(), target, duration, values, false, int.MinValue, null);
		}

		/// <summary>A call after duration milliseconds, with its tag and the token that cancels it.</summary>
		public static TweenMax To(object target, float duration, TweenDelegate onComplete, int tag, object token)
		{
			var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { ["onComplete"] = onComplete };
			return Start(new TweenMax(), target, duration, values, false, tag, token);
		}

		// The settings of a TweenLiteArgs by its fields' meaning, of any other object by its members' names.
		private static Dictionary<string, object> Values(object args)
		{
			return args is TweenLiteArgs liteArgs ? ToValues(liteArgs) : ToValues(args);
		}

		public static void KillAll()
		{
			foreach (ITween tween in tweens.ToArray())
				tween.Kill();
		}

		/// <summary>Kills the tweens started with this token (or owner).</summary>
		public static void KillAllByCancelationToken(object token)
		{
			if (token == null)
				return;
			foreach (ITween tween in tweens.ToArray())
				if (Equals(tween.CancellationToken, token))
					tween.Kill();
		}

		public static void KillAllByTag(int tag)
		{
			foreach (ITween tween in tweens.ToArray())
				if (tween.TagNum == tag)
					tween.Kill();
		}
	}
}
