/*
 * MobaStates names the start, run and end steps of each multiplayer phase; MultiplayerModes picks
 * a MOBA match or co-op.
 */
using UserInterface.Bridges.Animation;

namespace UserInterface.Bridges.Multiplayer
{
    /// <summary>
    /// States used by systems in the Game (Moba/Coop etc.)
    /// </summary>
    public enum MobaStates
    {
        None = 0x00000000,
        /// <summary>
        /// Each value packs the phase into the 0x1000 digit and the step into the low byte (0x10
        /// start, 0x20 run, 0x30 end); guest party states add 0x100, so PartyAsGuestRun is 0x1120.
        /// </summary>
        PartyAsHostStart = 0x00001010,
        PartyAsHostRun = 0x00001020,
        PartyAsHostEnd = 0x00001030,

        PartyAsGuestStart = 0x00001110,
        PartyAsGuestRun = 0x00001120,
        PartyAsGuestEnd = 0x00001130,

        QueueStart = 0x00002010,
        QueueRun = 0x00002020,
        QueueEnd = 0x00002030,

        MatchStart = 0x00003010,
        MatchRun = 0x00003020,
        MatchEnd = 0x00003030,

        ChampionSelectionStart = 0x00004010,
        ChampionSelectionRun = 0x00004020,
        ChampionSelectionEnd = 0x00004030,

        CountDownStart = 0x00005010,
        CountDownRun = 0x00005020,
        CountDownEnd = 0x00005030,

        ActionPhaseStart = 0x00006010,
        ActionPhaseRun = 0x00006020,
        ActionPhaseEnd = 0x00006030,

        /// <summary>
        /// Count is implicitly 0x6031, one past ActionPhaseEnd, not the number of states.
        /// </summary>
        Count,

    }

    /// <summary>
    /// Mode of a Multiplayer game.
    /// </summary>
    public enum MultiplayerModes : int
    {
        MobaMatch = 0,
        CoopMode = 1,
    }
}
