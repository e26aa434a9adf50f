/*
 * Exposes the standard player profile as typed properties over the JSON object JsonProfile
 * inherited from ProfileSection. Each getter reads one key through the SafeGet helpers or a direct
 * token lookup, and each setter writes that key back, so values live only in the JSON. Save always
 * requests a merge operation. The constructor starts from an empty object and declares the handled
 * keys in includeFields, while the nested types give the shapes of device, pending clan request
 * and location entries.
 */
#region

using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace Ixtarex.OnlinePlatform
{
	public class StandardProfile : ProfileSection
	{
		/// <summary>
		/// Read-only snapshot of one device token; a null token gives empty strings for every
		/// field.
		/// </summary>
		public struct Device
		{
			internal Device(JToken token)
			{
				if (token != null)
				{
					Carrier = token.SafeGetString("carrier");
					DownloadCode = token.SafeGetString("download_code");
					Firmware = token.SafeGetString("firmware");
					Id = token.SafeGetString("id");
					Model = token.SafeGetString("model");
				}
				else
				{
					Carrier = "";
					DownloadCode = "";
					Firmware = "";
					Id = "";
					Model = "";
				}
			}

			public string Carrier
			{
				get;
			}

			public string DownloadCode
			{
				get;
			}

			public string Firmware
			{
				get;
			}

			public string Id
			{
				get;
			}

			public string Model
			{
				get;
			}
		}

		public class RequestedClan
		{
			public RequestedClan()
			{

			}

			/// <summary>
			/// Stamps Created with the current UTC time; the parameterless constructor leaves all
			/// three properties at their defaults.
			/// </summary>
			public RequestedClan(string id, string requestId)
			{
				Id = id;
				RequestId = requestId;
				Created = DateTime.UtcNow;
			}

			[Newtonsoft.Json.JsonProperty(PropertyName = "id")]
			public string Id
			{
				get;
				internal set;
			}

			[Newtonsoft.Json.JsonProperty(PropertyName = "request_id")]
			public string RequestId
			{
				get;
				internal set;
			}

			[Newtonsoft.Json.JsonProperty(PropertyName = "created")]
			public DateTime Created
			{
				get;
				internal set;
			}
		}

		public class Geolocation
		{
			/// <summary>
			/// The parameter names match the lat and lon keys, which lets ToObject build an
			/// instance through this constructor when reading the location key.
			/// </summary>
			public Geolocation(double lat, double lon)
			{
				Lat = lat;
				Lon = lon;
			}
			
			[Newtonsoft.Json.JsonProperty(PropertyName = "lat")]
			public double Lat
			{
				get;
				internal set;
			}
			
			[Newtonsoft.Json.JsonProperty(PropertyName = "lon")]
			public double Lon
			{
				get;
				internal set;
			}

			public JObject ToJson()
			{
				return new JObject {
					{"lat",Lat },
					{"lon",Lon }
				};
			}
		}

		protected override EntityTagHeaderValue Etag => null;

		public StandardProfile(Profile profile) : base(profile, string.Empty)
		{
			ProfileString = "{}";

			// Each entry pairs a profile key with a flag passed to Field; the list names every key
			// that the properties below read or write.
			includeFields = new List<Field>
				{
					new Field("credential", true),
					new Field("created", true),
					new Field("modified", true),
					new Field("datacenter", true),
					new Field("last_session", true),
					new Field("total_spent", true),
					new Field("total_transactions", true),
					new Field("last_purchase", true),
					new Field("devices", false),
					new Field("level", false),
					new Field("xp", false),
					new Field("total_playtime", false),
					new Field("country", false),
					new Field("language", false),
					new Field("birthdate", false),
					new Field("gender", false),
					new Field("location", false),
					new Field("clan", false),
					new Field("pending_clan", false),
					new Field("carrier", false),
					new Field("available_transports", false),
					new Field("current_client_id", false),
					new Field("current_device", false),
					new Field("current_device_id", false),
					new Field("banned_from", true)
				};
		}

		/// <summary>
		/// The caller-info attributes fill file, member and line from the call site, and they are
		/// forwarded unchanged with the merge operation.
		/// </summary>
		public override Task Save(CancellationToken ct, [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
		{
			return Save(StorageApi.Operation.Merge, ct, file, member, line);
		}

		#region GAME VARIABLES

		public DateTime Created
		{
			get { return JsonProfile.SafeGetDateTime("created"); }
			// Dates are stored as ISO 8601 text rather than as JSON date tokens.
			set { JsonProfile["created"] = value.ToISO8601(); }
		}

		public DateTime Modified
		{
			get { return JsonProfile.SafeGetDateTime("modified"); }
			set { JsonProfile["modified"] = value.ToISO8601(); }
		}

		public DateTime LastSession
		{
			get { return JsonProfile.SafeGetDateTime("last_session"); }
		}

		public DateTime LastPurchase
		{
			get { return JsonProfile.SafeGetDateTime("last_purchase"); }
		}

		public TimeSpan TotalPlaytime
		{
			get { return TimeSpan.FromSeconds(JsonProfile.SafeGetInt("total_playtime")); }
			// Stored as a count of seconds: two minutes is written as 120 and read back through
			// SafeGetInt as 120 seconds.
			set { JsonProfile["total_playtime"] = value.TotalSeconds; }
		}

		public DateTime? Birthdate
		{
			get
			{
				// An absent or empty birthdate reads as null. Setting null writes a JSON null, and
				// the cast gives both branches the type JToken.
				if (!JsonProfile.GetValue("birthdate").IsNullOrEmpty())
				{
					return JsonProfile.SafeGetDateTime("birthdate");
				}

				return null;
			}
			set
			{
				JsonProfile["birthdate"] = value != null ? value.Value.ToISO8601() : null as JToken;
			}
		}
        public String Datacenter
        {
            get { return JsonProfile.SafeGetString("datacenter"); }
			set { JsonProfile["datacenter"] = value; }
        }


        public Credential ProfileCredential
        {
            // Each read builds a new Credential from the stored text, so changes to the returned
            // object are not written back; assign the property to store one.
            get { return new Credential(JsonProfile.SafeGetString("credential")); }
            set { JsonProfile["credential"] = value.ToString(); }
        }

        public Geolocation Location
		{
			get
			{
				// Reads through ToObject and writes through JToken.FromObject, both using the
				// lat/lon names; setting null stores a JSON null.
				return JsonProfile["location"]?.ToObject<Geolocation>();
			}
			set
			{
				JsonProfile["location"] = value != null ? JToken.FromObject(value) : null;
			}
		}

		public int TotalSpent
		{
			get { return JsonProfile.SafeGetInt("total_spent"); }
			set { JsonProfile["total_spent"] = value; }
		}

		public int TotalTransactions
		{
			get { return JsonProfile.SafeGetInt("total_transactions"); }
			set { JsonProfile["total_transactions"] = value; }
		}

		public int Level
		{
			get { return JsonProfile.SafeGetInt("level"); }
			set { JsonProfile["level"] = value; }
		}

		public int Xp
		{
			get { return JsonProfile.SafeGetInt("xp"); }
			set { JsonProfile["xp"] = value; }
		}

		public string Language
		{
			get { return JsonProfile.SafeGetString("language"); }
			set { JsonProfile["language"] = value; }
		}

		public string Country
		{
			get { return JsonProfile.SafeGetString("country"); }
			set { JsonProfile["country"] = value; }
		}

		public string Gender
		{
			get
			{
				var gender = JsonProfile.SafeGetString("gender");

				// Only "male" and "female" survive. The setter writes "declined" for any other
				// value, null included, and the getter reports anything else as null, so setting
				// "other" reads back null.
				if (gender == "male" || gender == "female")
					return gender;
				else
					return null;
			}
			set
			{
				if (value == "male" || value == "female")
					JsonProfile["gender"] = value;
				else
					JsonProfile["gender"] = "declined";
			}
		}

		public string Clan
		{
			get { return JsonProfile.SafeGetString("clan"); }
			set { JsonProfile["clan"] = value; }
		}

		public RequestedClan PendingClan
		{
			get
			{
				// Same pattern as Location; RequestedClan's internal setters are filled from the
				// id, request_id and created keys.
				return JsonProfile["pending_clan"]?.ToObject<RequestedClan>();
			}
			set
			{
				JsonProfile["pending_clan"] = value != null ? JToken.FromObject(value) : null;
			}
		}

		public string Carrier
		{
			get { return JsonProfile.SafeGetString("carrier"); }
			set { JsonProfile["carrier"] = value; }
		}

		public string[] AvailableTransports
		{
			get
			{
				return JsonProfile.SafeGetArray<string>("available_transports");
			}
		}

		public void AddTransport(string transport)
		{
			// A missing or non-array value is replaced by a new empty array before adding.
			JArray transportArray = JsonProfile["available_transports"] as JArray;
			if (transportArray == null)
			{
				transportArray = new JArray();
				JsonProfile["available_transports"] = transportArray;
			}

			// Duplicates are skipped by string comparison: with ["wifi"], adding "wifi" leaves it
			// unchanged and adding "lte" gives ["wifi","lte"].
			if (!transportArray.Any((x) => x.ToString() == transport))
			{
				transportArray.Add(transport);
			}
		}

		public string CurrentClientId
		{
			get { return JsonProfile.SafeGetString("current_client_id"); }
		}

		public string CurrentDeviceId
		{
			get { return JsonProfile.SafeGetString("current_device_id"); }
		}

		public JObject BannedFrom
		{
			// Null when the key is absent or holds anything other than an object.
			get { return JsonProfile["banned_from"] as JObject; }
		}

		public Device CurrentDevice
		{
			get
			{
				// Always returns a Device; a missing current_device gives one with empty strings.
				return new Device(JsonProfile["current_device"]);
			}
		}

		public IEnumerable<Device> Devices
		{
			get
			{
				// Iterates the raw "devices" token; an absent key yields no devices.
				foreach (var c in (JsonProfile["devices"] ?? new JArray()))
				{
					// Deferred: the devices key is looked up when enumeration starts, so each
					// enumeration sees the JSON as it is at that time.
					yield return new Device(c);
				}
			}
		}
		#endregion
	}
}
