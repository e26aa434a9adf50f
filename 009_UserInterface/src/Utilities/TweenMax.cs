using System;
using System.Collections.Generic;
using System.Reflection;

namespace UserInterface.Utilities
{
	/// <summary>Tweens whose settings are the properties of an object ({ alpha = 1, delay = 100 }); see TweenLite.</summary>
	public class TweenMax : TweenLite
	{
		public static TweenMax To(object target, float duration, object args)
		{
			return Start(new TweenMax(), target, duration, ToValues(args), false, int.MinValue, null);
		}

		public static TweenMax From(object target, float duration, object args)
		{
			return Start(new TweenMax(), target, duration, ToValues(args), true, int.MinValue, null);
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
