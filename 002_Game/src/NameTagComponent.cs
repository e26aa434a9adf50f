/*
 * Adds a single string, NameTag, to TagComponent and exposes it through IFastAccess as token 1.
 * Lookups and accesses for other members or deeper levels are passed on to TagComponent.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Sequences.Containers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    class NameTagComponent : TagComponent, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Built lazily in GetMemberToken and shared by all instances. It holds only the NameTag
        /// key.
        /// </summary>
        static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        public string NameTag { get; set; }

        #region IFastAccess Members
        /// <summary>
        /// Level 0 with token 1 sets NameTag, and any other token throws FastAccessException. A
        /// nonzero level goes to the base with the level reduced by one.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__IFastAccess_SetFastValue(token, level - 1, value);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        NameTag = (System.String)value;
                        break;
                    default:
                        throw new Ixtarex.Aspects.FastAccessException(token);
                }
            }
        }

        /// <summary>
        /// Same dispatch as SetFastValue, returning NameTag for token 1 at level 0.
        /// </summary>
        object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__IFastAccess_GetFastValue(token, level - 1);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        return NameTag;
                    default:
                        throw new Ixtarex.Aspects.FastAccessException(token);
                }
            }
        }

        /// <summary>
        /// Locks on the type while the map is built. For example, "NameTag" at level 0 yields 1,
        /// and at level 1 yields 1 | (1 &lt;&lt; 24) = 16777217. An unknown key goes to
        /// TagComponent with level plus one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int GetMemberToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
                __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(1)
				{
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.NameTagComponent", "NameTag"), 1 }, // String
				};

            int fastToken;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out fastToken))
            {
                return TagComponent.__IFastAccess_GetMemberToken(fastTokenKey, level + 1);
            }
            
            return fastToken | (level << 24);
        }

        #endregion
    }
}
