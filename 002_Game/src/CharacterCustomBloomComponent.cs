/*
 * Drives the world's first active bloom effect from per-character settings, picked by the name of
 * this object's first child. OnStart captures the bloom's original intensity and threshold.
 * OnUpdate applies the matching entry when the child's name changes, and falls back to the
 * captured values when no entry matches or there is no child. OnDestroy restores the captured
 * values. previousCharacter is the state that keeps OnUpdate from rewriting the bloom every frame.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex;
using Ixtarex.Cheats;
using Ixtarex.Engine;
using Ixtarex.Metrics;
using Ixtarex.Sequences;
using Game;
using Ixtarex.Templates;
using Ixtarex.Context;
using Ixtarex.Util;
using Ixtarex.Automation;
using Ixtarex.Aspects;

namespace Game
{
    class CharacterCustomBloomComponent : Component
    {
        public class CharacterBloomData
        {
            public string characterName { get; set; }
            public float bloomIntensity { get; set; } = 0.6f;
            public float bloomThreshold { get; set; } = 2f;
        }

        string previousCharacter;
        BloomComponent bloom;
        /// <summary>
        /// Original bloom values, captured once in OnStart and restored whenever no entry applies.
        /// </summary>
        float startIntensity;
        float startThreshold;
        public List<CharacterBloomData> bloomData { get; set; }

        public override void OnStart()
        {
            bloom = World.EnumerateActiveComponents<BloomComponent>(default(ComponentGroupOptions)).FirstOrDefault();
            if (bloom != null)
            {
                startIntensity = bloom.Intensity;
                startThreshold = bloom.Threshold;
            }
        }

        public override void OnUpdate()
        {
            if (bloom == null || bloomData == null || bloomData.Count == 0)
                return;

            var character = GameObject.Children.FirstOrDefault();
            if(character != null)
            {
                // Same child as on the last update, so its settings are already applied.
                if (previousCharacter == character.Name)
                    return;

                // If several entries share a name, only the first one is used.
                CharacterBloomData data = bloomData.FirstOrDefault(x=> x.characterName== character.Name);
                if(data != null)
                {
                    bloom.Intensity = data.bloomIntensity;
                    bloom.Threshold = data.bloomThreshold;
                }
                else
                {
                    bloom.Intensity = startIntensity;
                    bloom.Threshold = startThreshold;
                }

                previousCharacter = character.Name;
            }
            else
            {
                // previousCharacter starts as null, so the first update with no child still
                // restores the start values once before this guard takes effect.
                if (previousCharacter == "")
                    return;
                bloom.Intensity = startIntensity;
                bloom.Threshold = startThreshold;
                previousCharacter = "";
            }
        }

        protected override void OnDestroy()
        {
            if(bloom  != null)
            {
                bloom.Intensity = startIntensity;
                bloom.Threshold = startThreshold;
            }
        }

    }
    
}
