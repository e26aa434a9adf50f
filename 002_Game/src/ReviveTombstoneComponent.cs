using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// A targetable tombstone that announces itself to the world when started and stopped.
    /// </summary>
    class ReviveTombstoneComponent : Ixtarex.Engine.Component, ITargetable
    {
        #region Serialized

        [TemplateIgnore(true), Browsable(false)]
        public PlayerComponent Player { get; set; }

        [TemplateIgnore(true), Browsable(false)]
        public CharacterSpawnInfo SpawnInfo { get; set; }
        
        public TransformComponent Transform { get; private set; }
        
        /// <summary>
        /// The radius used when selecting this tombstone. Default: 1;
        /// </summary>
        public float HitboxRadius { get; set; } = 1;

        /// <summary>
        /// This is a dummy variable that is used only to mark when the position of the GameObject changes. Because position change in Ixtarex.Engine
        /// doesn't automatically mark the GameObject as synchronized, we need a dummy variable to be marked as synchronized instead.
        /// </summary>
        [SyncReliable(false, -1)]
        public int DummyVariableToMakeSureTheGameObjectIsSynchronized { get; set; } 

        #endregion


        #region Events
        
        public class TombstoneEventArgs : RoutedEventArgs
        {
            public ReviveTombstoneComponent Tombstone { get; set; }
        }
        
        /// <summary>
        /// Both events route locally and bidirectionally, and carry the tombstone itself.
        /// </summary>
        public static readonly RoutedEvent<TombstoneEventArgs> TombstoneSpawnedEvent = new RoutedEvent<TombstoneEventArgs>(RoutingStrategy.Local | RoutingStrategy.Bidirectional);
        public static readonly RoutedEvent<TombstoneEventArgs> TombstoneUnspawnedEvent = new RoutedEvent<TombstoneEventArgs>(RoutingStrategy.Local | RoutingStrategy.Bidirectional);
        #endregion


        #region Engine Calls

        protected override void OnCreate()
        {
            base.OnCreate();

            Transform = GetComponent<TransformComponent>();
        }

        public override void OnStart()
        {
            base.OnStart();
            World.RaiseEvent(TombstoneSpawnedEvent,
                new TombstoneEventArgs() {Tombstone = this});
        }


        public override void OnStop()
        {
            base.OnStop();
            // Raised after the base stop, so listeners can drop the tombstone they got from the
            // spawned event.
            World.RaiseEvent(TombstoneUnspawnedEvent,
                new TombstoneEventArgs() {Tombstone = this});
        }

        #endregion
        
        #region Implementations
        bool ISelectable.CanBeSelected => true;

        /// <summary>
        /// Any character may select the tombstone, whether or not it can see it.
        /// </summary>
        bool ISelectable.CanBeSelectedBy(CharacterComponent character, bool mustSee)
        {
            return true;
        }

        float ISelectable.GetRadius()
        {
            return HitboxRadius;
        }

        bool ISelectable.IsNearlyCircular()
        {
            return true;
        }

        /// <summary>
        /// The tombstone has no health and is never dead, so it cannot be killed through targeting.
        /// </summary>
        HealthComponent ITargetable.Health => null;

        bool ITargetable.IsDead => false;
        #endregion
    }
}
