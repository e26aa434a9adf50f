/*
 * Declares small contracts that game components implement, so other code can query or drive them
 * without knowing the concrete type. They cover movement and skill permissions, gear slots, icons,
 * ids, effect lifetimes, refill timing and reward granting.
 */
using Ixtarex.Engine;
using System;
using System.Collections.Generic;

namespace Game
{
    public interface GearTrackableItem
    {
        string TrackingId { get; }
    }

    interface IBonePositionRequester
    {
        bool VisualOnly { get; }
    }

    interface ICharacterStateEffect
    {
        bool CanMove { get; }
        bool CanRotate { get; }
        bool CanUsePlayerMoveInput { get; }
        bool CanUseAutoAttack { get; }
        /// <summary>
        /// CanUseSkill is asked once per skill, while the other permissions are single flags.
        /// </summary>
        bool CanUseSkill(SkillComponent skill);
    }

    /// <summary>
    /// Inside namespace Game this name resolves to Game.ICloneable ahead of System.ICloneable from
    /// the using directive, and Clone returns InventoryInstance rather than object.
    /// </summary>
    public interface ICloneable
    {
        InventoryInstance Clone();
    }

    interface IFactionHealOrReviveCondition
    {
        bool HealPlayerPartyWhenFinished { get; }
        bool RevivePlayerPartyWhenFinished { get; }
    }

    interface IFireAndForgetVFX
    {
        GameObject GameObject { get; }
        event EventHandler DestroyEvent;
    }

    interface IFollowTargetOverride
    {
        Vector3? Position { get; }
    }

    interface IGearSetter
    {
        void SetGear(int slotIndex, GearInstance gear);
    }

    public interface IHas2DIcon
    {
        string Get2DIcon();
    }

    public interface IHasId<T>
    {
        T GetId();
    }

    public interface IMinimapIcon
    {
        GameObject GameObject { get; }
        string MinimapIconPath { get; }
    }

    interface IPreSpawnAnimationData
    {
        PreSpawnAnimation PreSpawnAnimation { get; }
        int SkillIndex { get; }
        bool OrientWithGameObject { get; }
        GameObject GameObject { get; }
        float TimeSpentAtNode { get; }
        void OnObjectArrived(GameObject gameObject);
        void NodeLeft(GameObject gameObject);
        bool IsDone(GameObject gameObject);
    }

    interface IRecyclableCharacterComponent
    {
        void FinishInitialize();
        void Cleanup();
    }

    public interface IRefillable
    {
        float GetRefillIntervalInSeconds();
        float GetRefillAmountPerInterval();
    }

    public interface IRewardData
    {
        /// <summary>
        /// Only player is required; the hero list and inbox message default to null, and both flags
        /// default to false.
        /// </summary>
        void Give(PlayerProfileComponent player, List<HeroDef> heroes = null, bool isBonusAllowed = false, InboxMessage msg = null, bool isAutoClaim = false);
    }
}
