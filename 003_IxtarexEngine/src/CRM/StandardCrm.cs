using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The game's CRM configuration as the platform serves it: its point cut actions, the fatigue
	/// groups' limits, the game parameters (with their database override tables) and its expiry.
	/// </summary>
	public class StandardCrm
	{
		/// <summary>
		/// A configuration read from its JSON text: {"expiry": ISO date, "game": {...},
		/// "fatigue_groups": {"name": [limits]}, "pointcut_actions": [actions], "iap_store":
		/// {"items": [items]}, "offline_store": {"items": [items]}, "tags": [the campaigns' names]}.
		/// </summary>
		public class Data
		{
			public Data(string json)
			{
				JsonConfigStr = json;
				var config = JObject.Parse(json);
				Expiry = config.Value<DateTime?>("expiry")?.ToUniversalTime() ?? DateTime.MinValue;
				RawGameParameters = config["game"] as JObject ?? new JObject();
				FatigueGroups = (config["fatigue_groups"] as JObject ?? new JObject()).Properties()
					.ToDictionary(x => x.Name, x => (x.Value as JArray ?? new JArray()).OfType<JObject>().Select(l => new PointCutLimit(l)).ToList());
				PointCutActions = (config["pointcut_actions"] as JArray ?? new JArray()).OfType<JObject>().Select(x => new PointCutAction(x)).ToList();
				IapStore = config["iap_store"]?.ToObject<Store<IapStoreItem>>();
				OfflineStore = config["offline_store"]?.ToObject<Store<OfflineStoreItem>>();
				Tags = (config["tags"] as JArray ?? new JArray()).Select(t => t.ToString()).ToList();
			}

			public Store<IapStoreItem> IapStore { get; private set; }

			public Store<OfflineStoreItem> OfflineStore { get; private set; }

			public string JsonConfigStr { get; private set; }
			public DateTime Expiry { get; private set; }
			public JObject RawGameParameters { get; private set; }
			public Dictionary<string, List<PointCutLimit>> FatigueGroups { get; private set; }
			public List<PointCutAction> PointCutActions { get; private set; }
			public List<string> Tags { get; private set; }
		}

		public StandardCrm(JObject config)
		{
			Config = config;
		}

		public JObject Config { get; private set; }

		public Data GetReader()
		{
			return new Data(Config.ToString(Newtonsoft.Json.Formatting.None));
		}
	}
}
