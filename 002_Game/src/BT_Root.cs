/*
 * Raises the scriptable stimulus event for an AI character on each UpdateAI call, as long as the
 * component is active, the world is not paused and the character is alive. OnStart takes the
 * SequenceComponent on the same GameObject and caches the first CharacterComponent on the object
 * or its parents. It then registers with the global AIRootManagerComponent, but only if a
 * SequenceComponent was found. OnStop unregisters, and deactivation resets the character's inputs.
 * The IFastAccess members read and write the three fields by integer token, and chl maps
 * field-name keys to those tokens.
 */
#pragma warning disable 414, 3021

using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Collections;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;
using Ixtarex.Aspects;
using Ixtarex.Contracts;
using System.Runtime.CompilerServices;
using Ixtarex.Sequences;

namespace Game
{
    // AI behavior tree root.
    // This component must be added to a NonCaptive GameObject, i.e minions, bosses, turrets and towers.
    // The GameObject must also contain a BehaviorTree instance (SequenceComponent).

    [Component("AI/Behavior/Root")]
    [Scriptable]
    class BT_Root : Component, IFastAccess
    {
        /// <summary>
        /// Set in OnStart, so it stays null when no CharacterComponent exists on the object or its
        /// ancestors, or when OnStart returned before the lookup.
        /// </summary>
        private CharacterComponent character;

        [Browsable(false)]
        [TemplateIgnore]
        public SequenceComponent BehaviorTree { get; private set; }

        [Scriptable]
        public event EventHandler stimulus;

        public override void OnStart()
        {
            base.OnStart();

            // BehaviorTree is a standart Scoll behavior tree.
            // It "pushes" actions on its characters. (like shooting, moving, quit AI...etc).
            // The prototype should provide the minions/bosses/turrets with its BehaviorTree.
            BehaviorTree = GameObject.GetComponent<SequenceComponent>();
            // Without a behavior tree the component is neither registered with
            // AIRootManagerComponent nor given a cached character.
            if (BehaviorTree == null)
                return;

            // Cache the character for faster access
            character = GameObject.ParentsAndSelf.SelectMany(x => x.Components).OfType<CharacterComponent>().FirstOrDefault();

            World.GetGlobalComponent<AIRootManagerComponent>().RegisterAI(this);
        }

        public override void OnStop()
        {
            base.OnStop();
            // Unregistration runs even when OnStart returned early and never registered.
            World.GetGlobalComponent<AIRootManagerComponent>().UnRegisterAI(this);
        }

        public override void OnDeactivate()
        {
            base.OnDeactivate();
            // The null-conditional call makes deactivation a no-op for inputs when no character
            // was cached.
            character?.Input.ResetInputs(false);
        }

        public void UpdateAI()
        {
            if (!Active || World.Paused)
                return;

            // The null check on stimulus skips raising an event with no subscribers; subscribers
            // run only while the character is not dead.
            if(stimulus != null && !character.IsDead)
            {                
                stimulus(this, EventArgs.Empty);
            }
        }

        #region interfaceIFastAccess
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A nonzero level addresses a base-class field: the call goes to __internalSet with
            // the level lowered by one, so the tokens below apply only at level 0.
            if (level != 0)
            {
                __internalSet(token, level - 1, value);
                return;
            }
            switch(token)
            {
                case 1:
                    stimulus = (EventHandler) value;
                    break;
                case 2:
                    character = (CharacterComponent) value;
                    break;
                case 3:
                    BehaviorTree = (SequenceComponent) value;
                    break;
                default:
                    throw new FastAccessException(token);
            }
            
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                // Same level forwarding as SetFastValue, using __internalGet.
                return __internalGet(token, level - 1);
            }
            switch(token)
            {
                case 1:
                    return stimulus;
                case 2:
                    return character;
                case 3:
                    return BehaviorTree;
                default:
                    throw new FastAccessException(token);
            }
            
        }
        #endregion

        #region static FastAccessor
        /// <summary>
        /// Built lazily on the first chl call and shared by every instance of the class.
        /// </summary>
        static Dictionary<FastTokenKey, int> __FastAccessMap = null;
        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls cannot
        /// build the map twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int chl(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(3)
                {
                    [new FastTokenKey("[Game.dll]Game.BT_Root", "stimulus")] = 1,
                    [new FastTokenKey("[Game.dll]Game.BT_Root", "character")] = 2,
                    [new FastTokenKey("[Game.dll]Game.BT_Root", "BehaviorTree")] = 3
                };
            }
            int fastAccessorId;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out fastAccessorId))
            {
                // Keys not declared by this class go to the base Component lookup with level + 1,
                // so each step up the hierarchy adds one level.
                fastAccessorId = Component.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                // The level is stored from bit 24 upward above the token; for example "character"
                // at level 2 gives 2 | (2 << 24) = 33554434.
                fastAccessorId |= level << 24;
            }
            return fastAccessorId;
        }
        #endregion
    }
}
