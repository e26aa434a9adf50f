// Stand-in for the engine's UI animation runtime: a tween moves a target's numeric properties
// (named case-insensitively, as in { alpha = 1, x = 10 }) to their end values over the frames
// that Tween.UpdateAll advances, then calls its completion. Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ixtarex.Engine.UI.Animation
{
	public class Tween
	{
		public delegate void DelayedDelegate(object param);
		public delegate float EaseDelegate(float t, float b, float c, float d);

		private static readonly List<Tween> running = new List<Tween>();

		private readonly List<(PropertyInfo prop, float from, float to)> _values = new List<(PropertyInfo, float, float)>();
		private float _elapsed;
		private int _repeatsDone;

		public object Target { get; private set; }
		public float Duration { get; set; }
		public float Delay { get; set; }
		public int Repeat { get; set; }
		public bool Yoyo { get; set; }
		public EaseDelegate Ease { get; set; }
		public object Tag { get; set; }
		public TweenCancellationToken CancellationToken { get; set; }
		public object Owner { get; set; }
		public bool IsComplete { get; private set; }
		public bool IsKilled { get; private set; }
		public Action<Tween> Completed { get; set; }
		public Action<Tween> Updated { get; set; }

		public static IEnumerable<Tween> Running => Snapshot();

		public Tween(object target, float duration)
		{
			Target = target;
			Duration = System.Math.Max(0f, duration);
		}

		/// <summary>Adds a property to move; its start value is read when the tween starts.</summary>
		public bool AddValue(string name, float to)
		{
			PropertyInfo prop = FindProperty(Target, name);
			if (prop == null)
				return false;
			_values.Add((prop, float.NaN, to));
			return true;
		}

		/// <summary>Moves a property from the given value to the one it has now.</summary>
		public bool AddValueFrom(string name, float from)
		{
			PropertyInfo prop = FindProperty(Target, name);
			if (prop == null)
				return false;
			float now = Convert.ToSingle(prop.GetValue(Target));
			_values.Add((prop, from, now));
			prop.SetValue(Target, Convert.ChangeType(from, prop.PropertyType));
			return true;
		}

		private static PropertyInfo FindProperty(object target, string name)
		{
			if (target == null)
				return null;
			PropertyInfo prop = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (prop == null || !prop.CanWrite || !(prop.PropertyType == typeof(float) || prop.PropertyType == typeof(double) || prop.PropertyType == typeof(int)))
				return null;
			return prop;
		}

		// The running list under its lock: tweens start from the UI's tasks as well as its frames.
		private static Tween[] Snapshot()
		{
			lock (running)
				return running.ToArray();
		}

		public Tween Start()
		{
			lock (running)
				running.Add(this);
			if (Duration == 0 && Delay == 0)
				Advance(0);
			return this;
		}

		/// <summary>A tween of the named properties in args; delay, repeat, yoyo, ease, onComplete and onCompleteParam are settings.</summary>
		public static Tween To(object target, float duration, object args, TweenCancellationToken cancellationToken = null)
		{
			Tween tween = new Tween(target, duration) { CancellationToken = cancellationToken };
			if (args is TweenProperties properties)
			{
				args = properties.Values;
				tween.Delay = properties.Delay;
				tween.Ease = properties.Ease;
			}
			object onComplete = null, onCompleteParam = null;
			if (args != null)
			{
				foreach (PropertyInfo p in args.GetType().GetProperties())
				{
					object v = p.GetValue(args);
					switch (p.Name.ToLowerInvariant())
					{
						case "delay": tween.Delay = Convert.ToSingle(v); break;
						case "repeat": tween.Repeat = Convert.ToInt32(v); break;
						case "yoyo": tween.Yoyo = (bool)v; break;
						case "ease": tween.Ease = v as EaseDelegate; break;
						case "oncomplete": onComplete = v; break;
						case "oncompleteparam": onCompleteParam = v; break;
						case "cancelationtoken":
						case "cancellationtoken": tween.CancellationToken = v as TweenCancellationToken; break;
						default:
							if (v is IConvertible)
								tween.AddValue(p.Name, Convert.ToSingle(v));
							break;
					}
				}
			}
			if (onComplete is DelayedDelegate delayed)
				tween.Completed = t => delayed(onCompleteParam);
			else if (onComplete is Delegate d)
				tween.Completed = t => d.DynamicInvoke(d.Method.GetParameters().Length == 2 ? new object[] { t, onCompleteParam } : d.Method.GetParameters().Length == 1 ? new object[] { onCompleteParam } : new object[0]);
			return tween.Start();
		}

		public static Tween DelayedCall(float delay, DelayedDelegate callback, object param = null, TweenCancellationToken cancellationToken = null)
		{
			Tween tween = new Tween(null, 0f) { Delay = delay, CancellationToken = cancellationToken };
			tween.Completed = t => callback?.Invoke(param);
			return tween.Start();
		}

		/// <summary>Told when the tween ends (with the tween).</summary>
		public event Action<object> Complete;

		/// <summary>Stops the tween: at its end values, telling its end, when complete is set.</summary>
		public void Kill(bool complete)
		{
			if (!complete)
			{
				Kill();
				return;
			}
			_repeatsDone = Repeat < 0 ? 0 : Repeat;
			Repeat = 0;
			Advance(Delay + Duration - _elapsed + 1f);
		}

		public void Kill()
		{
			IsKilled = true;
			lock (running)
				running.Remove(this);
		}

		/// <summary>Kills every running tween.</summary>
		public static void KillAll()
		{
			foreach (Tween tween in Snapshot())
				tween.Kill();
		}

		/// <summary>Advances every running tween by the elapsed milliseconds (one frame).</summary>
		public static void UpdateAll(float elapsedMilliseconds)
		{
			foreach (Tween tween in Snapshot())
				if (!tween.IsKilled)
					tween.Advance(elapsedMilliseconds);
		}

		private void Advance(float elapsed)
		{
			if (CancellationToken != null && CancellationToken.HasBeenInvoked)
			{
				Kill();
				return;
			}
			_elapsed += elapsed;
			if (_elapsed < Delay)
				return;
			for (int i = 0; i < _values.Count; i++)
			{
				var v = _values[i];
				if (float.IsNaN(v.from))
					_values[i] = v = (v.prop, Convert.ToSingle(v.prop.GetValue(Target)), v.to);
			}
			float t = Duration <= 0 ? 1f : System.Math.Min(1f, (_elapsed - Delay) / Duration);
			bool back = Yoyo && _repeatsDone % 2 == 1;
			foreach (var v in _values)
			{
				float from = back ? v.to : v.from, to = back ? v.from : v.to;
				float value = Ease != null ? Ease(t * Duration, from, to - from, Duration <= 0 ? 1 : Duration) : from + (to - from) * t;
				if (t >= 1f)
					value = to;
				v.prop.SetValue(Target, Convert.ChangeType(value, v.prop.PropertyType));
			}
			Updated?.Invoke(this);
			if (t < 1f)
				return;
			if (Repeat < 0 || _repeatsDone < Repeat)
			{
				_repeatsDone++;
				_elapsed = Delay;
				return;
			}
			IsComplete = true;
			Kill();
			Completed?.Invoke(this);
			Complete?.Invoke(this);
		}
	}
}
