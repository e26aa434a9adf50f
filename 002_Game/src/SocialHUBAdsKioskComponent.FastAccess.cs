/*
 * Maps SocialHUBAdsKioskComponent members to integer tokens and reads or writes them by token. pqs
 * packs the level above bit 24 and sends unknown keys to UserPropertyTableComponent.qkd with the
 * level raised by one. Get and Set forward calls whose level is above zero, with the level lowered
 * by one.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Logs;

namespace Game
{
    internal partial class SocialHUBAdsKioskComponent : IFastAccess
    {
        #region Aspect Implementation
        #pragma warning disable

        /// <summary>
        /// Filled lazily on the first pqs call; holds 10 entries shared by every instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap = null;
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level > 0)
                __n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            else switch (token)
            {
                // Token 9 is HeroID_Values, which has no setter, so writes are ignored.
                case 9: break;
                case 1: socialHUBRoom = (SocialHUBRoomComponent)value; break;
                case 2: gameDatabase = (GameDatabase)value; break;
                case 3: nonHeroObject = (GameObject)value; break;
                case 4: ObjectToSpawn = (string)value; break;
                case 5: IsHero = (bool)value; break;
                // Unboxing casts such as this throw when value is null or of another type.
                case 6: SpawnPosition = (int)value; break;
                case 7: OutfitID = (string)value; break;
                case 8: OutfitLevel = (int)value; break;
                // Token 10 goes through the HeroID setter, which changes ObjectToSpawn and IsHero
                // and respawns the kiosk object; token 4 writes ObjectToSpawn without respawning.
                case 10: HeroID = (string)value; break;
                default: throw new FastAccessException(token);
            }
        }
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level > 0)
                return __n7e112281d370f3d69a0cd4d1(token, level - 1);
            else switch (token)
                {
                    case 1: return socialHUBRoom;
                    case 2: return gameDatabase;
                    case 3: return nonHeroObject;
                    case 4: return ObjectToSpawn;
                    case 5: return IsHero;
                    case 6: return SpawnPosition;
                    case 7: return OutfitID;
                    case 8: return OutfitLevel;
                    // Each read builds a new dictionary from the game database.
                    case 9: return HeroID_Values;
                    // Returns null whenever IsHero is false, even if ObjectToSpawn is set.
                    case 10: return HeroID;
                    default: throw new FastAccessException(token);
                }
        }
        /// <summary>
        /// The type-wide lock serializes the lazy build and all lookups.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int pqs(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(10)
                {
                    [new FastTokenKey("[Game.dll]Game.SocialHUBAdsKioskComponent", "socialHUBRoom")] = 1,
                    [new FastTokenKey("[Game.dll]Game.SocialHUBAdsKioskComponent", "gameDatabase")] = 2,
                    [new FastTokenKey("[Game.dll]Game.SocialHUBAdsKioskComponent", "nonHeroObject")] = 3,
                    [new FastTokenKey("[Game.dll]Game.SocialHUBAdsKioskComponent", "ObjectToSpawn")] = 4,
                    [new FastTokenKey("[Game.dll]Game.SocialHUBAdsKioskComponent", "IsHero")] = 5,
                    [new FastTokenKey("[Game.dll]Game.SocialHUBAdsKioskComponent", "SpawnPosition")] = 6,
                    [new FastTokenKey("[Game.dll]Game.SocialHUBAdsKioskComponent", "OutfitID")] = 7,
                    [new FastTokenKey("[Game.dll]Game.SocialHUBAdsKioskComponent", "OutfitLevel")] = 8,
                    [new FastTokenKey("[Game.dll]Game.SocialHUBAdsKioskComponent", "HeroID_Values")] = 9,
                    [new FastTokenKey("[Game.dll]Game.SocialHUBAdsKioskComponent", "HeroID")] = 10,
                };
            }
            // Example: "OutfitID" at level 0 yields 7; at level 2 it yields 7 | (2 << 24) =
            // 33554439.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out int result))
                return Game.Components.Online.UserPropertyTableComponent.qkd(fastTokenKey, level + 1);
            else result |= level << 24;
            return result;
        }
        #endregion
    }
}
