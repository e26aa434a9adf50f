/*
 * Adds one object's vision circle to the scene's fog of war, and enables the object only while it
 * belongs to the player's faction or an ally. OnCreate finds the first active FogOfWarComponent.
 * OnPostStart disables the item if there is none, sets its state from the character's faction, and
 * subscribes to main-character changes so the faction check runs again. OnPostUpdate reports world
 * position and VisionRadius to the manager.
 */
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Game;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode(false)]
    [Component("Graphics/FogOfWarItem")]
    internal class FogOfWarItemComponent : Component
    {
        FogOfWarComponent manager;

        public float VisionRadius { get; set; } = 1;

        private MainCharacterManagerComponent mainCharCmp;

        private CharacterComponent character;

        protected override void OnCreate()
        {
            base.OnCreate();

            // Find fog of war component
            this.manager = World.EnumerateActiveComponents<FogOfWarComponent>(ComponentGroupOptions.NONE).FirstOrDefault();
        }

        public override void OnPostStart()
        {
            base.OnPostStart();

            if (this.manager == null)
            {
                this.Enabled = false;
            }

            character = GetComponent<CharacterComponent>();
            EnableByFaction(character?.Faction);

            mainCharCmp = World.EnumerateActiveComponents<MainCharacterManagerComponent>(ComponentGroupOptions.NONE).FirstOrDefault();
            mainCharCmp.CharacterChangedEvent += MainCharCmp_CharacterChangedEvent;
        }

        private void MainCharCmp_CharacterChangedEvent(object sender, MainCharacterChangedEventArgs e)
        {
            EnableByFaction(character?.Faction);
        }

        public void EnableByFaction(FactionComponent faction)
        {
            if (this.manager == null)
            {
                return;
            }

            if (faction != null)
            {
                if (faction.IsPlayerFaction || faction.IsAllyWithPlayer())
                {
                    this.Enabled = true;
                    return;
                }
                else
                {
                    this.Enabled = false;
                    return;
                }
            }

            // An object with no CharacterComponent, or a character with no faction, stays disabled
            // and adds no vision.
            this.Enabled = false;
        }

        public override void OnPostUpdate()
        {
            this.manager?.AddItem(this.GameObject.WorldPosition, this.VisionRadius);
        }

        public override void OnStop()
        {
            // Detaches the handler added in OnPostStart so the main character manager stops
            // calling this item.
            mainCharCmp.CharacterChangedEvent -= MainCharCmp_CharacterChangedEvent;
        }
    }
}
