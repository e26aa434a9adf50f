/*
 * Joins a client-side guild-war chat room named after the player's clan id and keeps it in step
 * with the player's clan. On init, and only off the server with a session, it fetches the user's
 * clan component, subscribes to its ClanReloaded event and starts listening if a clan is already
 * set. Reload events either move to the new clan's room or stop listening when the clan is gone.
 * Destroy unsubscribes and unregisters from the player profile. The cached clanComponent field can
 * also be read and written by token through IFastAccess.
 */
using System;
using System.Runtime.CompilerServices;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text;
using global::System.Diagnostics;
using global::System.Threading;
using global::System.Threading.Tasks;
using global::Ixtarex.Engine;
using global::Ixtarex.OnlinePlatform;
using global::Ixtarex.OnlinePlatform.UsernameView;
using static global::Ixtarex.Util.Json;
using global::Ixtarex.Aspects;
using global::Ixtarex.Sequences;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Game
{
    public class GameGuildwarChatComponent : GameChatComponent, global::Ixtarex.Aspects.IFastAccess
    {
        ClanComponent clanComponent;
        private static Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        protected override async Task InitAsync(CancellationToken ct)
        {
            await base.InitAsync(ct);
            if (!SceneExtentions.IsServer(World) && Session != null)
            {
                // Kept in a field so OnDestroy can later remove the ClanReloaded handler.
                clanComponent = await World.Clan.GetUserComponentAsync<ClanComponent>(Session.FedId, ct);
                if (clanComponent != null)
                {
                    clanComponent.ClanReloaded += OnClanReloaded;
                    if (clanComponent.HasClan)
                        await StartChat(ct, clanComponent.Clan);
                }
            }
        }
        private string GetChatName(Clan clan)
        {
            // For clan id 42 this yields "42_Guildwar", which OnClanReloaded compares with
            // ChatRoomName to detect a clan change.
            return string.Format("{0}_Guildwar", clan.Id);
        }
        private void OnClanReloaded(ClanComponent sender, Clan clan)
        {
            if (World.IsServer == false)
            {
                // A reload of the same clan leaves the room untouched, while a different clan's
                // name no longer matches, so the running listener is killed before restarting on
                // the new room.
                if (clan != null && ChatRoomName != GetChatName(clan))
                {
                    KillServer();
                    // The event handler is synchronous, so the restart is fired without awaiting
                    // and uses the component's own cancellation token.
                    MoreAsync.FireAndForgetTask(StartChat(CancellationToken, clan), "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Online\\GameClanChatComponent.cs", "OnClanReloaded", 122);
                }
                else if (clan == null)
                {
                    OnClanLeft();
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
            // Each step of the profile lookup is null-conditional, so a missing world, profile or
            // component skips unregistering.
            if (FedId.IsValid)
                World?.Profile?.GetUserComponent<PlayerProfileComponent>(FedId)?.StopListenClanChatForGuildwar(this);
        }
        private async Task StartChat(CancellationToken ct, Clan clan)
        {
            // The profile component is registered before the room name is set and listening
            // begins.
            World?.Profile?.GetUserComponent<PlayerProfileComponent>(FedId)?.StartListenClanChatForGuildwar(this);
            ChatRoomName = GetChatName(clan);
            // Turned back to false by OnClanLeft.
            AutomaticSelfStart = true;
            await StartListeningServerAsync(ct);
        }
        private void OnClanLeft()
        {
            // An empty name never equals a clan room name, so a later reload with a clan always
            // restarts the chat.
            ChatRoomName = string.Empty;
            AutomaticSelfStart = false;
            StopListeningTask();
        }
        /// <summary>
        /// A level above zero hands the write to the base class with the level lowered by one;
        /// token 1 is clanComponent and any other token throws.
        /// </summary>
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { if (level > 0) { base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value); return; } switch (token) { case 1: this.clanComponent = (Ixtarex.Engine.ClanComponent)value; break; default: throw new global::Ixtarex.Aspects.FastAccessException(token); } }
        object global::Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level) { if (level > 0) { return base.__n7e112281d370f3d69a0cd4d1(token, level - 1); } switch (token) { case 1: return this.clanComponent; default: throw new global::Ixtarex.Aspects.FastAccessException(token); } }
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.Synchronized)]
        protected new static int __n7dc579d22ecb15f43fb212af(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            // Built lazily under the synchronized attribute, holding a single entry for
            // clanComponent.
            if (__FastAccessMap == null) __FastAccessMap = new Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>(1) { { new global::Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.GameGuildwarChatComponent", "clanComponent"), 1 } };
            // Unknown keys go to GameChatComponent with level plus one; a found token carries the
            // level in bits 24 and up, so token 1 at level 1 becomes 16777217.
            int token; if (!__FastAccessMap.TryGetValue(fastTokenKey, out token)) { token = Game.GameChatComponent.__n7dc579d22ecb15f43fb212af(fastTokenKey, level + 1); } else token |= level << 24; return token;
        }
    }
}
