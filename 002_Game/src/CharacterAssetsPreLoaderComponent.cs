/*
 * Preloads character assets for as long as the component lives: assigning MorphemeNetworks while
 * the world runs asks the global MorphemeSystemComponent for each network, and assigning
 * CharacterShaders loads one Material per path unless the world is headless. The returned
 * CharacterDefs and Materials are held in lists and handed back or disposed in OnDestroy. The
 * IFastAccess members read and write these members by integer token. Unmatched tokens or levels
 * are passed to Component.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("Util/MorphemeNetworkPreLoader", false)]
    class CharacterAssetsPreLoaderComponent : Component, Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Shared by all instances and built on first use in GetMemberToken. Maps a (type name,
        /// member name) key to tokens 1 to 7.
        /// </summary>
        static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        List<string> morphemeNetworks = new List<string>();
        /// <summary>
        /// Holds the CharacterDefs obtained in the MorphemeNetworks setter, so they can be passed
        /// back to ReleaseCharacterNetwork.
        /// </summary>
        List<CharacterDef> characterDefs = new List<CharacterDef>();
        List<string> characterShaders = new List<string>();
        /// <summary>
        /// Owned by this component: each Material is disposed by DisposeMaterials.
        /// </summary>
        List<Material> materials = new List<Material>();
        /// <summary>
        /// The setter only stores the list while the world is not running, so nothing is requested
        /// then. While it runs, each path's CharacterDef is added to characterDefs.
        /// </summary>
        [FileName("All", "*.nmb")]
        public List<string> MorphemeNetworks { 
            get 
            {
                return morphemeNetworks;
            } 
            set 
            { 
                morphemeNetworks = value; 
                if (World.IsRunning)
                {
                    // Caching the system here is what lets ReleaseMorphemeNetworks run later.
                    // Until this line executes, morphemeSystem stays null.
                    morphemeSystem = World.GetGlobalComponent<MorphemeSystemComponent>();
                    foreach (var netPath in morphemeNetworks) 
                    {
                        CharacterDef cd = morphemeSystem.GetCharacterNetwork(netPath, false);
                        characterDefs.Add(cd);
                    }
                }
            }
        }
    
        [FileName("All", "*.bdae")]
        public List<string> CharacterShaders
        {
            get 
            {
                return characterShaders;
            }
            set 
            { 
                characterShaders = value; 
                // In headless mode the paths are only stored and no Material is created.
                if (World.IsRunning && !World.Headless)
                {
                    // Disposes the earlier set before loading, so only materials for the current
                    // paths are held.
                    DisposeMaterials();
                    foreach (var shaderPath in characterShaders)
                    {
                        materials.Add(Material.FromFile(shaderPath, ""));
                    }
                }
            }
        }

        /// <summary>
        /// Hands back networks and disposes materials after the base teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            ReleaseMorphemeNetworks();
            DisposeMaterials();
        }

        /// <summary>
        /// Does nothing, and leaves characterDefs untouched, when morphemeSystem was never cached
        /// by the MorphemeNetworks setter.
        /// </summary>
        void ReleaseMorphemeNetworks()
        {
            if (morphemeSystem != null)
            {
                foreach (var cd in characterDefs)
                {
                    morphemeSystem.ReleaseCharacterNetwork(cd);
                }
                characterDefs.Clear();
            }
        }

        void DisposeMaterials()
        {
            foreach (var mat in materials)
            {
                mat.Dispose();
            }
            // Clearing after disposal means a later call, such as setter then OnDestroy, does not
            // dispose the same Material twice.
            materials.Clear();
        }

        MorphemeSystemComponent morphemeSystem;

        /// <summary>
        /// The global component is only initialized here, not stored, so morphemeSystem remains
        /// null after construction.
        /// </summary>
        public CharacterAssetsPreLoaderComponent() 
        { 
            var dosoWorld = World.GetGlobalComponent<MorphemeSystemComponent>(); 
            dosoWorld.EnsureInitialization();
        }

        #region IFastAccess Members
        /// <summary>
        /// A nonzero level means the member belongs to a base type, so the call goes to the base
        /// with level reduced by one. Tokens 1 to 5 assign fields directly, with no loading. Tokens
        /// 6 and 7 go through the property setters, so their loading side effects run. Any other
        /// token throws FastAccessException.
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
                        morphemeNetworks = (System.Collections.Generic.List<System.String>)value;
                        break;
                    case 2:
                        characterDefs = (System.Collections.Generic.List<Ixtarex.Engine.CharacterDef>)value;
                        break;
                    case 3:
                        characterShaders = (System.Collections.Generic.List<System.String>)value;
                        break;
                    case 4:
                        materials = (System.Collections.Generic.List<Ixtarex.Engine.Material>)value;
                        break;
                    case 5:
                        morphemeSystem = (Ixtarex.Engine.MorphemeSystemComponent)value;
                        break;
                    case 6:
                        MorphemeNetworks = (System.Collections.Generic.List<System.String>)value;
                        break;
                    case 7:
                        CharacterShaders = (System.Collections.Generic.List<System.String>)value;
                        break;
                    default:
                        throw new Ixtarex.Aspects.FastAccessException(token);
                }
            }
        }

        /// <summary>
        /// Mirrors SetFastValue. Tokens 1 and 6, and 3 and 7, return the same list, one read from
        /// the field and one through the property getter.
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
                        return morphemeNetworks;
                    case 2:
                        return characterDefs;
                    case 3:
                        return characterShaders;
                    case 4:
                        return materials;
                    case 5:
                        return morphemeSystem;
                    case 6:
                        return MorphemeNetworks;
                    case 7:
                        return CharacterShaders;
                    default:
                        throw new Ixtarex.Aspects.FastAccessException(token);
                }
            }
        }

        /// <summary>
        /// Synchronized on a static method locks on the type, so only one thread at a time can run
        /// the lazy map build. A key not found here is looked up in Component with level plus one.
        /// A found token keeps its value in the low bits and the level from bit 24. For example,
        /// "morphemeNetworks" asked at level 2 gives 1 | (2 &lt;&lt; 24) = 33554433.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int GetMemberToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
                __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(7)
				{
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.CharacterAssetsPreLoaderComponent", "morphemeNetworks"), 1 }, // List<string>
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.CharacterAssetsPreLoaderComponent", "characterDefs"), 2 }, // List<CharacterDef>
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.CharacterAssetsPreLoaderComponent", "characterShaders"), 3 }, // List<string>
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.CharacterAssetsPreLoaderComponent", "materials"), 4 }, // List<Material>
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.CharacterAssetsPreLoaderComponent", "morphemeSystem"), 5 }, // MorphemeSystemComponent
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.CharacterAssetsPreLoaderComponent", "MorphemeNetworks"), 6 }, // List<string>
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.CharacterAssetsPreLoaderComponent", "CharacterShaders"), 7 }, // List<string>
				};

            int fastToken;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out fastToken))
            {
                return Component.__IFastAccess_GetMemberToken(fastTokenKey, level + 1);
            }
            
            // At level 0 the result is the bare token, e.g. 7 for CharacterShaders.
            return fastToken | (level << 24);
        }

        #endregion
    }
}
