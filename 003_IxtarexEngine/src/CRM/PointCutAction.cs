using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// What the CRM does at a point cut (show a popup, an ad, ...), when (its conditions), how
	/// often (a frequency from 0 to 1), how many times (its limits and its fatigue group's), and
	/// which wins among actions of the same priority group (the lowest priority; -1 is none).
	/// </summary>
	public class PointCutAction
	{
		public PointCutAction(JObject json)
		{
			Json = json;
			Id = json.Value<string>("id");
			Type = json.Value<string>("type");
			PopupId = json.Value<string>("popup_id");
			Priority = json.Value<int?>("priority") ?? -1;
			PriorityGroup = json.Value<string>("priority_group");
			Frequency = json.Value<double?>("frequency") ?? 1.0;
			FatigueGroup = json.Value<string>("fatigue_group");
			Limits = (json["limits"] as JArray ?? new JArray()).OfType<JObject>().Select(x => new PointCutLimit(x)).ToList();
			Conditions = (json["conditions"] as JArray ?? new JArray()).OfType<JObject>().Select(x => new PointCutActionConditions(x)).ToList();
		}

		public JObject Json { get; private set; }
		public string Id { get; private set; }
		public string Type { get; private set; }
		public string PopupId { get; private set; }
		public int Priority { get; private set; }
		public string PriorityGroup { get; private set; }
		public double Frequency { get; private set; }
		public string FatigueGroup { get; private set; }
		public List<PointCutLimit> Limits { get; private set; }
		public List<PointCutActionConditions> Conditions { get; private set; }
	}
}
