/*
 * Decides whether a lobby room matches one query filter, given the filter's key and a string
 * value. GetFilter maps known keys to shared, typed Filter instances. Each reads one room
 * attribute and passes it to a comparator along with the query string. Unknown keys fall back to a
 * new CustomFilter. It compares a string attribute and supports "!" negation, numeric ranges and
 * comma-separated lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.LocalAnubis
{

    public class BaseFilter
    {
        /// <summary>
        /// Comparators take the room value first and the query string second. bool.Parse and
        /// int.Parse throw FormatException on a malformed query value.
        /// </summary>
        static Func<string, string, bool> EQ_STR = delegate (string x, string y) { return x == y; };
        static Func<string, string, bool> NEQ_STR = delegate (string x, string y) { return x != y; };
        /// <summary>
        /// A missing attribute arrives as null, and a lifted comparison with null is false, so such
        /// rooms never match "full" or "available_slots".
        /// </summary>
        static Func<bool?, string, bool> EQ_BOOL = delegate (bool? x, string y) { return x == bool.Parse(y); };
        static Func<int?, string, bool> GE_INT = delegate (int? x, string y) { return x >= int.Parse(y); };
        /// <summary>
        /// True when any array item, read as a string, equals the query value. A missing array is
        /// false.
        /// </summary>
        static Func<JArray, string, bool> CONTAINS = delegate (JArray x, string y)
        {
            if (x == null) return false;
            return x.Select(item => item.ToObject<string>()).Contains(y);
        };

        /// <summary>
        /// Keys are query names and may differ from the attribute read. "exclude_id" reuses "id"
        /// with inequality, and "reservation" and "tag" read the plural arrays.
        /// </summary>
        static Dictionary<string, BaseFilter> Filters = new Dictionary<string, BaseFilter>()
        {
            { "id", new Filter<string>("id", EQ_STR) },
            { "exclude_id", new Filter<string>("id", NEQ_STR) },
            { "name", new Filter<string>("name", EQ_STR) },
            { "game", new Filter<string>("game", EQ_STR) },
            { "full", new Filter<bool?>("full", EQ_BOOL) },
            { "automatched", new Filter<bool?>("automatched", EQ_BOOL) },
            { "game_started", new Filter<bool?>("game_started", EQ_BOOL) },
            { "reservation", new Filter<JArray>("reservations", CONTAINS) },
            { "tag", new Filter<JArray>("tags", CONTAINS) },
            { "max_tags", new Filter<JArray>("tags", delegate (JArray x, string y) { return (x == null ? 0 : x.Select(item => item.ToObject<string>()).Count()) < int.Parse(y); }) },
            { "available_slots", new Filter<int?>("available_slots", GE_INT) }
        };

        /// <summary>
        /// The base filter matches nothing.
        /// </summary>
        public virtual bool Matches(Room room, string value)
        {
            return false;
        }

        /// <summary>
        /// Lookup uses the dictionary's default, case-sensitive string comparison, and an unknown
        /// key gets a fresh CustomFilter on each call.
        /// </summary>
        public static BaseFilter GetFilter(string key)
        {
            BaseFilter ret;
            if (Filters.TryGetValue(key, out ret))
            {
                return ret;
            }

            // For custom rooms attributes, we return a specialized filter
            return new CustomFilter(key);
        }
    }

    public class Filter<RoomFieldType> : BaseFilter
    {
        public string RoomFieldName;
        public Func<RoomFieldType, string, bool> Comparator;
        public Filter(string roomFieldName, Func<RoomFieldType, string, bool> comparator)
        {
            RoomFieldName = roomFieldName;
            Comparator = comparator;
        }

        RoomFieldType GetRoomValue(Room room)
        {
            // The default is null for every type used in the table, so missing attributes reach
            // the comparator as null.
            return room.GetAttributeOrDefault(RoomFieldName, default(RoomFieldType));
        }

        public override bool Matches(Room room, string value)
        {
            return Comparator(GetRoomValue(room), value);
        }
    }

    public class CustomFilter : BaseFilter
    {
        public string RoomFieldName;

        public enum OperatorEnum { Equal, NotEqual }
        public CustomFilter(string roomFieldName)
        {
            RoomFieldName = roomFieldName;
        }

        public override bool Matches(Room room, string value)
        {
            // A room without the attribute matches only a negated filter. This check happens
            // before the "!" is stripped.
            bool isNotOperation = value.StartsWith("!");
            var roomValue = room.GetAttributeOrDefault<string>(RoomFieldName);
            if (roomValue == null)
            {
                return isNotOperation;
            }
            if (isNotOperation)
            {
                value = value.Substring(1);
            }

            // Matches "min-max" of non-negative decimals, with min inclusive and max exclusive.
            // "1-5" matches "3" but not "5", and double.Parse throws if the room value is not
            // numeric.
            Regex regex = new Regex(@"^(\d+(\.\d+)?)-(\d+(\.\d+)?)$");
            Match match = regex.Match(value);
            if (match.Success)
            {
                double min = double.Parse(match.Groups[1].Value);
                double max = double.Parse(match.Groups[3].Value);
                double customValue = double.Parse(roomValue);
                return (min <= customValue && max > customValue) != isNotOperation;
            }

            if (value.Contains(","))
            {
                // Items are compared exactly, without trimming. "red,blue" matches "red", and
                // "!red,blue" matches any other present value.
                return value.Split(',').Contains(roomValue) != isNotOperation;
            }
             
            // Plain string equality; a negated value flips the result.
            return (roomValue == value) != isNotOperation;
        }
    }
}
