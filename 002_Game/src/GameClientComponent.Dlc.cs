/*
 * Handles the client's downloadable-content setup and the connection upkeep around it. HandleDlc
 * finds which content slot applies to this client, checks the content version, may ask the player
 * before downloading, then sets up search paths, marks the mandatory content done and completes
 * dlcTaskCompletionSource so anything waiting on it can go on. RefreshLink fills the argument
 * object sent when a link is refreshed, and it writes some preferences back as it goes.
 * EnsureLobbyLogin and UpdateRoom share the lazily created lobby on each ClientLink. Reconnect
 * drops the current server connections and connects again to TransactionServerLink, updating
 * ConnectedState.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System;
using System.IO;
using System.Text;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.Multiplayer;
using Ixtarex.OnlinePlatform.MatchMaking;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Logs;
using Connection = Ixtarex.Engine.Connection;

namespace Game
{
    public partial class GameClientComponent : ClientComponent
    {
        private async Task HandleDlc(ClientLink link, CancellationToken ct)
        {
            if (GameApplication.Instance.Args.UseDlc)
            {
                // The "chn" feature set is added and applied before the slot lookup, so it is in
                // place before any download starts.
                if (PlayerProfileWorldExt.IsChina(GameApplication.Instance.World, false))
                {
                    GameApplication.Instance.AddDefaultDLCFeatures("chn");
                    GameApplication.Instance.UpdateDLCFeatures();
                }

                var overridenDlcSlot = GameApplication.Instance.Settings.GetComponent<GameDebugAppPreferenceComponent>()?.OverrideDLCSlot;

                // Keeps retrying until a slot is known, either from storage or from the debug
                // override. With no storage service yet, each pass waits a second, and a
                // cancellation ends the wait.
                do
                {
                    StorageService storageService = World.Authentication.Session?.GetService<StorageService>();
                    if (storageService != null)
                    {
                        try
                        {
                            byte[] data = null;
                            var clientId = GameApplication.Instance.ClientId.Split(':');
                            var serverClientId = GameApplication.Instance.ServerClientId.Split(':');
                            // The storage key takes parts from two colon-separated ids: ClientId
                            // "a:b:c:d:e" with ServerClientId "x:y:z.server" gives
                            // "a:b:z:d:e_DLC". Ids with too few segments throw here, and that is
                            // caught below.
                            string fname = $"{clientId[0]}:{clientId[1]}:{serverClientId[2].Replace(".server", "")}:{clientId[3]}:{clientId[4]}_DLC";
                            using (var request = StorageApi.GetDataRequest(storageService.Session, "game:admin", "storage_ro", fname))
                            {
                                try
                                {
                                    var resp = await storageService.Session.Federation.SendRequest(request, ct);

                                    if (resp.StatusCode == System.Net.HttpStatusCode.OK)
                                    {
                                        data = await resp.Content.ReadAsByteArrayAsync();
                                    }
                                    else
                                    {
                                        // Any status other than OK, or any exception, falls back
                                        // to a second key built from the full ClientId.
                                        data = await storageService.GetData(GameApplication.Instance.ClientId + "_DLC", "storage_ro", "game:admin", ct);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    data = await storageService.GetData(GameApplication.Instance.ClientId + "_DLC", "storage_ro", "game:admin", ct);
                                }
                            }
                            var defaultDlcSlot = Encoding.UTF8.GetString(data);

                            // The first slot read is kept, and later passes only compare against
                            // it.
                            if (string.IsNullOrEmpty(dlcSlot))
                            {
                                dlcSlot = defaultDlcSlot;
                            }
                            else if (string.Compare(dlcSlot, defaultDlcSlot) == 0 || string.Compare(dlcSlot, overridenDlcSlot) == 0)
                            {
                                if (FlashEngine.Instance.DLCMandatoryCompleted)
                                {
                                    dlcTaskCompletionSource.TrySetResult(true);
                                    return;
                                }
                            }
                            else
                            {
                                var response = await World.GetGlobalComponent<HudComponent>().ShowQuestionPopup(
                                    World.Localization.FormatString("menu.settings_power_warning"), World.Localization.FormatString("menu.settings_power_warning_text"), "", "", false, 0);
                            }
                        }
                        catch (Exception ex) { }

                        // Exceptions inside the try are dropped and the loop runs again, so only
                        // cancellation leaves the method from here.
                        ct.ThrowIfCancellationRequested();
                    }
                    else
                    {
                        await Task.Delay(1000, ct);
                    }
                }
                while (string.IsNullOrEmpty(dlcSlot) && string.IsNullOrEmpty(overridenDlcSlot));

                if (!string.IsNullOrEmpty(overridenDlcSlot))
                {
                    dlcSlot = overridenDlcSlot;
                }

                await UnlimitedRetry(async () =>
                {
                    await World.Dlc.CheckVersion(ct);
                }, ct);
                ct.ThrowIfCancellationRequested();
                var requestInfos = World.Dlc.GetRequestInfos();
                if (requestInfos.TotalFiles != 0)
                {
                    bool result = false;
                    // An existing download session is resumed without asking the player again.
                    if (!World.Dlc.IsExistingSession())
                    {
                        // Only the first four units go through localization; the larger ones are
                        // literal abbreviations.
                        string[] sizeUnits = { "menu.common_byte_abbr", "menu.common_kilobyte_abbr",
                        "menu.common_megabyte_abbr", "menu.common_gigabyte_abbr",
                        "TB", "PB", "EB", "ZB", "YB" };
                        int order = 0;
                        decimal len = requestInfos.TotalInstallSize;
                        // The size is divided by 1024 until its rounded value is below 1000, and
                        // each step moves one unit up. For example, 1,572,864 bytes becomes 1536
                        // and then 1.5, with order 2, so it shows as "1.5" with the megabyte key.
                        while (Math.Round(len, 1) >= 1000)
                        {
                            len = len / 1024;
                            order++;
                        }

                        result = await World.GetGlobalComponent<HudComponent>().ShowQuestionPopup(
                               World.Localization.FormatString("menu.dlc_warning_wifi_title"),
                               World.Localization.FormatString("android.dlc_warning_wifi_body_and",
                               string.Format("{0:n1} {1}", len, World.Localization.FormatString(sizeUnits[order]))),
                               World.Localization.FormatString("menu.dlc_warning_wifi_btn_nowifi"),
                               World.Localization.FormatString("android.dlc_warning_wifi_btn_wifi_and"),
                               false, 2);
                    }
                    else
                    {
                        result = true;
                    }

                    await UnlimitedRetry(async () =>
                    {
                        // When result is false, no download starts, and execution still goes on to
                        // the setup steps below.
                        if (result)
                            await World.Dlc.StartAsyncDownload(ct);
                    }, ct);
                }

                // These steps run whether or not any files were requested. The search path is set
                // before the completion flag and signal, so waiters resume with paths already in
                // place.
                GameApplication.Instance.SetupDlcSearchPath();
                FlashEngine.Instance.DLCMandatoryCompleted = true;
                dlcTaskCompletionSource.TrySetResult(true);
                World.Audio.LoadPacks();
            }
        }

        /// <summary>
        /// Always returns true after adding entries to args. Each entry is added by key, so args
        /// must not already hold any of these keys.
        /// </summary>
        private async Task<bool> RefreshLink(JObject args, Connection connection)
        {
            GameDebugAppPreferenceComponent settings = GameApplication.Instance.Settings.GetComponent<GameDebugAppPreferenceComponent>();
            if (World.Headless)
            {
                settings.SkipTutorial = true;
            }
            // A "PTRU" file in the data path turns PTRU mode on and skips the tutorial. Without
            // it, IsPTRU is cleared on each refresh.
            if (TalrolinStream.Exists(Path.Combine(GameApplication.Instance.DataPath, "PTRU")))
            {
                settings.IsPTRU = true;
                settings.SkipTutorial = true;
                if (SaveStream.Exists("PTRUSwitchProfile"))
                {
                    // The stored credentials are read once, and then the file is overwritten with
                    // an empty string. Later refreshes still find the file, but read empty text.
                    settings.PTRUCredToImport = SaveStream.ReadAllText("PTRUSwitchProfile");
                    using (var ss = SaveStream.OpenWrite("PTRUSwitchProfile"))
                    {
                        ss.Write("");
                    }
                }
            }
            else
            {
                settings.IsPTRU = false;
            }

            var dap = settings?.DumpToJObject();
            if (dap != null)
            {
                args.Add("dap", dap);
                // ResetProfile is cleared only after the dump has captured it, so the reset
                // request goes out in this one refresh and is saved as off afterwards.
                if (settings.ResetProfile)
                {
                    settings.ResetProfile = false;
                    AppPreferences.SavePreferences();
                }
            }
            // Preferences are saved only when the session's device id differs from the stored one.
            if (settings.DeviceId != connection.Session.DeviceId)
            {
                settings.DeviceId = connection.Session.DeviceId;
                AppPreferences.SavePreferences();
            }

            if (IsInMultiplayerGame)
            {
                // Only the transaction server link receives a starting level path. Every
                // multiplayer refresh carries the IsInMultiplayerGame flag.
                if (IsCurrentLinkTransactionServer)
                {
                    string defaultLevel = World.GetGlobalComponent<TutorialComponent>().GetDefaultLevel();
                    args.Add("CurrentLevelPath", defaultLevel);
                }

                args.Add("IsInMultiplayerGame", true);
            }
            else
            {
                var synchronizationComp = World.Synchronization as GameSynchronizationComponent;

                // After the first connection, the refresh is marked as a reconnect and carries the
                // current level's path and id.
                if (!isFirstTime)
                {
                    args.Add("IsReconnect", true);
                    args.Add("CurrentLevelPath", synchronizationComp.CurrentLevelInfo.LevelPath);
                    args.Add("CurrentLevelPathId", synchronizationComp.CurrentLevelInfo.Id);
                }
            }

            if (MultiplayerComponent.ReduceBotFillingWait)
                args.Add("ReduceBotFillingWait", "");

            PlayerProfileSceneExtension.TS_GetMainProfile(World);
            // Makes the method yield once before it returns, even though everything before it runs
            // synchronously.
            await Task.Yield();

            return true;
        }

        private async Task EnsureLobbyLogin(ClientLink link, CancellationToken ct = default(CancellationToken))
        {
            // A default token is replaced by the component's own CancellationToken. UpdateRoom
            // does the same.
            if (ct == default(CancellationToken))
            {
                ct = CancellationToken;
            }

            // An existing lobby is reused as it is. Only a missing lobby is created and logged in.
            if (link.Lobby == null)
            {
                link.Lobby = new Lobby(Authentication.Session);
                try
                {
                    await link.Lobby.Login(link.Room.LobbyHost, link.Room.LobbyPort, link.Room.Owner, ct);
                }
                catch
                {
                    // The lobby is cleared before rethrowing, so the next call tries a fresh login
                    // instead of reusing a half-initialised lobby.
                    link.Lobby = null;
                    throw;
                }
                ct.ThrowIfCancellationRequested();
            }
        }

        public async Task UpdateRoom(ClientLink link, Dictionary<string, object> updateRoomInfo, CancellationToken ct = default(CancellationToken))
        {
            if (ct == default(CancellationToken))
            {
                ct = CancellationToken;
            }

            await EnsureLobbyLogin(link, ct);

            try
            {
                await link.UpdateRoom(updateRoomInfo, ct);
            }
            catch (Exception ex)
            {
                // AnubisRequestFailedException is swallowed, so that failure leaves the room
                // unchanged without any error reaching the caller. Any other exception propagates.
                if (!(ex is AnubisRequestFailedException))
                {
                    throw ex;
                }
            }
        }

        private async Task DelayedKill(int delay, string reason)
        {
            await Task.Delay(delay);
            // Because the method is async, the exception is stored in the returned Task and
            // reaches only code that awaits or inspects it.
            throw new KillAppException(reason);
        }

        private async Task<ResultWithException> Reconnect()
        {
            // Stays false when reconnection is not allowed or there is no transaction server link,
            // so in those cases nothing is torn down.
            var connected = new ResultWithException(false);

            if (!AllowReconnection)
            {
                return connected;
            }

            if (TransactionServerLink != null)
            {
                ConnectedState = ClientConnectedState.Reconnecting;

                try
                {
                    reconnectingToServer = true;
                    DisconnectFromServers();
                    // The socket error flag is reset after disconnecting and before connecting, so
                    // the new attempt starts clean.
                    socketError = false;
                    connected = await Connect(TransactionServerLink, CancellationToken);
                }
                finally
                {
                    // If Connect throws, connected is still false, so the state becomes
                    // Disconnected and the exception continues to the caller.
                    ConnectedState = (bool)connected ? ClientConnectedState.ConnectedToServer : ClientConnectedState.Disconnected;
                    reconnectingToServer = false;
                }
            }

            return connected;
        }
    }
}
