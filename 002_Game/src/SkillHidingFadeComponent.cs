using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game {
    /// <summary>
    /// This component searches the Character Component on objects that are passed to it and mutes their color and opacity
    /// through the character hiding fade, and can disable their shadows.
    /// </summary>
    [Scriptable]
    internal class SkillHidingFadeComponent : SkillEffectComponent
    {
         
        /// <summary>
        /// How much less intense the fade color should be when this skill hides an ally.
        /// </summary>
        public float AllyHiddenValue { get; set; } = 0.5f;
        
        /// <summary>
        /// How much less intense the fade color should be when this skill hides an enemy.
        /// </summary>
        public float EnemyHiddenValue { get; set; } = 0.25f;
        
        /// <summary>
        /// Should this skill disable shadows when hiding its target?
        /// </summary>
        public bool DisableShadowsWhenHidden { get; set; } = true;
        
        /// <summary>
        /// Should this skill disable the player visual when hiding a player target?
        ///
        /// Use this to disable transparent visuals like the ones used for ghost displays on the player, or the real hands
        /// we use in first person.
        /// </summary>
        public bool DisablePlayerVisualWhenHidden { get; set; } = true;
        
        /// <summary>
        /// Mutes the affected object's color and opacity, and disables its shadows if configured to.
        /// </summary>
        /// <param name="affectedObject">The target to be hidden.</param>
        [Scriptable]
        public void HideObject(GameObject affectedObject)
        {
            if (World.Headless || !GameUtil.IsValidGameplayObject(affectedObject))
                return;

            var characterComponent = affectedObject.GetComponent<CharacterComponent>();

            // Characters without a hiding fade are skipped entirely, so their shadows and player
            // visual stay as they are.
            if (characterComponent?.CharacterHidingFade == null)
                return;

            // Only the fade amount depends on the faction check; shadows and player visual are
            // handled the same for allies and enemies.
            float hidingValue = characterComponent.Faction.IsAllyWithPlayer() ? AllyHiddenValue : EnemyHiddenValue;
            // The fade entry is keyed by this component, which is what lets ShowObject remove
            // exactly this entry later.
            characterComponent.CharacterHidingFade.AddTarget(this, hidingValue);
            // With DisableShadowsWhenHidden false this sets CastShadow to true rather than leaving
            // the meshes as they were.
            characterComponent.VisualCharacter.Meshes.ForEach(x => x.CastShadow = !DisableShadowsWhenHidden);

            // A non-player character's player visual is turned off whenever it is hidden or shown,
            // whatever the flags say.
            if (characterComponent.PlayerVisual != null)
                characterComponent.PlayerVisual.Enabled = characterComponent.IsPlayer && 
                                                          !DisablePlayerVisualWhenHidden;
        }
        
        /// <summary>
        /// Removes the fade color and opacity mutation, and enables the shadows on the targeted object.
        /// </summary>
        /// <param name="affectedObject">The target to be made completely visible.</param>
        [Scriptable]
        public void ShowObject(GameObject affectedObject)
        {
            if (World.Headless || !GameUtil.IsValidGameplayObject(affectedObject))
                return;

            var characterComponent = affectedObject.GetComponent<CharacterComponent>();

            if (characterComponent?.CharacterHidingFade == null)
                return;
            
            // Removes only the entry added under this component as the key, so other fade sources
            // on the same character keep their effect.
            characterComponent.CharacterHidingFade.RemoveTarget(this);
            // Shadows are always turned back on here, not restored to what they were before
            // hiding.
            characterComponent.VisualCharacter.Meshes.ForEach(x => x.CastShadow = true);

            if (characterComponent.PlayerVisual != null)
                characterComponent.PlayerVisual.Enabled = characterComponent.IsPlayer;
        }
    }
}
