/*
 * Formats localized strings with game-specific argument handling. On creation it builds a lookup
 * from color name to packed color value out of TextColors. The formatter offers these as global
 * named parameters. FormatString first runs FixedFormatArguments, which turns numeric arguments
 * into language-formatted strings and replaces any argument whose text is a valid LocId with its
 * own localized string, and then calls the base formatter. CheckTurkishCharacters detects letters
 * specific to Turkish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
 
namespace Game
{
    public class GameLocalizationFormatterComponent : LocalizationFormatterComponent
    {
        /// <summary>
        /// Holds dotted capital I, dotless i, S-cedilla and G-breve, in both cases where they
        /// exist.
        /// </summary>
        private static readonly HashSet<char> turkishCharacters =
            new HashSet<char> {'İ', 'ı', 'Ş', 'ş', 'Ğ', 'ğ'};
 
        private Dictionary<string, object> colorCodes;
 
        public class TextColor
        {
            public String Name { get; set; }
            public Color Color { get; set; } = Color.Black;
        }
 
        public List<TextColor> TextColors { get; set; } = new List<TextColor>();
 
        protected override void OnCreate()
        {
            base.OnCreate();
 
            // This is built once at creation, so later changes to TextColors are not seen.
            // ToDictionary requires unique, non-null names.
            this.colorCodes = TextColors.ToDictionary(x => x.Name, x => (object)x.Color.ToUint());
        }
 
        protected override bool TryGetGlobalParam(string namedParam, out object namedParamValue)
        {
            // Unknown names return false, leaving the lookup to the base formatter.
            return this.colorCodes.TryGetValue(namedParam, out namedParamValue);
        }
 
        public string FormatNumber(LanguageInfo lang, float f)
        {
            // A null language falls back to DefaultLanguage.
            lang = (lang ?? DefaultLanguage);
            return f.ToString(lang.DoubleNumberFormat);
        }
 
        protected Dictionary<string, object> FixedFormatArguments(Culture culture, LocId locId, System.Collections.Generic.Dictionary<string, object> formatParamsDictionary)
        {
            // ToList takes a snapshot, so writing values back under the same keys does not break
            // the enumeration. The caller's dictionary is changed in place.
            foreach (KeyValuePair<string, object> keyValuePair in formatParamsDictionary.ToList())
            {
                if (keyValuePair.Value is int)
                {
                    formatParamsDictionary[keyValuePair.Key] = FormatNumber(culture, (int)keyValuePair.Value);
                }
                else if (keyValuePair.Value is float)
                {
                    float floatValue = (float)keyValuePair.Value;
                    // Floats within 0.000001 of their truncated value are formatted as whole
                    // numbers. For example, 5f is formatted as 5, while 2.5f has a fraction of 0.5
                    // and goes through the float overload.
                    if (GameMath.Abs(floatValue - (int)floatValue) < 0.000001f)
                    {
                        formatParamsDictionary[keyValuePair.Key] = FormatNumber(culture, (long)floatValue);
                    }
                    else
                    {
                        formatParamsDictionary[keyValuePair.Key] = FormatNumber(culture, floatValue);
                    }
                }
            }
 
            // This second pass sees the strings produced by the first pass. Null values become "".
            // Any value whose text is a valid LocId is replaced with its translation, formatted
            // against the same dictionary.
            foreach (KeyValuePair<string, object> keyValuePair in formatParamsDictionary.ToList())
            {
                if (keyValuePair.Value == null)
                {
                    formatParamsDictionary[keyValuePair.Key] = "";
                    continue;
                }
                LocId locIdVal = keyValuePair.Value.ToString();
                if (locIdVal.Valid)
                {
                    formatParamsDictionary[keyValuePair.Key] = base.FormatString(culture, locIdVal, null, false, formatParamsDictionary);
                }
            }
 
 
            return formatParamsDictionary;
        }
 
        public string FormatString(Culture culture, LocId locId, LocParams locParams, System.Collections.Generic.Dictionary<string, object> formatParamsDictionary)
        {
            if (culture.Language == null)
            {
                // With no language, the raw LocId is returned unformatted instead of throwing.
                return locId; // We prefer invalid strings, so we don't break the app
            }
 
            FixedFormatArguments(culture, locId, formatParamsDictionary);
            return base.FormatString(culture, locId, locParams, false, formatParamsDictionary);
 
 
        }
 
 
 
 
        public static LanguageInfo CheckTurkishCharacters(string str, LanguageInfo defaultLanguage)
        {
            // This returns null for null or empty text and when no listed letter occurs. It
            // returns Turkish at the first match.
            if (string.IsNullOrEmpty(str))
                return null;
 
            for (int i = 0; i < str.Length; i++)
            {
                if (turkishCharacters.Contains(str[i]))
                    return LanguageInfo.Turkish;
            }
 
            return null;
        }
    }
}
