/*
 * Two plain holders for clan operations. ClanCreationData carries creation settings plus custom
 * properties, where a later value for a key overwrites an earlier one. ClanSearchData is built
 * from a string-keyed dictionary: known keys are converted into filter fields, and KeywordOnly
 * records whether "input" is the only filter given.
 */
using System;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;

namespace Game
{
    public class ClanCreationData
    {
        public ClanMembership Membership { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public string Avatar { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Initialised at construction, so AddCustomProperty can be called straight away.
        /// </summary>
        public CustomProperties CustomProperties = new CustomProperties();

        public ClanCreationData()
        {
        }

        public void AddCustomProperty(Dictionary<string, object> dico)
        {
            // AddOrReplace means a key already present keeps the value from this dictionary.
            foreach (KeyValuePair<string, object> pair in dico)
                CustomProperties.AddOrReplace(pair.Key, pair.Value);
        }

        public void AddCustomProperty(string key, object value)
        {
            CustomProperties.AddOrReplace(key, value);
        }
    }

    public class ClanSearchData
    {
        public string Keyword { get; set; }
        public int Location { get; set; }
        public int MinMembers { get; set; }
        public int MaxMembers { get; set; }
        public bool? OnlyOpenClans { get; set; }
        public int TrophiesRequirement { get; set; }
        public int LevelRequirement { get; set; }

        public bool KeywordOnly { get; set; }

        /// <summary>
        /// Unknown keys are ignored, and filters whose keys are absent keep their defaults (0, or
        /// null for OnlyOpenClans). Unparsable text throws, for example minMembers "ten" gives a
        /// FormatException, and a null value throws on ToString.
        /// </summary>
        public ClanSearchData(Dictionary<string, object> dico)
        {
            // Starts false, so a dictionary without "input" never counts as keyword-only.
            KeywordOnly = false;
            foreach (KeyValuePair<string, object> pair in dico)
            {
                switch (pair.Key)
                {
                    // KeywordOnly is true only when "input" is present and no other filter key is,
                    // whatever the dictionary enumeration order.
                    case "input":
                        Keyword = dico["input"].ToString();
                        KeywordOnly = !dico.ContainsKey("location") && !dico.ContainsKey("level") && !dico.ContainsKey("minMembers") && !dico.ContainsKey("maxMembers") && !dico.ContainsKey("onlyOpenClans") && !dico.ContainsKey("trophyReq");
                        break;

                    case "location":
                        // Convert.ToInt32 takes boxed numbers as well as numeric strings, whereas
                        // the int.Parse branches below go through ToString first.
                        Location = Convert.ToInt32(dico["location"], System.Globalization.CultureInfo.InvariantCulture);
                        KeywordOnly = false;
                        break;

                    case "level":
                        LevelRequirement = Convert.ToInt32(dico["level"], System.Globalization.CultureInfo.InvariantCulture);
                        KeywordOnly = false;
                        break;

                    case "minMembers":
                        MinMembers = int.Parse(dico["minMembers"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                        KeywordOnly = false;
                        break;

                    case "maxMembers":
                        MaxMembers = int.Parse(dico["maxMembers"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                        KeywordOnly = false;
                        break;

                    case "onlyOpenClans":
                        // bool.Parse accepts "true" or "false" in any letter case; "1" or "yes"
                        // throws a FormatException.
                        OnlyOpenClans = bool.Parse(dico["onlyOpenClans"].ToString());
                        KeywordOnly = false;
                        break;

                    case "trophyReq":
                        TrophiesRequirement = int.Parse(dico["trophyReq"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                        KeywordOnly = false;
                        break;

                    default:
                        break;
                }
            }
        }
    }
}
