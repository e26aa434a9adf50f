/*
 * Extension helpers that return the first element or null for a sequence of reference types, and
 * render a dictionary on one line.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public static class IEnumerableExt
    {
        public static T FirstOrNull<T>(this IEnumerable<T> values) where T : class
        {
            return values.DefaultIfEmpty(null).FirstOrDefault();
        }

        public static string ToDebugString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
        {
            // For example, a dictionary with a=1 and b=2 gives "{a=1,b=2}", and an empty one gives
            // "{}".
            return "{" + string.Join(",", dictionary.Select(kv => kv.Key + "=" + kv.Value).ToArray()) + "}";
        }
    }
}
