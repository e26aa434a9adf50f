/*
 * Mission enums for stage kind and dialog alignment (none, left, right).
 */
using UserInterface.Components;

namespace UserInterface.Bridges.Mission.VO
{
    public enum StageType : int
    {
        Regular,
        Rewards
    }

    public enum DialogAlign
    {
        None,
        Left,
        Right,
    }
}
