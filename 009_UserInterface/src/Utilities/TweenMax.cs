using System;
using System.Collections.Generic;
using System.Reflection;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Utilities
{
	/// <summary>
	/// The UI's tweens: each runs on the engine's Tween and is kept here with its tag and
	/// cancellation token so that it can be killed by either. Settings in the args: delay, repeat,
	/// yoyo, ease, onComplete (a TweenDelegate), onCompleteParam, a cancellation token (or owner),
	/// tag, hideAfterTween and removeAfterTween; every other number is a property of the target.
	/// </summary>
	public class TweenMax
	{
		private static readonly List<ITween> tweens = new List<ITween>();

		public static ITween To(object target, float duration, object args)
		{
			return Start(target, duration, args, false);
		}

		public static ITween From(object target, float duration, object args)
		{
			return Start(target, duration, args, true);
		}

		private static ITween Start(object target, float duration, object args, bool from)
		{
			var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			if (args != null)
				foreach (PropertyInfo p in args.GetType().GetProperties())
					values[p.Name] = p.GetValue(args);
			foreach (FieldInfo f in args?.GetType().GetFields() ?? new FieldInfo[0])
				values[f.Name] = f.GetValue(args);
			return Start(target, duration, values, from, int.MinValue, null);
		}

		internal static ITween Start(object target, float duration, Dictionary<string, object> values, bool from, int tag, object token)
		{
			var engineTween = new Tween(target, duration);
			var tween = new UITween(engineTween, target as DisplayObject) { TagNum = tag, CancellationToken = token };
			TweenDelegate onComplete = null;
			object onCompleteParam = null;
			bool hide = false, remove = false;
			foreach (KeyValuePair<string, object> kv in values)
			{
				if (kv.Value == null)
					continue;
				switch (kv.Key.ToLowerInvariant())
				{
					case "delay": engineTween.Delay = Convert.ToSingle(kv.Value); break;
					case "repeat": engineTween.Repeat = Convert.ToInt32(kv.Value); tween.Repeat = engineTween.Repeat; break;
					case "yoyo": engineTween.Yoyo = (bool)kv.Value; break;
					case "ease":
					case "easefunction": engineTween.Ease = kv.Value as Tween.EaseDelegate; break;
					case "oncomplete": onComplete = kv.Value as TweenDelegate; break;
					case "oncompleteparam": onCompleteParam = kv.Value; break;
					case "tag": tween.TagNum = Convert.ToInt32(kv.Value); break;
					case "owner":
					case "token":
					case "cancelationtoken":
					case "cancellationtoken":
					case "tweencancellationtoken": tween.CancellationToken = kv.Value; break;
					case "hideaftertween": hide = (bool)kv.Value; break;
					case "removeaftertween": remove = (bool)kv.Value; break;
					default:
						if (kv.Value is IConvertible && !(kv.Value is bool) && !(kv.Value is string))
						{
							float v = Convert.ToSingle(kv.Value);
							if (from)
								engineTween.AddValueFrom(kv.Key, v);
							else
								engineTween.AddValue(kv.Key, v);
						}
						break;
				}
			}
			engineTween.CancellationToken = tween.CancellationToken as TweenCancellationToken;
			engineTween.Completed = t =>
			{
				tween.IsComplete = true;
				tweens.Remove(tween);
				if (hide && tween.Target != null)
					tween.Target.Visible = false;
				if (remove)
					tween.Target?.Parent?.RemoveChild(tween.Target);
				onComplete?.Invoke(tween, onCompleteParam);
			};
			tweens.Add(tween);
			engineTween.Start();
			return tween;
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

		private class UITween : ITween
		{
			private readonly Tween _tween;

			public UITween(Tween tween, DisplayObject target)
			{
				_tween = tween;
				Target = target;
			}

			public bool IsComplete { get; set; }
			public int TagNum { get; set; }
			public object CancellationToken { get; set; }
			public int Repeat { get; set; }
			public DisplayObject Target { get; set; }

			public void Update()
			{
			}

			public void Kill()
			{
				_tween.Kill();
				tweens.Remove(this);
			}
		}
	}
}
