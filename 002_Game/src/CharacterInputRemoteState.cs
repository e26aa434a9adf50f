using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Lightweight value type holding only the move input; copies are by value, so changing a copy
    /// leaves the stored state unchanged.
    /// </summary>
    [FastAccess]
    public struct CharacterInputRemoteState
    {
        /// <summary>
        /// The input vector representing the character move normalized direction
        /// </summary>
        public Vector2 MoveInputs;
    }
}
