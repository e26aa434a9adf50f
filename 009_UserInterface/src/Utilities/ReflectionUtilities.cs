/*
 * Holds two sets of helpers: list extensions that take items from either end or from any index,
 * shuffle a list and compare lists, and reflection helpers. The reflection helpers look up and
 * invoke a method from string arguments, or collect the values of a type's constants and
 * properties. InvokeMethod converts each string argument to its parameter's type through
 * Database.TryConvert before calling, so a method can be driven by text commands. The collectors
 * match the requested type exactly, so fields and properties of derived or merely convertible
 * types are skipped.
 */
using System;
using System.Reflection;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;

namespace UserInterface.Utilities
{
    public static class ListUtilities
    {
        public static T Shift<T>(this List<T> list)
        {
            // An empty list returns default(T), which for value types can't be told apart from a
            // stored default; removing index 0 moves every other item down one place.
            if (list.Count == 0) return default(T);

            T ret = list[0];
            list.RemoveAt(0);

            return ret;
        }

        public static T Pop<T>(this List<T> list)
        {
            if (list.Count == 0) return default(T);

            T ret = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);

            return ret;
        }

        public static void UnShift<T>(List<T> list, T item)
        {
            list.Insert(0, item);
        }

        /// <summary>
        /// An index outside 0 to Count - 1 makes the indexer throw before anything is removed.
        /// </summary>
        public static T ExtractAt<T>(List<T> list, int index)
        {
            T ret = list[index];
            list.RemoveAt(index);

            return ret;
        }

        public static void Shuffle<T>(IList<T> list, Random rng = null)
        {
            if (rng == null) rng = new Random();

            int n = list.Count;
            // Fisher-Yates shuffle: each pass swaps the last unshuffled slot n with a random slot
            // k in 0..n, so with a uniform generator every ordering is equally likely; lists of 0
            // or 1 items are left as they are.
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// True when both lists hold the same values in the same order; two null lists are equal,
        /// a null list and a list are not.
        /// </summary>
        public static bool ValuesAreEqual<T>(this List<T> list, List<T> other)
        {
            if (list == null || other == null) return list == other;

            // Comparing counts first skips the element walk for lists of different length;
            // SequenceEqual compares with the default equality comparer.
            return list.Count == other.Count && list.SequenceEqual(other);
        }
    }

    public class ReflectionUtilities
    {

        public static MethodInfo GetMethodInfo(string nameSpace, string method)
        {
            // GetMethod finds a public method by name and throws AmbiguousMatchException when that
            // name is overloaded.
            return Type.GetType(nameSpace).GetMethod(method);
        }

        public static object InvokeMethod(object obj, string nameSpace, string method, string[] commandArgs)
        {
            return InvokeMethod(obj, GetMethodInfo(nameSpace, method), commandArgs);
        }

        public static object InvokeMethod(object obj, MethodInfo methodInfo, string[] arguments)
        {
            object ret = null;

            // A null method returns null without invoking anything.
            if (methodInfo == null) return ret;

            ParameterInfo[] parameters = methodInfo.GetParameters();

            if (parameters.Length == 0)
            {
                // Parameterless methods are invoked and any passed arguments are ignored.
                ret = methodInfo.Invoke(obj, null);
            }
            else
            {
                // When the argument count differs from the parameter count, the method is not
                // called and null is returned.
                if (parameters.Length == arguments.Length)
                {
                    object[] funcArgs = new object[parameters.Length];
                    var index = 0;
                    foreach (var parameter in parameters)
                    {
                        object convParameter = null;
                        // convParameter starts as null and keeps whatever TryConvert writes into
                        // it; that value is passed in this parameter's position.
                        Database.TryConvert(parameter.ParameterType, arguments[index], ref convParameter);
                        funcArgs[index] = convParameter;
                        index++;
                    }
                    ret = methodInfo.Invoke(obj, funcArgs);
                }
            }

            return ret;
        }

        public static List<T> GetConstantsValues<T>(Type type, object instance = null)
        {
            List<T> constantsList = new List<T>();

            // IsLiteral with !IsInitOnly keeps const fields and leaves out static readonly ones,
            // and FlattenHierarchy adds public constants declared on base classes.
            var fieldInfos = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy)
                                 .Where(fi => fi.FieldType == typeof(T) && fi.IsLiteral && !fi.IsInitOnly);

            foreach (var fi in fieldInfos)
            {
                // Constants are static, so GetValue does not use the instance passed to it.
                constantsList.Add((T)fi.GetValue(instance));
            }

            return constantsList;
        }

        public static List<T> GetConstantsValues<T>(object instance)
        {
            return GetConstantsValues<T>(instance.GetType(), instance);
        }

        public static List<T> GetPropertiesValues<T>(Type type, object instance = null)
        {
            List<T> propertiesList = new List<T>();

            // GetProperties with no flags returns public instance and static properties; with a
            // null instance, reading an instance property throws TargetException.
            var propertiesInfos = type.GetProperties()
                .Where(pi => pi.PropertyType == typeof(T));

            foreach (var pi in propertiesInfos)
            {
                propertiesList.Add((T)pi.GetValue(instance));
            }
            return propertiesList;
        }

        public static List<T> GetPropertiesValues<T>(object instance)
        {
            // instance must not be null, since its runtime type decides which properties are read.
            return GetPropertiesValues<T>(instance.GetType(), instance);
        }
    }
}
