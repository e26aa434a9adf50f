/*
 * Carries another player's social profile as read from JSON. Json.NET fills each attributed
 * property under the key named in its JsonProperty attribute, which lets it write through the
 * private setters, and the remaining public properties map under their own names. After reading,
 * the deserialization callback marks the record as Filled. The FedId setter keeps ids in one
 * prefixed form.
 */
using System;
using Newtonsoft.Json;

using Newtonsoft.Json.Linq;

namespace Game
{
public class ExtraSocialData
{
    [JsonProperty(PropertyName="PlayerName")]
    public string Name { get; private set; }

    [JsonProperty(PropertyName="SearchName")]
    public string SearchName { get; private set; }

    [JsonProperty(PropertyName="Alias")]
    public string Alias { get; private set; }

    [JsonProperty(PropertyName="Avatar")]
    public string Avatar { get; private set; }

    [JsonProperty(PropertyName="Level")]
    public int Level { get; private set; }

    [JsonProperty(PropertyName="Credential")]
    public string Credential { get; private set; }

    private string fed_id;
    [JsonProperty(PropertyName = "FedId")]
    public string FedId 
    {
        get { return fed_id; }
        set
        {
            // The prefix is added only when it appears nowhere in the value: "123" becomes
            // "fed_id:123", while "fed_id:123" and null are kept as given, so setting twice never
            // doubles the prefix.
            if (value != null && !value.Contains("fed_id:"))
            {
                fed_id = ("fed_id:" + value);
            }
            else
            {
                fed_id = value;
            }
        }
    }

    [JsonProperty(PropertyName="BattleRating")]
    public int BattleRating { get; private set; }

    [JsonProperty(PropertyName="LastLogin")]
    public DateTime LastLogin { get; set; }

    //Champion lending stuff
    public LoadoutDataSimplified ChampionLendingInfo { get; set; }
    public HeroDef ChampionLendingHero { get; set; }

    public int? ArenaScore { get; set; }
    public int? ArenaRank { get; set; }

    public int? MobaScore { get; set; }
    public int? MobaRank { get; set; }

    public bool IsRestricted { get; set; }
    public bool HasClan { get; set; }
    public bool IsUnderCOPPA_GDPRRestriction { get; set; }
    public bool isPrivateChatUnlocked { get; set; }

    // Filled once read from a player's stored profile (its snapshot); Empty otherwise.
    [JsonIgnore]
    public SocialDataType DataType { get; set; }

    [System.Runtime.Serialization.OnDeserialized]
    internal void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
    {
        // Runs after any JSON deserialization, so only a record built directly by the constructor
        // keeps the default DataType.
        DataType = SocialDataType.Filled;
    }

    internal ExtraSocialData()
    {
    }

    public override string ToString ()
    {
        return string.Format ("Name: {0} | SearchName: {1} | Alias: {2} | Avatar: {3} | Level: {4} | Credential: {5} | FedId: {6} | ArenaScore: {7} | MobaScore: {8}",Name, SearchName, Alias, Avatar, Level, Credential, FedId, ArenaScore, MobaScore);
    }
}
}
