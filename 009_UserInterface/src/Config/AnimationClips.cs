/*
 * Holds the string names of the clips in a summon animation: idle-off, turn-on, idle-on, three
 * summon steps, the end and a camera move to the side.
 */
namespace UserInterface.Config
{
    public class AnimationClips
    {
        public const string GACHA_SUMMON_IDLEOFF = "idleoff";
        public const string GACHA_SUMMON_TURNON = "turnon_001";
        public const string GACHA_SUMMON_IDLEON = "idleon";

        public const string GACHA_SUMMON_SUMMON_1 = "summon_001";
        public const string GACHA_SUMMON_SUMMON_2 = "summon_002";
        public const string GACHA_SUMMON_SUMMON_3 = "summon_003";
        public const string GACHA_SUMMON_END = "end";
        public const string GACHA_SUMMON_CAMTOSIDE = "cam_to_side";
    }
}
