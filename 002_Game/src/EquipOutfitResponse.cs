/*
 * Response to an equip-outfit request, in which setting SubStatus also sets the base Status.
 */
using System;

namespace Game
{
    public class EquipOutfitResponse : UserInterfaceRequestResponse
    {
        EquipOutfitStatus subStatus;
        public EquipOutfitStatus SubStatus
        {
            get
            {
                return subStatus;
            }
            set
            {
                subStatus = value;
                // Only a value of 0 maps to Success, so InvalidOutfit (1) through LockedOutfit (3)
                // all give Failure.
                Status = Convert.ToInt32(subStatus) == 0 ? RequestStatus.Success : RequestStatus.Failure;
            }
        }

        public enum EquipOutfitStatus
        {
            Success = 0,
            InvalidOutfit = 1,
            InvalidHero = 2,
            LockedOutfit = 3
        }

       
    }
}
