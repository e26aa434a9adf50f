/*
 * A value type pairing a hero ID with an outfit ID and level, compared field by field so equal
 * pools match as dictionary keys or set entries.
 */
using System;

namespace Game
{
    public struct CharacterPoolData : IEquatable<CharacterPoolData>
    {
        public string HeroID;
        public string OutfitID;
        public int OutfitLevel;

        public bool Equals(CharacterPoolData other)
        {
            return this.HeroID == other.HeroID && this.OutfitID == other.OutfitID && this.OutfitLevel == other.OutfitLevel;
        }

        public override bool Equals(object obj)
        {
            // A null or any other type returns false.
            return obj is CharacterPoolData && this.Equals((CharacterPoolData)obj);
        }

        public override int GetHashCode()
        {
            // Null IDs hash as 0, matching Equals, which treats two null IDs as equal.
            return ((17 * 23 + (this.HeroID?.GetHashCode() ?? 0)) * 23 + (this.OutfitID?.GetHashCode() ?? 0)) * 23 + this.OutfitLevel;
        }
    }
}
