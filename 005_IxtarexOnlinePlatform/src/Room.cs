/*
 * Models used by lobby clients. RoomFilter holds a filter condition as a string: an optional
 * leading "!" for negation, then one value, a comma list or a "min-max" range. Parse reads that
 * string form and ToString writes it back. RoomUser wraps one mutable JObject, and each typed
 * property reads or writes a fixed JSON key in it. RoomUserComparer treats two users as the same
 * when their fed ids match, and RoomInfo and BrowsableKeyValuePair are plain holders with
 * browsable properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Logs;
using System.ComponentModel;

using ConstructorArgs = System.Collections.Generic.Dictionary<string, object>;

namespace Ixtarex.OnlinePlatform
{
    public class RoomFilter
    {
        public enum OperatorEnum
        {
            /// Value = Filter OR Range
            Equal = 0,
            /// Value != Filter AND NOT in Range
            NotEqual = 1
        }

        /// <summary>
        /// Single is one value, Or a comma-separated list, Range a "min-max" pair; the type is set
        /// together with Value by the setters below.
        /// </summary>
        public enum FilterTypeEnum
        {
            Single,
            Or,
            Range
        }

        /// <summary>
        /// Leaves Value null and FilterType at Single until a setter runs, so CreateInstance fills
        /// it right after.
        /// </summary>
        RoomFilter(OperatorEnum op = OperatorEnum.Equal)
        {
            this.Operator = op;
        }

        public RoomFilter(string value, OperatorEnum op = OperatorEnum.Equal)
        {
            SetValue(value);
            this.Operator = op;
        }

        public RoomFilter(int value, OperatorEnum op = OperatorEnum.Equal)
        {
            SetValue(value);
            this.Operator = op;
        }

        public RoomFilter(int min, int max, OperatorEnum op = OperatorEnum.Equal)
        {
            SetRange(min, max);
            this.Operator = op;
        }

        public RoomFilter(bool value, OperatorEnum op = OperatorEnum.Equal)
        {
            SetValue(value);
            this.Operator = op;
        }

        /// <summary>
        /// The values are joined with commas, e.g. a list of 1, 2, 3 with NotEqual prints as
        /// "!1,2,3"; an empty list gives an empty Value still typed Or.
        /// </summary>
        public static RoomFilter CreateInstance<T>(List<T> values, OperatorEnum op = OperatorEnum.Equal)
        {
            var ret = new RoomFilter(op);
            ret.SetValues(values);
            return ret;
        }

        /// <summary>
        /// The operator is read from a leading "!", which is removed from Value. The type is Or if
        /// any comma is present, else Range if any dash is present, for example "3-7", and
        /// otherwise Single. A negative single number such as "-5" is therefore typed as Range.
        /// </summary>
        public static RoomFilter Parse(string value)
        {
            try
            {
                // A null value throws here and comes out wrapped in the ArgumentException below.
                OperatorEnum operator_ = value.StartsWith("!") ? OperatorEnum.NotEqual : OperatorEnum.Equal;
                var ret = new RoomFilter(operator_ == OperatorEnum.NotEqual ? value.Substring(1) : value, operator_);

                // The type is decided from the raw text, so "!1,2" yields NotEqual, Value "1,2"
                // and type Or; the parts themselves are not checked.
                if(value.Contains(","))
                {
                    ret.FilterType = FilterTypeEnum.Or;
                }
                else if(value.Contains("-"))
                {
                    ret.FilterType = FilterTypeEnum.Range;
                }

                return ret;
            }
            catch (Exception e)
            {
                throw new ArgumentException("Cannot parse filter", value, e);
            }
        }

        [Browsable(true)]
        public OperatorEnum Operator { get; private set; }

        [Browsable(true)]
        public FilterTypeEnum FilterType { get; private set; }

        [Browsable(true)]
        public string Value { get; private set; }

        public void SetValue<T>(T value)
        {
            // Uses ToString, so true is stored as "True"; a null value throws.
            Value = value.ToString();
            FilterType = FilterTypeEnum.Single;
        }

        public void SetValues<T>(IList<T> values)
        {
            Value = string.Join(",", values);
            FilterType = FilterTypeEnum.Or;
        }

        public void SetRange(int min, int max)
        {
            // Order is not checked: SetRange(3, 7) stores "3-7" and a negative minimum gives text
            // such as "-2-5".
            Value = string.Format("{0}-{1}", min, max);
            FilterType = FilterTypeEnum.Range;
        }

        public override string ToString()
        {
            // Writes the same form Parse reads, so Parse(filter.ToString()) gives back the
            // operator and Value.
            return Operator == OperatorEnum.Equal ? Value : string.Format("!{0}", Value);
        }
    }

    /// <summary>
    /// Mutable struct, so assignment copies it and setting Key or Value on a copy leaves the
    /// original unchanged.
    /// </summary>
    public struct BrowsableKeyValuePair<TKey, TValue>
    {
        public BrowsableKeyValuePair(TKey key, TValue value)
        {
            Key = key;
            Value = value;
        }

        [Browsable(true)]
        public TKey Key { get; set; }

        [Browsable(true)]
        public TValue Value { get; set; }
    }

    public class RoomUser
    {
        /// <summary>
        /// Backing store for every property; FedId and Account both use the "fed_id" key.
        /// </summary>
        private JObject json;

        public RoomUser()
        {
            this.json = new JObject();
        }

        public RoomUser(Credential credential = default(Credential), Credential fedId = default(Credential), string name = null, string clientId = null, ConstructorArgs customArgs = null)
        {
            this.json = new JObject();

            Credential = credential;
            FedId = fedId;
            this.ClientId = clientId;
            this.Name = name;

            if(customArgs != null)
            {
                this.Update(customArgs);
            }
        }

        /// <summary>
        /// Keeps the caller's JObject itself (see Set), so later changes through either side are
        /// shared; any other token gives an empty user.
        /// </summary>
        public RoomUser(JToken userObj)
        {
            this.Set(userObj);
        }

        public RoomUser(Session session)
        {
            this.json = new JObject();

            Credential = session.Credential;
            FedId = session.FedId;
            ClientId = session.ClientId;
        }

        /// <summary>
        /// Expects "credential", "account" and "client_id" keys; a missing key makes the ToObject
        /// call throw.
        /// </summary>
        public static RoomUser FromAccountInfo(JObject accountInfo)
        {
            return new RoomUser(
                credential: new Credential(accountInfo["credential"].ToObject<string>()),
                fedId: new Credential(CredentialType.fed_id, accountInfo["account"].ToObject<string>()),
                clientId: accountInfo["client_id"].ToObject<string>());
        }

        /// <summary>
        /// The getter throws when the key is absent; use GetAttributeOrDefault for optional keys.
        /// </summary>
        public object this[string key]
        {
            get
            {
                return GetAttribute<object>(key);
            }
            set
            {
                SetAttribute(key, value);
            }
        }

        [Browsable(true)]
        public Credential Credential
        {
            get
            {
                return (Credential) json["credential"]?.ToObject<string>();
            }
            set
            {
                json["credential"] = value.ToString();
            }
        }

        [Browsable(true)]
        public Credential FedId
        {
            get
            {
                // Only the username is stored, so the credential is always rebuilt with type
                // fed_id; a missing key gives the default Credential.
                return json["fed_id"] == null ?
                    default(Credential) :
                    new Credential(CredentialType.fed_id, json["fed_id"].ToObject<string>());
            }
            set
            {
                // Any credential type set here is lost and comes back as fed_id.
                json["fed_id"] = value.Username;
            }
        }

        [Browsable(true)]
        public string Account
        {
            get
            {
                return json["fed_id"]?.ToObject<string>();
            }
            set
            {
                // Writes the same key as FedId; assigning null throws because of ToString.
                json["fed_id"] = value.ToString();
            }
        }

        [Browsable(true)]
        public string Name
        {
            get
            {
                return json["name"]?.ToObject<string>();
            }
            set
            {
                json["name"] = value;
            }
        }

        [Browsable(false)]
        public string ClientId
        {
            get
            {
                return json["client_id"]?.ToObject<string>();
            }
            set
            {
                json["client_id"] = value;
            }
        }

        public int MatchmakingScore
        {
            get
            {
                // Reads as 0 when the key is missing.
                return json["matchmaking_score"]?.ToObject<int>() ?? 0;
            }
            protected set
            {
                json["matchmaking_score"] = value;
            }
        }

        [Browsable(false)]
        public bool IsValid { get { return this.Credential.IsValid && this.FedId.IsValid; } }

        public DateTime? ControllerConnectTimeout
        {
            get
            {
                string date = json["controller_connect_timeout"]?.ToObject<string>();
                // A missing or empty string reads as null; otherwise the text is parsed as ISO
                // 8601.
                return string.IsNullOrEmpty(date) ? null : DateTimeUtil.FromISO8601(date);
            }
            set
            {
                json["controller_connect_timeout"] = value.HasValue ? value.Value.ToISO8601() : null;
            }
        }

        public void Update(ConstructorArgs roomUser)
        {
            // Each value goes through SetAttribute, so a value that cannot be converted is logged
            // and skipped while the others are still applied.
            foreach (var pair in roomUser)
            {
                SetAttribute(pair.Key, pair.Value);
            }
        }

        public void Update(JObject roomUser)
        {
            // Null input does nothing; matching keys are overwritten and other keys are kept.
            if(roomUser != null)
            {
                foreach (var pair in roomUser)
                {
                    this.json[pair.Key] = pair.Value;
                }
            }
        }

        public void Set(JToken userObj)
        {
            // Stored by reference rather than copied; a non-object or null token is replaced by an
            // empty object.
            this.json = userObj as JObject;

            if(this.json == null)
                this.json = new JObject();
        }

        public void SetAttribute(string key, object value)
        {
            try
            {
                // Null is stored as an explicit JSON null, so the key stays present.
                if (value != null)
                {
                    this.json[key] = JToken.FromObject(value);
                }
                else
                {
                    this.json[key] = JValue.CreateNull();
                }
            }
            catch (Exception e)
            {
                // Conversion failures are logged, not thrown, and the existing field is left
                // unchanged.
                Log.Error(String.Format("Cannot parse field {0} with value {1}", key, value), Exception: e);
            }
        }

        public bool HasAttribute(string key)
        {
            // An explicit JSON null counts as present, so a key set to null still returns true.
            return json[key] != null;
        }

        public T GetAttribute<T>(string key)
        {
            return json[key].ToObject<T>();
        }

        public T GetAttributeOrDefault<T>(string key, T defaultValue = default(T))
        {
            JToken value;
            if (this.json.TryGetValue(key, out value))
            {
                return value.ToObject<T>();
            }

            return defaultValue;
        }

        public JObject ToJObject()
        {
            // A deep copy, so callers cannot change this user's state through the result.
            return (JObject)json.DeepClone();
        }

        public override string ToString()
        {
            return Json.ToCompactString(json);
        }
    }

    public class RoomUserComparer : System.Collections.Generic.IEqualityComparer<RoomUser>
    {
        public bool Equals(RoomUser x, RoomUser y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            // Users match when their fed ids compare equal as strings, whatever their other
            // fields, so sets and Distinct collapse entries with the same fed id.
            return ((string)x.FedId) == ((string)y.FedId);
        }

        public int GetHashCode(RoomUser roomUser)
        {
            if (roomUser == null)
            {
                // Null hashes to 0, in line with Equals treating two nulls as equal.
                return 0;
            }

            return roomUser.FedId.GetHashCode();
        }

    }

    /// <summary>
    /// Identifies a room by id together with the lobby host and port that serve it.
    /// </summary>
    public struct RoomInfo
    {
        public RoomInfo(string id, string lobbyHost, int lobbyPort)
        {
            Id = id;
            LobbyHost = lobbyHost;
            LobbyPort = lobbyPort;
        }

        [Browsable(true)]
        public string Id { get; set; }

        [Browsable(true)]
        public string LobbyHost { get; set; }

        [Browsable(true)]
        public int LobbyPort { get; set; }
    }
}
