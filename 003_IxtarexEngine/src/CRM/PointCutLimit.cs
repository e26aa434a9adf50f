using System;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// At most Max triggers within Interval.
	/// </summary>
	public class PointCutLimit
	{
		public PointCutLimit(int max, TimeSpan interval)
		{
			Max = max;
			Interval = interval;
		}

		/// <summary>
		/// From {"max": 2, "interval": 3600} (seconds).
		/// </summary>
		public PointCutLimit(JObject json) : this(json.Value<int>("max"), TimeSpan.FromSeconds(json.Value<double>("interval")))
		{
		}

		public int Max { get; private set; }

		public TimeSpan Interval { get; private set; }
	}
}
