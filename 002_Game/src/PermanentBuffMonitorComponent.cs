/*
 * Connects BuffApplierComponents on the same object to one shared PermanentBuffManagerComponent
 * for a single buff. BuffID is picked from the game database's non-internal buffs, and BuffData is
 * resolved from it at start or on a later change. In the action phase, OnStart reuses the first
 * active manager with the same BuffData or creates one on a new root object. On the server or an
 * offline client, OnPostStart hooks the appliers whose BuffID matches, so each add or remove on a
 * spawned character reaches that manager.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Logs;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [Component("Skill/Permanent Buff Monitor")]
    internal class PermanentBuffMonitorComponent : Component
    {
        GameDatabase gameDatabase;
        private PermanentBuffManagerComponent permanentBuffManager;

        [Browsable(false)]
        [TemplateIgnore]
        public BuffData BuffData { get; private set; }

        /// <summary>
        /// Rebuilt on every read: "(None)" maps to an empty id, then each non-internal buff maps
        /// its Id to itself. Dictionary.Add throws if two buffs share an Id or a buff uses
        /// "(None)".
        /// </summary>
        private Dictionary<string, string> BuffID_Values
        {
            get
            {
                Dictionary<string, string> BuffIDs = new Dictionary<string, string>();
                BuffIDs["(None)"] = "";
                foreach (BuffData buff in gameDatabase.Buffs.Where(x => !x.Internal))
                {
                    BuffIDs.Add(buff.Id, buff.Id);
                }
                return BuffIDs;
            }
        }

        private string buffID = "";

        [Choice("BuffID_Values")]
        public string BuffID
        {
            get
            {
                return buffID;
            }

            set
            {
                if (buffID != value)
                {
                    buffID = value;

                    // Before the component starts, only the id is stored; OnStart resolves
                    // BuffData from it.
                    if (IsStarted)
                    {
                        BuffData = gameDatabase.GetBuffData(buffID);
                    }
                }
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            this.gameDatabase = World.GetGlobalComponent<GameDatabase>();
        }

        public override void OnStart()
        {
            base.OnStart();

            this.BuffData = gameDatabase.GetBuffData(buffID);

            GameplayComponent gameplay = World.GetGlobalComponent<GameplayComponent>();

            if (gameplay != null && gameplay.IsActionPhase)
            {
                // Monitors whose BuffData compares equal share one manager; the first active match
                // is used.
                this.permanentBuffManager = World.EnumerateActiveComponents<PermanentBuffManagerComponent>(ComponentGroupOptions.NONE).
                    FirstOrDefault(x => x.BuffData == this.BuffData);

                if (this.permanentBuffManager == null)
                {
                    this.permanentBuffManager = World.Root.AddGameObject(null, $"PermanentBuffManager_{BuffID}").AddComponent<PermanentBuffManagerComponent>();
                    this.permanentBuffManager.BuffData = this.BuffData;
                }
            }
        }

        public override void OnPostStart()
        {
            base.OnPostStart();

            // subscribe to buffs used here only on server or offline client!
            if (World.IsServerOrClientOffline() && this.permanentBuffManager != null)
            {
                var attachedBuffs = this.GameObject.GetComponents<BuffApplierComponent>().Where(x => x.BuffID == BuffID);
                foreach (BuffApplierComponent attachedBuff in attachedBuffs)
                {
                    attachedBuff.BuffAddedEvent += TrackedBuffAdded;
                    attachedBuff.BuffRemovedEvent += TrackedBuffRemoved;
                }
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            // unsubscribe
            var attachedBuffs = this.GameObject.GetComponents<BuffApplierComponent>();
            foreach (BuffApplierComponent attachedBuff in attachedBuffs)
            {
                attachedBuff.BuffAddedEvent -= TrackedBuffAdded;
                attachedBuff.BuffRemovedEvent -= TrackedBuffRemoved;
            }
        }

        /// <summary>
        /// Both handlers forward only when the affected object has a CharacterComponent with
        /// SpawnInfo set; anything else is ignored.
        /// </summary>
        void TrackedBuffAdded(object sender, BuffAddedEventArgs e)
        {
            CharacterComponent airship = e.AffectedObject.GetComponent<CharacterComponent>();
            if (airship?.SpawnInfo != null)
            {
                this.permanentBuffManager.NotifyTrackedBuffAdded(airship);
            }
        }

        void TrackedBuffRemoved(object sender, BuffAddedEventArgs e)
        {
            CharacterComponent airship = e.AffectedObject.GetComponent<CharacterComponent>();
            if (airship?.SpawnInfo != null)
            {
                this.permanentBuffManager.NotifyTrackedBuffRemoved(airship);
            }
        }
    }
}
