/*
 * Script-callable skill effect that removes an over-time buff from targets and applies part of
 * what those buffs would still have done as an immediate heal and damage. The buff data is looked
 * up by ID in the game database at start, and again whenever BuffID changes after start. For each
 * target, the code reads the health-regeneration and damage-per-second rates, removes the buffs,
 * and multiplies the drop in those rates by the remaining time to size the burst.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Game
{
    [Component("Skills/Skill Buff Over Time Removal", false)]
    [Scriptable]
    internal class SkillBuffOverTimeRemovalComponent : SkillEffectComponent
    {
        BuffData buffData;
        
        string buffID = "";
        
        Dictionary<string, string> BuffOverTimeID_Values => new Dictionary<string, string> { { "(None)", "" }, { "DamageOverTime", "DamageOverTime" }, { "Regeneration", "Regeneration" } };

        [Choice("BuffOverTimeID_Values")]
        public string BuffID
        {
            get { return buffID; }
            set
            {
                if (buffID != value)
                {
                    buffID = value;
                    // Before start, the lookup waits for OnStart, which resolves whichever ID is
                    // set at that point.
                    if (Started)
                    {
                        buffData = gameDatabase.GetBuffData(buffID);
                    }
                }
            }
        }
        
        public int NumberOfBuffsToRemove { get; set; } = 1;
        
        /// <summary>
        /// Limits the editor value to the range given by the Zero and One properties, 0 to 1.
        /// </summary>
        [Range("Zero", "One")]
        public float PercentageOfRemainingEffectToApply { get; set; } = 1.0f;

        float Zero => 0.0f;

        float One => 1.0f;
        
        public override void OnStart()
        {
            base.OnStart();
            
            buffData = gameDatabase.GetBuffData(buffID);
        }

        [Scriptable]
        public void ApplyRemainingEffectAndRemoveBuffOnObject(GameObject affectedObject)
        {
            if (!IsValidTarget(affectedObject))
                return;

            if (buffData != null)
            {
                var character = affectedObject.GetComponent<CharacterComponent>();
                if (character != null)
                {
                    var stats = character.Stats;
                    var buff = character.Buff;
                    var health = character.Health;

                    if (stats != null && buff != null && health != null)
                    {
                        // The rates are read before removal, so the difference measured afterwards
                        // isolates what the removed buffs contributed.
                        float healthPerSecond = stats.GetFinalStats().HealthPerSecond;
                        float damagePerSecond = stats.GetFinalStats().DamagePerSecond;

                        Ixtarex.Engine.Time remainingEffectTime = Ixtarex.Engine.Time.Zero;
                        // remainingEffectTime is returned through the out parameter; when it is
                        // zero or less, nothing is applied.
                        buff?.RemoveBuffsWithSmallestTimeRemaining(buffData, NumberOfBuffsToRemove, SkillOwner, out remainingEffectTime);

                        if (remainingEffectTime > Ixtarex.Engine.Time.Zero)
                        {
                            // Example: regeneration drops from 10 to 4 per second, the percentage
                            // is 0.5 and 6 s remain, so the heal is (10 - 4) * 0.5 * 6 = 18.
                            var healthRegenToApply = (healthPerSecond - stats.GetFinalStats().HealthPerSecond) * PercentageOfRemainingEffectToApply;
                            var damageToApply = (damagePerSecond - stats.GetFinalStats().DamagePerSecond) * PercentageOfRemainingEffectToApply;

                            health.Heal(new Healing(SkillOwner, Skill, healthRegenToApply*remainingEffectTime.Seconds, Healing.Type.SkillHeal), false);
                            // Damage points from the caster toward the target; when both are at
                            // the same position, the target's backward direction is used.
                            var direction = affectedObject.WorldPosition - Character.Transform.Position;
                            if (direction.IsZero)
                                direction = -affectedObject.Front;
                            else
                                direction.Normalize();
                            health.ApplyDamage(new Damage(SkillOwner, Skill, null, damageToApply*remainingEffectTime.Seconds, Damage.Type.SkillAOEDamage, Character.Transform.Position, direction, Vector3.Zero, ElementalRelation.Neutral, false));
                        }
                    }
                }
            }
        }

        [Scriptable]
        public void ApplyRemainingEffectAndRemoveBuffOnAffectedObjects(List<GameObject> affectedObjects)
        {
            foreach (var o in affectedObjects)
            {
                ApplyRemainingEffectAndRemoveBuffOnObject(o);
            }
        }
    }
}
