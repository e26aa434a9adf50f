/*
 * Client-side chat for the user's clan, using a room named by the clan's id. InitAsync fetches the
 * user's clan component, subscribes to its reloads and joins the room if the user already has a
 * clan. A reload with a different clan stops the current listener and joins the new room, while a
 * null clan clears the room and stops listening. OnDestroy unsubscribes and stops the profile's
 * member-event listening. SentMemberEventMessage posts a tagged member event with its names
 * carried as message properties.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Game
{
    public class GameClanChatComponent : GameChatComponent
    {
        #region Members
        ClanComponent clanComponent;
        #endregion Members

        #region Methods
        protected override async Task InitAsync(CancellationToken ct)
        {
            await base.InitAsync(ct);

            // Servers and sessionless instances never join clan chat.
            if (World.IsServer() == true || Session == null)
                return;

            clanComponent = await World.Clan.GetUserComponentAsync<ClanComponent>(Session.FedId, ct);
            if (clanComponent != null)
            {
                // The handler is attached even without a clan, so joining one later starts the
                // chat through OnClanReloaded.
                clanComponent.ClanReloaded += OnClanReloaded;
                if (clanComponent.HasClan == true)
                {
                    await StartClanChat(ct, clanComponent.Clan);
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (clanComponent != null)
            {
                clanComponent.ClanReloaded -= OnClanReloaded;
                clanComponent = null;
            }

            if (FedId.IsValid == true)
            {
                World?.Profile?.GetUserComponent<PlayerProfileComponent>(FedId)?.StopListenClanChatForMemberEvents(this);
            }
        }
        #endregion Methods

        #region Helpers
        string GetClanChatName(Clan clan)
        {
            return clan.Id;
        }
        #endregion Helpers

        #region Events
        void OnClanReloaded(ClanComponent sender, Clan clan)
        {
            if (World.IsServer == false)
            {
                // A reload for the clan whose room is already set does nothing.
                if (clan != null && ChatRoomName != GetClanChatName(clan))
                {
                    // The current listener is stopped before the new room is started.
                    KillServer();
                    StartClanChat(CancellationToken, clan).FireAndForgetTask();
                    return;
                }
                else if (clan == null)
                {
                    OnClanLeft();
                }
            }
        }
        #endregion Events

        #region Helpers
        async Task StartClanChat(CancellationToken ct, Clan clan)
        {
            // The profile is told to route member events to this component before the room is
            // joined.
            World?.Profile?.GetUserComponent<PlayerProfileComponent>(FedId)?.StartListenClanChatForMemberEvents(this);
            ChatRoomName = GetClanChatName(clan);
            AutomaticSelfStart = true; // Plan exit to reset, nothing to connect to
            await StartListeningServerAsync(ct);
        }

        /// <summary>
        /// Tells the clan's room of a member event: the text is the event under the member
        /// events' tag, the names go in the message's properties.
        /// </summary>
        public async Task<bool> SentMemberEventMessage(Action<bool> callback, GameClanComponent.ClanChatMemberEvent member_event, string clan_name = "", string affected_id = "", string affected_name = "", string source_name = "", string rep_hero_id = "")
        {
            var properties = new CustomProperties();
            properties.AddOrReplace("ClanName", clan_name);
            properties.AddOrReplace("AffectedId", affected_id);
            properties.AddOrReplace("AffectedName", affected_name);
            properties.AddOrReplace("SourceName", source_name);
            properties.AddOrReplace("RepHeroId", rep_hero_id);
            // The text is the member event tag in brackets followed by the event's string form.
            bool sent = await SendMessage(CancellationToken, "[" + GameClanComponent.ClanMemberEventMsgTag + "]" + member_event, properties);
            callback?.Invoke(sent);
            return sent;
        }

        void OnClanLeft()
        {
            // Clearing the name means a later reload with any clan differs from it and restarts
            // the chat.
            ChatRoomName = string.Empty;
            AutomaticSelfStart = false;
            StopListeningTask();
        }
        #endregion Helpers
    }
}
