/*
 * Sorts gifts by item-name prefix and quantity to decide whether a message can be claimed
 * automatically. A message qualifies only if it is GiftData and at least one of its gifts
 * qualifies. Prefix checks are case-sensitive, while PLAYERXP is matched anywhere in the
 * upper-cased name. Every string overload requires a non-null name.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform.Messaging;

namespace Game
{
    public static class MessagingExtensions
    {
        public static bool IsAutoClaim(this MessageData data)
        {
            GiftData dGI = data as GiftData;
            // Any message that is not GiftData returns false.
            if (data is GiftData)
            {
                return IsAutoClaim(dGI);
            }

            return false;
        }


        public static bool IsAutoClaim(this GiftData data)
        {
            // A null Gifts list gives false, and the first qualifying gift ends the loop.
            if (data.Gifts != null)
            {
                foreach (GiftData.Gift g in data.Gifts)
                {
                    if (IsAutoClaim(g))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool IsResetGift(this GiftData.Gift gift)
        {
            return IsResetGift(gift.Item, gift.Quantity);
        }
        public static bool IsAutoClaim(this GiftData.Gift gift)
        {
            return IsAutoClaim(gift.Item, gift.Quantity);
        }
        public static bool IsDailyGift(this GiftData.Gift gift)
        {
            return IsDailyGift(gift.Item);
        }

        #region Overloads

        public static bool IsResetGift(string giftName, int quantity)
        {
            // A negative quantity counts as a reset whatever the name, so "Gold" with quantity -1
            // is a reset gift.
            return giftName.StartsWith("Reset") || quantity < 0;
        }
        public static bool IsAutoClaim(string giftName, int quantity)
        {
            // For example, "bonus_playerxp" with quantity 5 passes because the upper-cased name
            // contains PLAYERXP. "dailyBonus" with quantity 5 fails, because "Daily" is matched
            // with a capital D.
            return (quantity < 0
                    || giftName.ToUpper().Contains("PLAYERXP")
                    || giftName.StartsWith("UnlockMerc")
                    || IsResetGift(giftName, quantity)
                    || IsDailyGift(giftName)
                    || IsCrateTimerReduction(giftName));
        }
        public static bool IsDailyGift(string giftName)
        {
            return giftName.StartsWith("Daily");
        }
        public static bool IsCrateTimerReduction(string giftName)
        {
            return giftName.StartsWith("CrateTimerReduction");
        }
        #endregion
    }
}
