using System;
using System.Collections.Generic;
using System.Reflection;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Utilities
{
	/// <summary>
	/// One of the UI's tweens: it runs on the engine's Tween and is kept in a list with its tag and
	/// cancellation token, so that it can be killed by either (TweenMax.KillAllByTag,
	/// KillAllByCancelationToken). Settings: delay, repeat (-1 for ever), yoyo, ease, onComplete
	/// and onUpdate (TweenDelegates) with onCompleteParam, a cancellation token (or owner), tag,
	/// hideAfterTween and removeAfterTween; every other number is a property of the target.
	/// </summary>
	public class TweenLite : ITween
	{
		protected static readonly List<ITween> tweens = new List<ITween>();

		private Tween _tween;

		// The tween of a bezier path's progress, beside the one of the other values.
		private Tween _pathTween;

		/// <summary>How long the tween lasts, in milliseconds (changing it changes the running tween).</summary>
		public float Duration
		{
			get { return _tween?.Duration ?? 0f; }
			set { if (_tween != null) _tween.Duration = value; }
		}

		public bool IsComplete { get; set; }
		public int TagNum { get; set; }
		public object CancellationToken { get; set; }
		public int Repeat { get; set; }
		public DisplayObject Target { get; set; }

		public static TweenLite To(object target, float duration, TweenLiteArgs args, int tag = int.MinValue, object token = null)
		{
			return Start(new TweenLite(), target, duration, ToValues(args), false, tag, token ?? args?.token);
		}

		public static TweenLite From(object target, float duration, TweenLiteArgs args, int tag = int.MinValue, object token = null)
		{
			return Start(new TweenLite(), target, duration, ToValues(args), true, tag, token ?? args?.token);
		}

		protected static T Start<T>(T tween, object target, float duration, Dictionary<string, object> values, bool from, int tag, object token) where T : TweenLite
		{
			var engineTween = new Tween(target, duration);
			tween._tween = engineTween;
			tween.Target = target as DisplayObject;
			tween.TagNum = tag;
			tween.CancellationToken = token;
			TweenDelegate onComplete = null, onUpdate = null, onStart = null;
			object onCompleteParam = null, onUpdateParam = null;
			bool hide = false, remove = false;
			float[] bezier = null;
			foreach (KeyValuePair<string, object> kv in values)
			{
				if (kv.Value == null)
					continue;
				switch (kv.Key.ToLowerInvariant())
				{
					case "delay": engineTween.Delay = Convert.ToSingle(kv.Value); break;
					case "repeat": engineTween.Repeat = tween.Repeat = Convert.ToInt32(kv.Value); break;
					case "yoyo": engineTween.Yoyo = (bool)kv.Value; break;
					case "ease":
					case "easefunction": engineTween.Ease = kv.Value as Tween.EaseDelegate; break;
					case "oncomplete": onComplete = kv.Value as TweenDelegate; break;
					case "onupdate": onUpdate = kv.Value as TweenDelegate; break;
					case "oncompleteparam":
					case "oncompleteparams": onCompleteParam = kv.Value; break;
					case "onupdateparam":
					case "onupdateparams": onUpdateParam = kv.Value; break;
					case "onstart": onStart = kv.Value as TweenDelegate; break;
					case "tag": tween.TagNum = Convert.ToInt32(kv.Value); break;
					case "owner":
					case "token":
					case "cancelationtoken":
					case "cancellationtoken":
					case "tweencancellationtoken": tween.CancellationToken = kv.Value; break;
					case "bezier": bezier = kv.Value as float[]; break;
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
			if (bezier != null && bezier.Length >= 2 && tween.Target != null)
			{
				// The path runs beside the other values, with the same timing and ease.
				var pathTween = new Tween(new BezierPath(tween.Target, bezier, from), duration)
				{
					Delay = engineTween.Delay,
					Repeat = engineTween.Repeat,
					Yoyo = engineTween.Yoyo,
					Ease = engineTween.Ease,
					CancellationToken = engineTween.CancellationToken
				};
				pathTween.AddValue(nameof(BezierPath.Progress), 1f);
				tween._pathTween = pathTween;
				pathTween.Start();
			}
			bool started = false;
			if (onUpdate != null || onStart != null)
				engineTween.Updated = t =>
				{
					if (!started)
					{
						started = true;
						onStart?.Invoke(tween, null);
					}
					onUpdate?.Invoke(tween, onUpdateParam ?? onCompleteParam);
				};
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

		/// <summary>A tween whose settings are the properties (or fields) of an object, by name.</summary>
		public static TweenLite To(object target, float duration, object args, int tag = int.MinValue, object token = null)
		{
			if (args is TweenLiteArgs liteArgs)
				return To(target, duration, liteArgs, tag, token);
			return Start(new TweenLite(), target, duration, ToValues(args), false, tag, token);
		}

		protected static Dictionary<string, object> ToValues(object args)
		{
			var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			if (args == null)
				return values;
			foreach (PropertyInfo p in args.GetType().GetProperties())
				values[p.Name] = p.GetValue(args);
			foreach (FieldInfo f in args.GetType().GetFields())
				values[f.Name] = f.GetValue(args);
			return values;
		}

		protected static Dictionary<string, object> ToValues(TweenLiteArgs args)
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
			values["bezier"] = args.bezier;
			values["delay"] = args.delay;
			values["repeat"] = args.repeat;
			values["yoyo"] = args.yoyo;
			values["ease"] = args.ease;
			values["onComplete"] = args.onComplete;
			values["onUpdate"] = args.onUpdate;
			values["onUpdateParam"] = args.onUpdateParam;
			values["onStart"] = args.onStart;
			values["onCompleteParam"] = args.onCompleteParam;
			return values;
		}

		/// <summary>Ends a tween marked complete at once: its end values set, its completion called.</summary>
		public void Update()
		{
			if (IsComplete && _tween != null && !_tween.IsComplete)
				_tween.Kill(true);
		}

		public void Kill()
		{
			_tween?.Kill();
			_pathTween?.Kill();
			tweens.Remove(this);
		}

		/// <summary>
		/// Moves a target's X and Y along a bezier curve: from where it stands through the given
		/// points (x, y pairs) to the last one; a From tween runs the curve backwards, from the last
		/// point to where the target stands. Progress goes from 0 to 1.
		/// </summary>
		internal sealed class BezierPath
		{
			private readonly DisplayObject _target;
			private readonly float[] _xs;
			private readonly float[] _ys;
			private float _progress;

			public BezierPath(DisplayObject target, float[] points, bool from)
			{
				_target = target;
				int count = points.Length / 2 + 1;
				_xs = new float[count];
				_ys = new float[count];
				_xs[0] = target.X;
				_ys[0] = target.Y;
				for (int i = 1; i < count; i++)
				{
					_xs[i] = points[2 * i - 2];
					_ys[i] = points[2 * i - 1];
				}
				if (from)
				{
					Array.Reverse(_xs);
					Array.Reverse(_ys);
					_target.X = _xs[0];
					_target.Y = _ys[0];
				}
			}

			public float Progress
			{
				get { return _progress; }
				set
				{
					_progress = value;
					_target.X = At(_xs, value);
					_target.Y = At(_ys, value);
				}
			}

			// De Casteljau's construction: the point at t of the curve with these control values.
			private static float At(float[] values, float t)
			{
				float[] v = (float[])values.Clone();
				for (int n = v.Length - 1; n > 0; n--)
					for (int i = 0; i < n; i++)
						v[i] += (v[i + 1] - v[i]) * t;
				return v[0];
			}
		}
	}
}
