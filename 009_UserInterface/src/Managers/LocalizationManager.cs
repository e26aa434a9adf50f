/*
 * Gives UI code static access to a localization component and formatter and falls back to the raw
 * ID or input name when they are unset. The dictionary form of ParseStringID formats through the
 * component, then rescans the result for brace tokens that are still present. When the letters in
 * such a token name a supplied value, the whole token is swapped for that value, formatted
 * according to the flag characters in front of its name. The other helpers forward arguments,
 * build numbered ID lists, fetch hint data from the game database, apply fonts, format percentages
 * and map language codes.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace UserInterface.Managers
{
    /// <summary>
    /// Key and value pair for the ParseValue overload; repeating a key in one call makes
    /// ToDictionary throw.
    /// </summary>
    public class ParseValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public ParseValue(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }

    public class LocalizationManager
    {
        /// <summary>
        /// Both components are set from outside, and CurrentLanguage and the list and hint helpers
        /// use LocalizationComponent without a null check.
        /// </summary>
        public static GameLocalizationComponent LocalizationComponent { get; set; }
        public static LocalizationFormatterComponent LocalizationFormatter { get; set; }

        public static LanguageInfo CurrentLanguage => LocalizationComponent.Language;

        public static bool IsChangingLanguage { get; set; }

        public static string FromStringID(string stringID)
        {
            // Returning the ID unchanged when no component is set is what IsStringValid relies on.
            if (LocalizationComponent == null)
                return stringID;

            return LocalizationComponent.FormatString((LocId)stringID);
        }

        /// <summary>
        /// Bit flags combined from the prefix characters of a token.
        /// </summary>
        [Flags]
        private enum NumberOperations
        {
            None                = 0,
            Abs                 = 1 << 0,
            Percent             = 1 << 1,
            PercentageRemainder = 1 << 2
        }
        /// <summary>
        /// Tokens look like "{+%hp}": the flag characters come first and the name starts at the
        /// first letter. With hp = -25 (int), Abs and Percent are set, the value becomes 25, and
        /// the token is replaced by FormatPercentage(25).
        /// </summary>
        public static string ParseStringID(string stringID, Dictionary<string, object> values)
        {
            if (LocalizationComponent == null)
                return stringID;

            // ToDictionary hands the component a copy, so the lookups below still read the
            // caller's dictionary.
            string formatted = LocalizationComponent.FormatString((LocId)stringID, values.ToDictionary(x => x.Key, x => x.Value));

            int braceIndex = formatted.IndexOf("{");
            while(braceIndex >= 0)
            {
                // At least two characters must follow the brace, which the shortest token "{a}"
                // needs.
                if (braceIndex < formatted.Length - 2)
                {
                    int endIndex = formatted.IndexOf('}', braceIndex);
                    if (endIndex >= 0)
                    {
                        string id = formatted.Substring(braceIndex, endIndex - braceIndex + 1);

                        // For "{+%hp}" the first letter is at index 3, so the name runs to the
                        // character before "}" and is "hp".
                        int numberIndex = id.FindIndex(x => char.IsLetter(x));
                        string channel = numberIndex >= 0 ? id.Substring(numberIndex, id.Length - numberIndex - 1) : null;

                        // Tokens without a letter, or whose name is not a key, stay in the text
                        // unchanged.
                        if (numberIndex >= 0 && values.ContainsKey(channel))
                        {
                            NumberOperations numberOperation = NumberOperations.None;

                            // Characters other than %, + and ~ between the brace and the name are
                            // ignored.
                            for(int i = 1; i < numberIndex; ++i)
                            {
                                switch (id[i])
                                {
                                    case '%':
                                        numberOperation |= NumberOperations.Percent; break;
                                    case '+':
                                        numberOperation |= NumberOperations.Abs; break;
                                    case '~':
                                        numberOperation |= NumberOperations.PercentageRemainder; break;
                                }
                            }

                            // Absolute value is applied first, then the remainder, then the
                            // percent format. A long goes through Convert.ToInt32, which throws
                            // when the value is outside the int range.
                            object value = values[channel];
                            if (numberOperation.HasFlag(NumberOperations.Abs))
                            {
                                if (value is int || value is long)
                                    value = GameMath.Abs(Convert.ToInt32(value));
                                else if (value is float || value is double)
                                    value = GameMath.Abs(Convert.ToSingle(value));
                            }

                            if (numberOperation.HasFlag(NumberOperations.PercentageRemainder))
                            {
                                // Ints count from 100 and floats from 1: "~" turns 30 into 70 and
                                // 0.3f into 0.7.
                                if (value is int || value is long)
                                    value = 100 - Convert.ToInt32(value);
                                else if (value is float || value is double)
                                    value = 1.0f - Convert.ToSingle(value);
                            }

                            string result;
                            if (numberOperation.HasFlag(NumberOperations.Percent))
                            {
                                // The sign is written by hand and only the magnitude is formatted:
                                // -12 gives "-" followed by FormatPercentage(12).
                                if(value is int || value is long)
                                    result = ((Convert.ToInt32(value) < 0) ? "-" : "") + LocalizationComponent.FormatPercentage(Math.Abs(Convert.ToInt32(value)));
                                else if (value is float || value is double)
                                    result = ((Convert.ToSingle(value) < 0.0f) ? "-" : "") + LocalizationComponent.FormatPercentage(Math.Abs(Convert.ToSingle(value)));
                                else
                                    result = LocalizationComponent.FormatPercentage(value);
                            }
                            else if (value is float || value is double)
                            {
                                float floatValue = Convert.ToSingle(value);
                                // Whole-valued floats are formatted as ints: 3.0f becomes
                                // FormatNumber(3), while 2.5f stays a float.
                                if(GameMath.Abs(floatValue - (int)floatValue) < 1e-6f)
                                    result = LocalizationComponent.FormatNumber((int)floatValue);
                                else
                                    result = LocalizationComponent.FormatNumber(floatValue);
                            }
                            else
                                result = LocalizationComponent.FormatNumber(value);

                            // Replace swaps every identical token in the string at once.
                            formatted = formatted.Replace(id, result);
                        }
                    }
                }

                // The search moves on one past the current brace in the updated string, so a token
                // that is left in place is stepped over and not found again.
                braceIndex = formatted.IndexOf("{", braceIndex + 1);
            }

            return formatted;
        }

        public static string ParseStringID(string stringID, params ParseValue[] values)
        {
            // Turns the pairs into an object dictionary for the overload above.
            return ParseStringID(stringID, values.ToDictionary(x => x.Key, x => x.Value as object));
        }

        public static string ParseStringID(string stringID, params object[] values)
        {
            if (LocalizationComponent == null)
                return stringID;

            // Positional values go straight to the component, and no brace tokens are rescanned
            // afterwards.
            return LocalizationComponent.FormatString((LocId)stringID, values);
        }

        public static bool IsStringValid(string stringID)
        {
            // A lookup that comes back unchanged counts as missing, so this is false for every ID
            // while no component is set.
            return FromStringID(stringID) != stringID;
        }

        public static List<string> StringIdsListContainsFilter(string tableId, string filter)
        {
            // The list is built from the count alone, not from the IDs actually found: table "Q",
            // filter "ask" and a count of 2 give "Q.ask_1" and "Q.ask_2", and a count of zero
            // gives an empty list.
            int count = LocalizationComponent.CountIdsThatContainsFilter(tableId, filter);
            List<string> questionIdsList = new List<string>();
            for(int i =0; i < count; i++)
            {
                string finalFilter = tableId + "." + filter + "_" + (i+1);
                questionIdsList.Add(finalFilter);
            }
            return questionIdsList;
        }

        public static QuestionMarkData GetHintStringIdsList(string hintId)
        {
            // Reaches the game database through the component's World.
            GameDatabase gameDatabase = LocalizationComponent.World.GetGameDatabase();

            return gameDatabase.GetQuestionMarkData(hintId);
        }

        public static string ApplyFontAsLengthEncode(string name)
        {
            // Returns the input name when the component is unset or gives back null.
            return LocalizationComponent?.ApplyFontAsLengthEncode(name) ?? name;
        }

        public static string ApplyIdealFont(string name)
        {
            // Passes the formatter's Turkish character check along with the name and falls back to
            // the name the same way.
            return LocalizationFormatter?.ApplyIdealFont(name, GameLocalizationFormatterComponent.CheckTurkishCharacters) ?? name;
        }

        public static string FormatDecimalPercentage(float percent)
        {
            // A positive fraction is multiplied by 100 and formatted with "0", so 0.25 is passed
            // as 25. Zero or a negative value gives "0", and a missing component gives "".
            if (percent > 0)
            {
                return LocalizationComponent?.FormatNumber(percent * 100, "0") ?? "";
            }
            else
            {
                return "0";
            }
        }

        public static string GetWebLanguageCode(string code)
        {
            // Matching is case-insensitive, but unmatched codes come back with their original
            // casing, so "ZH" gives "zh-hans" and "EN" stays "EN".
            switch (code.ToLower())
            {
                case "zh":
                    return "zh-hans";

                case "pt":
                    return "pt-br";

                case "zt":
                    return "zh-hant";

                default:
                    return code;
            }
        }
    }
}
