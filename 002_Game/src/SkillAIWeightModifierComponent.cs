/*
 * Script-callable skill effect that overrides the AI weight of a character's active skills whose
 * HUD slot is among the TargetedSkills flags. The set methods write NewWeight into WeightOverride
 * and the reset methods write -1. Each list variant calls the matching single-object method once
 * per element, in list order.
 */
using System.Collections.Generic;
using Game;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    [Scriptable]
    [Component("Skills/AI Weight Modifier", false)]
    internal class SkillAIWeightModifierComponent : SkillEffectComponent
    {
        public AffectedSkill TargetedSkills { get; set; }

        public float NewWeight { get; set; }
        
        [Scriptable]
        public void ResetSkillAIWeightOnObject(GameObject affectedObject)
        {
            // Objects without a CharacterComponent, or whose SkillManager is null, are skipped
            // without error.
            var skillManager = affectedObject.GetComponent<CharacterComponent>()?.SkillManager;

            if (skillManager != null)
            {
                foreach (var skill in skillManager.ActiveSkills)
                {
                    // Converts the HUD position into an AffectedSkill flag, so a combined flag
                    // value can target several slots in one pass.
                    if (TargetedSkills.HasFlag(skill.SkillHudPosition.FromHudPosition()))
                    {
                        // -1 is the value this class writes to clear an override that
                        // SetSkillAIWeightOnObject placed earlier.
                        skill.WeightOverride = -1.0f;
                    }
                }
            }
        }
        
        [Scriptable]
        public void ResetSkillAIWeightOnAffectedObjects(List<GameObject> affectedObjects)
        {
            foreach (var o in affectedObjects)
            {
                ResetSkillAIWeightOnObject(o);
            }
        }
        
        [Scriptable]
        public void SetSkillAIWeightOnObject(GameObject affectedObject)
        {
            var skillManager = affectedObject.GetComponent<CharacterComponent>()?.SkillManager;

            if (skillManager != null)
            {
                foreach (var skill in skillManager.ActiveSkills)
                {
                    if (TargetedSkills.HasFlag(skill.SkillHudPosition.FromHudPosition()))
                    {
                        skill.WeightOverride = NewWeight;
                    }
                }
            }
        }
        
        [Scriptable]
        public void SetSkillAIWeightOnAffectedObjects(List<GameObject> affectedObjects)
        {
            foreach (var o in affectedObjects)
            {
                SetSkillAIWeightOnObject(o);
            }
        }   
    }
}
