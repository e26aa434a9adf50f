/*
 * Pickup that heals the collecting champion by a fixed HealthAmount, with the pickup object as the
 * healing source, and on non-headless worlds plays an optional effect, pre-pooled at creation, on
 * that champion.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Component("MOBA/PickUps/Health")]
    internal class HealthPickUpComponent : PickUpComponent
    {
        public float HealthAmount { get; set; }

        [PrePool(1, 4), FileName("All", "*.tx")]
        public string HealVFX { get; set; }

        protected override void OnCreate()
        {
            base.OnCreate();
            PoolHelper.PrePool(this);
        }

        protected override void ActivateEffect(CharacterComponent champion)
        {
            champion.Health.Heal(new Healing(GameObject, null, HealthAmount, Healing.Type.HealthPickUp));

            if (!World.Headless && !string.IsNullOrEmpty(HealVFX))
            {
                // A champion without a VfxHandlerComponent gets no effect.
                champion.GetComponent<VfxHandlerComponent>()?.Add(HealVFX);
            }
        }
    }
}
