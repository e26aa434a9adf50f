/*
 * Static helpers for four jobs: finding components in a world, parsing enum names with lenient
 * formatting and fallbacks, folding a range of an array indexed by enum values, and reading
 * command-line flags. TryParseEnum builds on ParseEnum. The two flag readers share the same "-"
 * prefix rule and the same argument list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game {

    public static class Helpers {

        /// <summary>
        /// Searches the scene and level component holders, skipping whichever is null. It yields
        /// every component assignable to ComponentType, subclasses included.
        /// </summary>
        public static IEnumerable<ComponentType> GetGlobalComponents<ComponentType>(this World world) 
            where ComponentType : Component {
            return 
                (new GameObject[] { world.SceneComponents, world.LevelComponents }).Where(g => g != null).SelectMany(g => g.AllComponents)
                .Where(x => 
                    typeof(ComponentType).IsInstanceOfType(x)
                    ).
                Select(c => (ComponentType)c);
        }

        public static EnumType ParseEnum<EnumType>(string value, EnumType defaultValue)
            where EnumType : struct, IConvertible {
            if(value == null)
                return defaultValue;
            // Spaces are removed, slashes become underscores, and matching ignores case, so "Low
            // Quality" parses as LowQuality.
            value = value?.Replace(" ", "").Replace('/', '_');

            EnumType parsingResult;
            if (!Enum.TryParse(value, true, out parsingResult))
                return defaultValue;
            return parsingResult;
        }

        /// <summary>
        /// Folds from index begin to end inclusive, or to end exclusive when strict, starting from
        /// default(T); both indices are clamped to the array. With five items, begin 1 and end 3
        /// fold items 1, 2 and 3. If begin is past end, only values[end] is folded, and only when
        /// not strict. An empty array makes the final read of index 0 throw unless strict is set.
        /// </summary>
        public static T Consolidate<EnumType, T> (this T[] values, EnumType begin, EnumType end, Func<T, T, T> folder, bool strict = false)
            where EnumType : struct, IConvertible {
            T ContainerResult = default(T);
            if (!typeof(EnumType).IsEnum)
                return ContainerResult;

            int i = Math.Max(0, Math.Min(values.Length - 1, Convert.ToInt32(begin)));
            int j = Math.Max(0, Math.Min(values.Length - 1, Convert.ToInt32(end)));

            for (; i < j; ++i) {
                ContainerResult = folder(ContainerResult, values[i]);
            }
            if (!strict) {
                ContainerResult = folder(ContainerResult, values[j]);
            }

            return ContainerResult;
        }

        internal static EnumType TryParseEnum<EnumType>(string value, EnumType defaultValue, IEnumerable<Func<string, string>> alternatives)
            where EnumType : struct, IConvertible {

            // A result is accepted only when the string is exactly the enum's name. Lenient
            // matches from ParseEnum therefore still go on to try the alternatives.
            Func<EnumType, string, bool> validator = (a, b) => b == a.ToString();

            EnumType parsingResult = Helpers.ParseEnum(value, defaultValue);
            // this is the id we are actually intrested in
            if (validator(parsingResult, value)) {
                return parsingResult;
            }

            var enumerator = alternatives != null ? alternatives.GetEnumerator() : null;
            string str = value;
            EnumType result = defaultValue;
            // Each alternative transforms the original value, not the previous attempt. The loop
            // stops at the first exact name match; otherwise it returns the last attempt's result.
            while (!validator(result, str) && enumerator != null && enumerator.MoveNext()) {
                str = enumerator.Current(value);
                result = Helpers.ParseEnum(str, defaultValue);
            }

            return result;
        }

        internal static bool HasArgumentFlag(string flag) {
            if (!flag.StartsWith("-")) {
                flag = "-" + flag;
            }
            // A match at index 0 is not counted, so the flag must appear after the first argument.
            return GameApplication.Instance.Args.Args.IndexOf(flag) > 0;
        }

        internal static string GetArgumentsForFlag(string flag) {
            string arg = null;
            if (!flag.StartsWith("-")) {
                flag = "-" + flag;
            }
            int index = GameApplication.Instance.Args.Args.IndexOf(flag);
            if (index > 0 && GameApplication.Instance.Args.Args.Length > index + 1) {
                index += 1;
                // The next argument counts as the flag's value only when it is not itself a flag;
                // otherwise the method returns null.
                if (!GameApplication.Instance.Args.Args[index].StartsWith("-")) {
                    arg = GameApplication.Instance.Args.Args[index];
                }
            }
            return arg;
        }
    }
}
