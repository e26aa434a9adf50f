/*
 * Defines the fixed sets of values used with BanToolApi: reasons and actions identified by a
 * numeric Id, and account operation codes identified by a string, plus a plain record for a
 * suspicious user. Reasons and actions convert implicitly to their Id and back, the reverse
 * conversion scanning the static Reasons or Actions list. Operation codes convert to and from any
 * string with no lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.OnlinePlatform
{
    public class BanToolSuspiciousUser
    {
        public Credential Anonymous { get; set; }
        public int GGI { get; set; }
        public int Version { get; set; }
        public string ClientId { get; set; }
        public string Environnement { get; set; }
    }

    /// <summary>
    /// Nine predefined reasons with ids 1 to 9; the constructors are private, so every instance
    /// comes from the static fields below.
    /// </summary>
    public class BanToolReason
    {
        public int Id { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        private BanToolReason() { }
        private BanToolReason(int id, string name, string description)
        {
            Id = id;
            Name = name;
            Description = description;
        }

        /// <summary>
        /// Converting a null reason throws NullReferenceException.
        /// </summary>
        public static implicit operator int(BanToolReason banToolReason)
        {
            return banToolReason.Id;
        }

        public static implicit operator BanToolReason(int banToolReasonId)
        {
            // First throws InvalidOperationException when no listed reason has the id, e.g. 0 or
            // 10.
            return Reasons.First(x => x.Id == banToolReasonId);
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// These fields are public and writable; assigning a new value to one does not change the
        /// instance already stored in Reasons.
        /// </summary>
        public static BanToolReason CurrencyThresholds = new BanToolReason(1, "Currency Thresholds", "Currency Thresholds");

        public static BanToolReason CurrencyBalance = new BanToolReason(2, "Currency Balance", "Currency Balance");

        public static BanToolReason TimeTampering = new BanToolReason(3, "Time Tampering", "Time Tampering");

        public static BanToolReason ChainedIAPs = new BanToolReason(4, "Chained IAPs", "Chained IAPs");

        public static BanToolReason IAPDiscrepancies = new BanToolReason(5, "IAP Discrepancies", "IAP Discrepancies");

        public static BanToolReason PreHackedBuilds = new BanToolReason(6, "Pre-hacked Builds", "Pre-hacked Builds");

        public static BanToolReason ZoroUsersHackedbuilds = new BanToolReason(7, "Zoro Users(Hacked builds)", "Zoro Users(Hacked builds)");

        public static BanToolReason NoZoroEvents = new BanToolReason(8, "No Zoro events", "No Zoro events");
            
        public static BanToolReason ChatModeration = new BanToolReason(9, "Chat moderation", "Chat moderation");

        /// <summary>
        /// Declared after the fields it lists because static fields initialise in textual order;
        /// placed earlier it would hold nulls.
        /// </summary>
        public static List<BanToolReason> Reasons = new List<BanToolReason>
        {
            CurrencyThresholds,
            CurrencyBalance,
            TimeTampering,
            ChainedIAPs,
            IAPDiscrepancies,
            PreHackedBuilds,
            ZoroUsersHackedbuilds,
            NoZoroEvents,
            ChatModeration,
        };
    }
    
    /// <summary>
    /// Five actions with ids 1 to 5; ToString returns the Code rather than the Name, e.g. Ban
    /// prints "ban".
    /// </summary>
    public class BanToolAction
    {
        public int Id { get; private set; }
        public string Name { get; private set; }
        public string Code { get; private set; }
        private BanToolAction() { }
        private BanToolAction(int id, string name, string code)
        {
            Id = id;
            Name = name;
            Code = code;
        }

        public static implicit operator int(BanToolAction banToolActions)
        {
            return banToolActions.Id;
        }

        public static implicit operator BanToolAction(int banToolAccountOperationCodeId)
        {
            // Same lookup as in BanToolReason: an id outside 1 to 5 throws
            // InvalidOperationException.
            return Actions.First(x => x.Id == banToolAccountOperationCodeId);
        }

        public override string ToString()
        {
            return Code;
        }

        public static BanToolAction Ban = new BanToolAction(1, "Ban action", "ban");

        public static BanToolAction Unban = new BanToolAction(2, "Unban action", "unban");

        public static BanToolAction ExceptFromBanning = new BanToolAction(3, "Except from banning action", "except_from_banning");

        public static BanToolAction CustomAction = new BanToolAction(4, "Custom action", "custom_actions");

        public static BanToolAction UnexceptFromBanning = new BanToolAction(5, "Un-except from banning action", "un_except_from_banning");

        public static List<BanToolAction> Actions = new List<BanToolAction>
        {
            Ban,
            Unban,
            ExceptFromBanning,
            CustomAction,
            UnexceptFromBanning,
        };
    }

    /// <summary>
    /// Unlike the two classes above, converting from a string builds a new instance for any text,
    /// checked against no list of codes.
    /// </summary>
    public class BanToolAccountOperationCode
    {
        public string AccountOperationCode { get; private set; }
        private BanToolAccountOperationCode() { }
        private BanToolAccountOperationCode(string acccountOperationCode)
        {
            AccountOperationCode = acccountOperationCode;
        }

        public static implicit operator string(BanToolAccountOperationCode banToolAccountOperationCode)
        {
            return banToolAccountOperationCode.AccountOperationCode;
        }

        /// <summary>
        /// Equality is by reference, so (BanToolAccountOperationCode)"ban" == Ban is false even
        /// though both hold "ban"; only their string forms are equal.
        /// </summary>
        public static implicit operator BanToolAccountOperationCode(string banToolAccountOperationCode)
        {
            return new BanToolAccountOperationCode(banToolAccountOperationCode);
        }

        public override string ToString()
        {
            return AccountOperationCode;
        }

        public static BanToolAccountOperationCode Ban = new BanToolAccountOperationCode("ban");

        public static BanToolAccountOperationCode Unban = new BanToolAccountOperationCode("unban");

        public static BanToolAccountOperationCode SeshatBan = new BanToolAccountOperationCode("seshat_ban");

        public static BanToolAccountOperationCode SeshatUnban = new BanToolAccountOperationCode("seshat_unban");

        public static BanToolAccountOperationCode ChangeStatus = new BanToolAccountOperationCode("change_status");

        public static BanToolAccountOperationCode RemoveFromTles = new BanToolAccountOperationCode("remove_from_tles");

        public static BanToolAccountOperationCode ExceptFromBanning = new BanToolAccountOperationCode("except_from_banning");

        public static BanToolAccountOperationCode ResetProgress = new BanToolAccountOperationCode("reset_progress");

        public static BanToolAccountOperationCode ChangeOffenseCount = new BanToolAccountOperationCode("change_offence_count");
    }
}
