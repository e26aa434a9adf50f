/*
 * Holds age-and-region legal rules from the server's CRM game parameters and says whether a player
 * of a given age and country falls under one. On a server, OnStart uses
 * CRMServerSettingsComponent's parameters at once if they are already loaded, or else subscribes
 * to its ServerConfigReceived event. OnServerConfigReceived then parses the LegalGroups array into
 * LegalGroup values, stores them in the synchronized LegalGroups list and unsubscribes.
 * IsRestricted and IsUnauthorized both check that list through IsFits.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
	[KeepInHeadlessMode(true)]
	[Component("Online Platform/Business/CRM", false)]
	public class CRMLegalDataComponent : Component
	{
		public struct LegalGroup
		{
			public string Name;
			public LegalProfile Type;
			public int Age;
			public List<string> Regions;

			/// <summary>
			/// Unknown or missing names map to None. IsFits is only reached with Restricted or
			/// Unauthorize, so None groups never match.
			/// </summary>
			private static LegalProfile TypeByName(string typeName)
			{
				switch (typeName)
				{
					case "Restricted":
						return LegalProfile.Restricted;
					case "Unauthorize":
						return LegalProfile.Unauthorize;
					default:
						return LegalProfile.None;
				}
			}

			public LegalGroup(JObject legalGroupData)
			{
				Name = legalGroupData.SafeGetString("Name", "");
			
				Age = legalGroupData.SafeGetInt("Age", 0);
			
				// A missing Regions key leaves Regions null, and such a group never matches in
				// IsFits.
				Regions = legalGroupData.SafeGetArray<string>("Regions", null)?.ToList();

				Type = TypeByName(legalGroupData.SafeGetString("Type", ""));
			}
		}

		private List<LegalGroup> legalGroups;

		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.StreamCompare)]
		public List<LegalGroup> LegalGroups
		{
			get { return legalGroups; }
			set { legalGroups = value; }
		}

		/// <summary>
		/// True once any list has been assigned, even an empty one when the config has no
		/// LegalGroups entry.
		/// </summary>
		public bool IsDataReceived => legalGroups != null;

		public override void OnStart()
		{
			base.OnStart();

			if (Enabled && World.Synchronization.IsServer)
			{
				CRMServerSettingsComponent crmServerSettings = World.Server.GetComponent<CRMServerSettingsComponent>();

				if (crmServerSettings != null)
				{
					if (crmServerSettings.GameParameters != null)
					{
						OnServerConfigReceived(null, crmServerSettings.GameParameters);
					}
					else
					{
						crmServerSettings.ServerConfigReceived += OnServerConfigReceived;
					}
				}
			}
		}

		protected void OnServerConfigReceived(object sender, JObject config)
		{
			List<LegalGroup> legalGroups = new List<LegalGroup>();
			var legalGroupsConfig = config.Properties().FirstOrDefault(x => x.Name == "LegalGroups");
			if (legalGroupsConfig != null && legalGroupsConfig.HasValues)
			{
				foreach (JObject item in (JArray)legalGroupsConfig.Value)
				{
					LegalGroup legalGroup = new LegalGroup(item);
					legalGroups.Add(legalGroup);
				}
			}
			LegalGroups = legalGroups;

			var crmServerSettings = World.Server.GetComponent<CRMServerSettingsComponent>();
			if (crmServerSettings != null)
			{
				// Removing a handler that was never added has no effect, as when OnStart called
				// this method directly.
				crmServerSettings.ServerConfigReceived -= OnServerConfigReceived;
			}
		}

		/// <summary>
		/// Example: a Restricted group with Age 18 and Regions ["DE"] matches age 16 with country
		/// "de". It does not match age 18, because the age must be strictly below the group's Age.
		/// </summary>
		private bool IsFits(int age, string country, LegalProfile legalProfile)
		{
			if (legalGroups != null)
			{
				foreach (var group in legalGroups)
				{
					if (group.Type == legalProfile &&
						age < group.Age &&
						group.Regions != null && group.Regions.Contains(country, System.StringComparer.OrdinalIgnoreCase))
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsRestricted(int age, string country)
		{
			return IsFits(age, country, LegalProfile.Restricted);
		}

		public bool IsUnauthorized(int age, string country)
		{
			return IsFits(age, country, LegalProfile.Unauthorize);
		}
	}
}
