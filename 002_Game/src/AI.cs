/*
 * Declares an interface that exposes a secondary world position, and the set of AI kinds.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Newtonsoft.Json;

namespace Game
{
    interface IAIConsiderationSecondaryPositionProvider
    {
        Vector3 SecondaryPosition { get; }
    }

    enum AIType
    {
        None,
        Basic,
        Neutral,
        TouchControl,
    }
}
