/*
 * Response to an upgrade-outfit request, in which setting SubStatus also sets the base Status.
 */
using System;

namespace Game
{
    public class UpgradeOutfitResponse : UserInterfaceRequestResponse
    {
        UpgradeOutfitStatus subStatus;
        public UpgradeOutfitStatus SubStatus
        {
            get
            {
                return subStatus;
            }
            set
            {
                subStatus = value;
                // Only Success (0) maps to Success; InvalidOutfit, OutfitNotBought,
                // AlreadyMaxLevel and NotEnoughCurrency all give Failure.
                Status = Convert.ToInt32(subStatus) == 0 ? RequestStatus.Success : RequestStatus.Failure;
            }
        }

        public enum UpgradeOutfitStatus
        {
            Success = 0,
            InvalidOutfit = 1,
            OutfitNotBought = 2,
            AlreadyMaxLevel = 3,
            NotEnoughCurrency = 4
        }

    }
}
