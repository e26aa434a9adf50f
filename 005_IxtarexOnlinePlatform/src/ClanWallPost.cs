/*
 * Pairs a player wall post with clan-specific extra fields: a notification type and two clan
 * members, one named as receiver and one as trigger.
 */
using Newtonsoft.Json;
using Ixtarex.Util;

namespace Ixtarex.OnlinePlatform
{
    public class ClanWallPostExtraFields
    {
        /// <summary>
        /// The JsonProperty attributes let Newtonsoft.Json fill these internal setters from the
        /// JSON keys Type, Receiver and TriggeredBy.
        /// </summary>
        [JsonProperty("Type")]
        public ClanNotifictionType Type { get; internal set; }

        [JsonProperty("Receiver")]
        public ClanMember Receiver { get; internal set; }

        [JsonProperty("TriggeredBy")]
        public ClanMember TriggeredBy { get; internal set; }
    }

    public class ClanWallPost
    {
        /// <summary>
        /// (Wall) Original player wall post.
        /// </summary>
        public Wall OriginalPost {
            get;
            internal set;
        }


        /// <summary>
        /// Extra clan wall post fields.
        /// </summary>
        public ClanWallPostExtraFields ExtraFields
        {
            get;
            internal set;
        }

    }
}
