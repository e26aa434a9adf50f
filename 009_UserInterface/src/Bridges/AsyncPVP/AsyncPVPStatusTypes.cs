using UserInterface.Bridges.Multiplayer;

namespace UserInterface.Bridges.AsyncPVP
{
    /// <summary>
    /// AsyncPVPStatusTypes
    /// ------------------------------
    /// This is enum type will be assigned to the PartyData status and indicates the status of the current party with regards to Async PVP.
    /// </summary>
    public enum AsyncPVPStatusTypes
    {
        /// <summary>
        /// Values start at zero in declaration order, so reordering changes the integer stored in
        /// party data.
        /// </summary>
        Ready,
        Won,
        Cooldown
    }
}
