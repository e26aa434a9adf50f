/*
 * Relays timed buffs between members of a faction. When a member gains a buff that is not
 * stackable, whose type flags are not all contained in BuffTypeExtensions.Passive, and that has a
 * duration, the same buff is added to the other enabled, living members with that duration and
 * affecter. When a member loses such a buff by forced removal, RemoveBuff is called on the others
 * with that buff, 1 and the affecter. Member subscriptions are made as characters join and dropped
 * when they leave or die, and two flags keep relayed changes from being relayed again.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using System;

namespace Game
{
    class FactionBuffSharerComponent : Component
    {
        public FactionComponent Faction { get; set; }

        /// <summary>
        /// Faction must be assigned before start; with a null Faction nothing is hooked and no buff
        /// is ever shared.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            if (Faction != null)
            {
                Faction.OnCharacterAdded += OnCharacterAddedToTheFaction;
                Faction.OnCharacterRemoved += OnCharacterRemovedFromTheFaction;
            }
        }

        /// <summary>
        /// Only the faction subscriptions end here; handlers already attached to members stay until
        /// those members leave the faction or die.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();

            if (Faction != null)
            {
                Faction.OnCharacterAdded -= OnCharacterAddedToTheFaction;
                Faction.OnCharacterRemoved -= OnCharacterRemovedFromTheFaction;
            }
        }

        private void OnCharacterAddedToTheFaction(object sender, CharacterComponent e)
        {
            e.Buff.OnBuffAdded += this.OnBuffAdded;
            e.Buff.OnBuffRemoved += this.OnBuffRemoved;
            e.Health.DeathEvent += this.OnDeath;
        }

        private void OnCharacterRemovedFromTheFaction(object sender, CharacterComponent e)
        {
            e.Buff.OnBuffAdded -= this.OnBuffAdded;
            e.Buff.OnBuffRemoved -= this.OnBuffRemoved;
            e.Health.DeathEvent -= this.OnDeath;
        }

        void OnBuffAdded(object sender, BuffComponent.BuffEventArgs e)
        {
            // The sender identifies the member whose buff changed, so the loop below can skip it.
            BuffComponent buffComp = sender as  BuffComponent;

            // AddBuff on another member raises that member's OnBuffAdded, which re-enters here;
            // sharingBuff makes those nested calls do nothing. Example: A, B and C are members and
            // A gains a buff, so B and C receive it and their own events are ignored rather than
            // bounced back.
            if (!sharingBuff && !e.Buff.Stackable && !BuffTypeExtensions.Passive.HasFlag(e.Buff.Type) && e.Duration.HasValue)
            {
                try
                {
                    sharingBuff = true;

                    foreach (var faction in Faction.AliveCharactersInTheFaction)
                    {
                        if (faction.GameObject.Enabled && !faction.IsDead && faction.Buff != buffComp)
                        {
                            faction.Buff.AddBuff(e.Buff, forced:false, e.Duration, e.Affecter);
                        }
                    }
                }
                finally
                {
                    // Reset in finally so an exception from AddBuff cannot leave sharing disabled
                    // for good.
                    sharingBuff = false; 
                }
            }
        }

        void OnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
        {
            BuffComponent buffComp = sender as  BuffComponent;

            // Removals with ForcedRemoval false are not relayed; removingBuff guards re-entry the
            // same way sharingBuff does for additions.
            if (!removingBuff && !e.Buff.Stackable && !BuffTypeExtensions.Passive.HasFlag(e.Buff.Type) && e.ForcedRemoval)
            {
                try
                {
                    removingBuff = true;

                    foreach (var faction in Faction.AliveCharactersInTheFaction)
                    {
                        if (faction.GameObject.Enabled && !faction.IsDead && faction.Buff != buffComp)
                        {
                            faction.Buff.RemoveBuff(e.Buff, 1, e.Affecter);
                        }
                    }
                }
                finally
                {
                    removingBuff = false;
                }
            }
        }

        /// <summary>
        /// A dead member stops relaying; this assumes the sender is a HealthComponent on an object
        /// that also carries a CharacterComponent.
        /// </summary>
        void OnDeath(object sender, DamageReceivedEventArgs e)
        {
            var characterComponent = (sender as HealthComponent).GetComponent<CharacterComponent>();
            characterComponent.Buff.OnBuffAdded -= this.OnBuffAdded;
            characterComponent.Buff.OnBuffRemoved -= this.OnBuffRemoved;
            characterComponent.Health.DeathEvent -= this.OnDeath;
        }

        /// <summary>
        /// Instance-wide, so while one relay runs, buff events from every member are ignored.
        /// </summary>
        private bool sharingBuff = false;
        private bool removingBuff = false;
    }
}
