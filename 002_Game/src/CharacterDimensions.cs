/*
 * Holds a character's fixed height and radius as float constants.
 */
using Sequences;                                                

namespace Game
{
    static class CharacterDimensions
    {
        public const float Height = 1.85f;
        public const float Radius = 0.25f;
    }
}
