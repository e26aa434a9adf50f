/*
 * Pre-pool attribute that names members of the tagged object instead of holding numbers, so
 * increment, maximum and flags can differ per instance. GetValues looks up each named public field
 * or property, static or instance, on the object's runtime type and converts its current value
 * with Convert.
 */
namespace Game
{
    using System;
    
    [AttributeUsage(AttributeTargets.Property)]
    internal class PrePoolDynamicAttribute : PrePoolBaseAttribute
    {
        public string MaxPropertyName { get; private set; }
        public string IncrementPropertyName { get; private set; }
        public string GameplayPropertyName { get; private set; }
        public string EnforceMaximumPropertyName { get; private set; }
        /// <summary>
        /// Non-null only through the first constructor; the second leaves it null, so gameplay is
        /// read from GameplayPropertyName instead.
        /// </summary>
        public bool? Gameplay { get; private set; }

        /// <summary>
        /// Fixes gameplay at declaration; omitting enforceMaximumPropertyName leaves the maximum
        /// unenforced unless PoolHelper.UseMaximum is set.
        /// </summary>
        public PrePoolDynamicAttribute(string incrementPropertyName, string maxPropertyName, string enforceMaximumPropertyName = null, bool gameplay = false)
        {
            IncrementPropertyName = incrementPropertyName;
            MaxPropertyName = maxPropertyName;
            EnforceMaximumPropertyName = enforceMaximumPropertyName;
            Gameplay = gameplay;
        }

        /// <summary>
        /// Reads gameplay from a named member too, so all four settings come from the instance.
        /// </summary>
        public PrePoolDynamicAttribute(string incrementPropertyName, string maxPropertyName, string enforceMaximumPropertyName, string gameplayPropertyName)
        {
            IncrementPropertyName = incrementPropertyName;
            MaxPropertyName = maxPropertyName;
            EnforceMaximumPropertyName = enforceMaximumPropertyName;
            GameplayPropertyName = gameplayPropertyName;
        }
        
        internal override void GetValues(object obj, out bool gameplay, out int increment, out int max, out bool enforceMaximum)
        {
            if (Gameplay != null)
            {
                gameplay = Gameplay.Value;
            }
            else
            {
                // A missing member yields false rather than an error.
                var gameplayMember = Ixtarex.Util.MoreReflection.GetFieldOrProperty(obj.GetType(), GameplayPropertyName,
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                if (gameplayMember != null)
                    gameplay = Convert.ToBoolean(gameplayMember.GetValue(obj));
                else
                    gameplay = false;
            }

            // Stays false when no name is given or the named member is not found.
            enforceMaximum = false;
            if (!string.IsNullOrEmpty(EnforceMaximumPropertyName))
            {
                var enforceMaximumMember = Ixtarex.Util.MoreReflection.GetFieldOrProperty(obj.GetType(), EnforceMaximumPropertyName,
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                if (enforceMaximumMember != null)
                    enforceMaximum = Convert.ToBoolean(enforceMaximumMember.GetValue(obj));
            }

            // A missing increment member yields 0, which adds nothing: Clamp(MinSize + 0, 0, max)
            // is just MinSize whenever MinSize is within max. Convert.ToInt32 throws if the value
            // cannot be converted.
            var incrementMember = Ixtarex.Util.MoreReflection.GetFieldOrProperty(obj.GetType(), IncrementPropertyName,
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            if (incrementMember != null)
                increment = Convert.ToInt32(incrementMember.GetValue(obj));
            else
                increment = 0;

            // A missing max member yields 0, which matters only when the maximum is enforced;
            // otherwise PoolHelper replaces it with int.MaxValue.
            var maxMember = Ixtarex.Util.MoreReflection.GetFieldOrProperty(obj.GetType(), MaxPropertyName,
                                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
            if (maxMember != null)
                max = Convert.ToInt32(maxMember.GetValue(obj));
            else
                max = 0;
        }
    }
}
