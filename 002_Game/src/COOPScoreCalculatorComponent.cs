/*
 * Counts deaths and revives per multiplayer player for co-op scoring. OnCreate resolves the
 * multiplayer component and, only on a multiplayer server or in simulated multiplayer, registers
 * world-level handlers for the character death and revive routed events. OnDestroy removes both
 * handlers on every side. A death increments Deaths on the player that owns the dying character's
 * game object. Characters with no matching player are ignored.
 */
using Game.Components.Online;
using Game.Util;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    internal class COOPScoreCalculatorComponent : Component
    {
        private MultiplayerComponent multiplayer;
        private ApplicationRole applicationRole;

        protected override void OnCreate()
        {
            base.OnCreate();

            applicationRole = new ApplicationRole(World);
            multiplayer = World.GetGlobalComponent<MultiplayerComponent>();

            if (applicationRole.IsMultiplayerServer || applicationRole.IsSimulateMultiplayer)
            {
                World.AddHandler<CharacterDeathEventArgs>(CharacterComponent.CharacterDeathEvent, OnCharacterDead);
                World.AddHandler<AnyRevivedCharacterEventArgs>(ReviveAbilitySkillComponent.AnyRevivedCharacterEvent, OnCharacterRevive);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            World.RemoveHandler<CharacterDeathEventArgs>(CharacterComponent.CharacterDeathEvent, OnCharacterDead);
            World.RemoveHandler<AnyRevivedCharacterEventArgs>(ReviveAbilitySkillComponent.AnyRevivedCharacterEvent, OnCharacterRevive);
        }

        private void OnCharacterDead(IRoutedEventNode sender, CharacterDeathEventArgs e)
        {
            var character = multiplayer.GetPlayer(e.Character.GameObject);
            if (character != null)
            {
                character.Deaths++;
            }
        }

        private void OnCharacterRevive(IRoutedEventNode sender, AnyRevivedCharacterEventArgs e)
        {
            // Credit goes to the player matched to the reviver, not to the revived character.
            var character = multiplayer.GetPlayer(e.Reviver);
            if (character != null)
            {
                character.Revives++;
            }
        }
    }
}
