/*
 * Maps SkinManagerComponent members to integer tokens and reads or writes them by token. pqo turns
 * a type-and-member key into a token and packs the level above bit 24. It hands unknown keys to
 * Component's lookup with the level raised by one. GetFastValue and SetFastValue forward any call
 * whose level is above zero, with the level lowered by one, and otherwise switch on the same
 * numbers the map assigns.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    public abstract partial class SkinManagerComponent : IFastAccess
    {
        #region Aspect Implementation
        #pragma warning disable

        /// <summary>
        /// Built lazily by pqo and shared by every instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap = null;
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level > 0)
                __n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            else switch (token)
            {
                // Tokens 6, 9, 10 and 14 name getter-only properties, so writes to them are
                // silently ignored rather than rejected.
                case 6: break;
                case 9: break;
                case 10: break;
                case 14: break;
                case 1: globalArchetypesGO = (GameObject)value; break;
                case 2: skins = (List<SkinComponent>)value; break;
                // Token 3 assigns the backing field directly, skipping the save, reset, apply and
                // event steps that token 12 triggers through the CurrentlySelectedSkin setter.
                case 3: _currentlySelectedSkin = (SkinComponent)value; break;
                // Assigning the event's delegate field replaces every current subscriber with the
                // given value.
                case 4: SelectedSkinChanged = (System.EventHandler)value; break;
                case 5: managedMaterials = (List<MaterialComponent>)value; break;
                // The unboxing cast throws if value is null or not a bool.
                case 7: GlobalArchetypes = (bool)value; break;
                case 8: GlobalArchetypeTemplatePath = (string)value; break;
                case 11: DefaultValues = (Dictionary<string, Dictionary<string, object>>)value; break;
                case 12: CurrentlySelectedSkin = (SkinComponent)value; break;
                case 13: DefaultSkin = (SkinComponent)value; break;
                default: throw new FastAccessException(token);
            }
        }
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level > 0)
                return __n7e112281d370f3d69a0cd4d1(token, level - 1);
            else switch (token)
                {
                    case 1: return globalArchetypesGO;
                    case 2: return skins;
                    case 3: return _currentlySelectedSkin;
                    case 4: return SelectedSkinChanged;
                    case 5: return managedMaterials;
                    case 6: return Criterias;
                    case 7: return GlobalArchetypes;
                    case 8: return GlobalArchetypeTemplatePath;
                    // Reading token 9 runs the GlobalArchetypesGO getter, which may load the
                    // template file on first access; token 1 returns the raw field, possibly null.
                    case 9: return GlobalArchetypesGO;
                    case 10: return Skins;
                    case 11: return DefaultValues;
                    case 12: return CurrentlySelectedSkin;
                    case 13: return DefaultSkin;
                    case 14: return ManagedMaterials;
                    default: throw new FastAccessException(token);
                }
        }
        /// <summary>
        /// Synchronized on a static method locks the type, so the lazy map build and every lookup
        /// are serialized across threads.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int pqo(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(14)
                {
                    [new FastTokenKey("[Game.dll]Game.SkinManagerComponent", "globalArchetypesGO")] = 1,
                    [new FastTokenKey("[Game.dll]Game.SkinManagerComponent", "skins")] = 2,
                    [new FastTokenKey("[Game.dll]Game.SkinManagerComponent", "_currentlySelectedSkin")] = 3,
                    [new FastTokenKey("[Game.dll]Game.SkinManagerComponent", "SelectedSkinChanged")] = 4,
                    [new FastTokenKey("[Game.dll]Game.SkinManagerComponent", "managedMaterials")] = 5,
                    [new FastTokenKey("[Game.dll]Game.SkinManagerComponent", "Criterias")] = 6,
                    [new FastTokenKey("[Game.dll]Game.SkinManagerComponent", "GlobalArchetypes")] = 7,
                    [new FastTokenKey("[Game.dll]Game.SkinManagerComponent", "GlobalArchetypeTemplatePath")] = 8,
                    [new FastTokenKey("[Game.dll]Game.SkinManagerComponent", "GlobalArchetypesGO")] = 9,
                    [new FastTokenKey("[Game.dll]Game.SkinManagerComponent", "Skins")] = 10,
                    [new FastTokenKey("[Game.dll]Game.SkinManagerComponent", "DefaultValues")] = 11,
                    [new FastTokenKey("[Game.dll]Game.SkinManagerComponent", "CurrentlySelectedSkin")] = 12,
                    [new FastTokenKey("[Game.dll]Game.SkinManagerComponent", "DefaultSkin")] = 13,
                    [new FastTokenKey("[Game.dll]Game.SkinManagerComponent", "ManagedMaterials")] = 14,
                };
            }
            // Example: key ("[Game.dll]Game.SkinManagerComponent", "skins") at level 1 yields 2 |
            // (1 << 24) = 16777218.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out int result))
                return Ixtarex.Engine.Component.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            else result |= level << 24;
            return result;
        }
        #endregion
    }
}
