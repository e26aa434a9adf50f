/*
 * A case-insensitive table of clan-wide limits keyed by Index. It holds the creation cost table
 * name, caps on members, invites and messages, gift type, amount and cap, and kick and join
 * cooldowns.
 */
using System;
using Ixtarex.Engine;
using static Ixtarex.Engine.Database;
using Ixtarex.Engine.TableLoader;
using Ixtarex.OnlinePlatform;

namespace Game
{
    public class ClanSpecsData : GenericElement<string>
    {
        [ColumnName("Index")]
        public string Id { get; set; }

        [ColumnName("Creation.Cost")]
        public string CreationCostTable { get; set; }

        [ColumnName("Members.Max")]
        public int MaxMembers { get; set; }

        [ColumnName("Invite.Max")]
        public int MaxInvites { get; set; }

        [ColumnName("Messages.Max")]
        public int MaxMessages { get; set; }

        public string GiftType { get; set; }
        public int GiftAmount { get; set; }

        [ColumnName("GiftMax")]
        public int GiftMax { get; set; }

        [ColumnName("Kick.CooldownHours")]
        public int KickHours { get; set; }

        /// <summary>
        /// The only nullable column here, so this value can be absent where the other limits always
        /// hold a number.
        /// </summary>
        [ColumnName("Kick.DaysOffline")]
        public int? OfflineKickDays { get; set; }

        [ColumnName("Join.CooldownHour")]
        public int JoinCooldown { get; set; }

        /// <summary>
        /// This is the one property with no ColumnName attribute beside CreationCostTable, which
        /// holds a table name rather than a cost object.
        /// </summary>
        public CurrencyCost CreationCost { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClanSpecsData"/> class.
        /// Creates a new instance.
        /// </summary>
        public ClanSpecsData()
        {
        }
    }

    public class ClanSpecsDataCollection : CaseInsensitiveTable<ClanSpecsData>
    {
    }
}
