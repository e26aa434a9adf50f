using Ixtarex.OnlinePlatform;
using Ixtarex.P3D;
using Ixtarex.Util;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Manager for clan related stuff
    /// </summary>
    public class ClanManager : ManagerBase
    {
        /// <summary>
        /// Clan event arguments, containing the player's ClanComponent
        /// </summary>
        public class ClanEventArgs : RoutedEventArgs
        {
            /// <summary>
            /// Reference to the player's ClanComponent, containg Doc, ClanId, Role and some methods
            /// </summary>
            public readonly ClanComponent Clan;

            /// <summary>
            /// Build the ClanEventArgs
            /// </summary>
            /// <param name="clanComponent">the ClanComponent</param>
            public ClanEventArgs(ClanComponent clanComponent)
            {
                // The reference is stored as given, so handlers see later changes to the
                // component.
                this.Clan = clanComponent;
            }
        }

        /// <summary>
        /// A player's clan object holds the player's clan component.
        /// </summary>
        public ClanManager()
        {
            UserComponentTypes.Add(typeof(ClanComponent));
        }

        /// <summary>
        /// Root object that serves as self
        /// </summary>
        GameObject managerRoot = null;
        /// <summary>
        /// Root object that serves as self
        /// </summary>
        protected override GameObject ManagerRoot
        {
            get
            {
                // Lazily resolved once: reuses an existing non-recursive child named "Clan" before
                // adding one, so repeated access never creates duplicates.
                if (managerRoot == null)
                {
                    // locate self
                    managerRoot = this.GameObject.GetChildByName("Clan", isRecursive: false)
                           ?? this.GameObject.AddGameObject(name: "Clan");
                }

                return managerRoot;
            }
        }

        /// <summary>
        /// Component does not yet exist, so on create we can setup 'self'
        /// Override this in your derived class and call base.OnCreate() at the beginning.
        /// ManagerRoot will be allocated and self will be registered.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            // The handler is registered after base.OnCreate() so ManagerRoot and self registration
            // already exist when a profile event can arrive.
            World.AddHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
        }

        /// <summary>
        /// Unregister self
        /// Override this and call base.OnDestroy() at the end.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Must remove the same handler added in OnCreate, or the World keeps this manager
            // alive and it keeps receiving ProfileLoaded after destruction.
            World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
        }

        /// <summary>
        /// Reloads the local player's clan from the clan service (after the player joined or left
        /// one), so the screens that read it next see the new clan; nothing when no clan user
        /// component exists yet.
        /// </summary>
        public void UpdateLocalClan()
        {
            ClanComponent clan = GetUserComponent<ClanComponent>();
            clan?.ReloadClan(clan.CancellationToken).FireAndForgetTask();
        }

        /// <summary>
        /// Create a Clan associated with the given user
        /// </summary>
        /// <param name="session">user session data</param>
        /// <param name="ct">cancellation token</param>
        /// <returns>Task to be awaited</returns>
        private async Task CreateClan(Session session, CancellationToken ct)
        {
            // Create User object
            await CreateUserObjectAsync(session, ct);
        }

        /// <summary>
        /// On Profile loaded from server or local profile data
        /// </summary>
        private void ProfileLoaded(object sender, ProfileComponent.ProfileEventArgs e)
        {
            // create clan in database if server
            if (SceneExtentions.IsServer(this.World))
            {
                // Only the server creates the record. The task is not awaited, so the handler
                // returns at once and any failure surfaces through FireAndForgetTask rather than
                // to the event raiser.
                this.CreateClan(e.Profile.Session, e.Profile.CancellationToken)
                    .FireAndForgetTask();
            }
        }
    }
}
