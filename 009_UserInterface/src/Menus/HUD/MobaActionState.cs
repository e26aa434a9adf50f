/*
 * MobaHUDStates packs values the same way as MobaStates: the phase goes in the 0x1000 digit (init
 * 1, play 2, result 4) and the step is 0x10, 0x20 or 0x30 for start, run and end. Count is 0x4031.
 */
namespace UserInterface.Menus.HUD
{
    public enum MobaHUDStates
    {
        None = 0x00000000,
        InitStart = 0x00001010,
        InitRun = 0x00001020,
        InitEnd = 0x00001030,

        PlayStart = 0x00002010,
        PlayRun = 0x00002020,
        PlayEnd = 0x00002030,

        ResultStart = 0x00004010,
        ResultRun = 0x00004020,
        ResultEnd = 0x00004030,

        Count,

    }

    public enum TransitionType
    {
        None = 0,
        Default,
        DefaultIntroNoSkip,
        CharacterIntroSkip,
        CharacterIntroNoSkip,
        ResultScreen
    }
}
