namespace Game
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.OnlinePlatform;
	using Ixtarex.Sequences;
	using Ixtarex.Util;
	using Newtonsoft.Json.Linq;

	/// <summary>Client component for communication with the multiplayer match lobby</summary>
	public partial class GameClientComponent : ClientComponent, IFastAccess
	{
		/// <summary>Attempt to find and join a match.</summary>
		/// <param name="teamReplayId">If available, it will be passed to the lobby in order to match the team which played the lobby's game replay.</param>
		/// <param name="callback">Callback to get automatch response.</param>
		/// <param name="ct">Cancellation token used to cancel the automatch operation.</param>
		public async Task StartAutomatch(string teamReplayId, Action<UserInterfaceRequestResponse> callback, CancellationToken ct)
		{
			// The cached hero list is cleared so that the room polling loop fetches it again for
			// the new game mode. It refetches whenever the list is empty.
			this.World.GetGlobalComponent<MultiplayerComponent>()?.AvailableHeroesUniqueId?.Clear();
			this.currentAutomatchState = AutoMatchState.Matchmaking;
			UserInterfaceRequestResponse requestResponse = new UserInterfaceRequestResponse();
			requestResponse.Status = UserInterfaceRequestResponse.RequestStatus.Success;
			try
			{
				// Reset lobby link in case there is one still available
				this.GameplayServerLink.Lobby = null;

				this.GameplayServerLink.Settings.AnubisCommand = ClientComponent.AnubisCommand.JoinRoom;
				this.GameplayServerLink.Settings.RoomUser = this.GameplayServerLink.Room?.Members.FirstOrDefault(x => x.FedId == this.Authentication.Session.FedId);
				this.AutomatchStopByUser = false;

				if (this.CurrentGameMode == GameMode.MOBA && this.currentAutomatchState == AutoMatchState.Matchmaking)
				{
					this.ClientMobaInteractionEvent?.Invoke(this, "Matchmaking");
				}

				if (this.GameplayServerLink.Settings.RoomUser == null)
				{
					// This is a fallback user for when the player is not yet a member of the
					// current room, or when there is no room.
					this.GameplayServerLink.Settings.RoomUser = this.MakePrivateMatchUser(null);
				}

				this.GameMatchmaking.MyLobbyState = UserLobbyState.Undefined;
				this.GameMatchmaking.CurrentLobbyState = GameMatchmakingComponent.MultiplayerLobbyState.SearchingForMatch;
				if (this.GameplayServerLink.TeamRoom != null && this.GameplayServerLink.IsTeamRoomOwner)
				{
					bool teamClosed = false;
					// The close request is repeated until the server reports "_closed" as 1. Any
					// exception, including cancellation, leaves the loop, and matchmaking then
					// continues without confirmation that the team room closed.
					while (!teamClosed)
					{
						try
						{
							JObject updateJsonClose = new JObject();
							updateJsonClose["_closed"] = 1;
							updateJsonClose["_lobbyType"] = this.CurrentLobbyType.ToString();
							await this.UpdateTeamRoom(this.GameplayServerLink, updateJsonClose, ct);
							// A cancellation thrown here is caught by the inner catch and only
							// ends the loop. The token is checked again after Automatch.
							ct.ThrowIfCancellationRequested();
							teamClosed = this.GameplayServerLink.TeamRoom.GetAttributeOrDefault<int>("_closed", 0) == 1;
						}
						catch (Exception)
						{
							break;
						}
					}
				}

				JObject merged = null;
				if (this.GameplayServerLink.TeamRoom == null)
				{
					merged = JObject.FromObject(new { UserID = this.GameplayServerLink.Id });
				}
				else
				{
					merged = JObject.FromObject(new { UserID = this.GameplayServerLink.Id, TeamID = this.GameplayServerLink.TeamRoom.Id });
				}

				merged.Add("_gameMode", this.CurrentGameMode.ToString());
				if (this.CurrentGameMode == GameMode.COOP)
				{
					merged.Add("_difficulty", this.MultiplayerDifficulty.ToString());
				}
				if (OverrideMatchmakingServerId)
				{
					merged.Add("_localserverid", GameApplication.Instance.DeviceId);
				}
				if (MultiplayerComponent.UseDebugRemoteServerFlow)
				{
					merged.Add("_useDebugFlow", true);
				}
				if (MultiplayerComponent.DebugLevelIndex > 0)
				{
					merged.Add("_debugLevelIndex", MultiplayerComponent.DebugLevelIndex);
				}

				if (this.CurrentLobbyType == LobbyType.MobaCustom)
				{
					merged.Add("_useMobaCustomLobby", true);

					// Add the teamowner fedid for team ID's so that we don't get blocked
					if (this.GameplayServerLink.TeamRoom != null)
						merged.Add("_gameid", this.GameplayServerLink.TeamRoom.Owner.FedId.ToString() + DateTime.UtcNow.Ticks);
					// Also handles the creation of partyid
					else
						merged.Add("_gameid", this.Authentication.Session.FedId.ToString() + DateTime.UtcNow.Ticks);
				}

				if (!string.IsNullOrEmpty(teamReplayId))
				{
					merged.Add("_teamreplayid", teamReplayId);
					this.GroupPlayCoopReplayAutomatchStarted?.Invoke(this, null);
				}

				if (!string.IsNullOrEmpty(COOPModeComponent.DebugCOOPPresetID))
				{
					merged.Add("_cooppresetid", COOPModeComponent.DebugCOOPPresetID);
				}

				// The flags added above travel in the single automatch payload. UserID is always
				// present, and TeamID is present only when a team room exists.
				await this.Automatch(this.GameplayServerLink, merged, ct);

				ct.ThrowIfCancellationRequested();

				// Connect to lobby.
				this.currentAutomatchState = AutoMatchState.ConnectingToLobby;
				await this.ConnectToLobby(this.GameplayServerLink, ct);
				// You are now connected
				this.currentAutomatchState = AutoMatchState.MatchJoined;
				ct.ThrowIfCancellationRequested();

				this.OnAutomatchJoined?.Invoke(this, new UIRoomInfo(this.GameplayServerLink.Room, this.World));

				if (!string.IsNullOrEmpty(teamReplayId))
				{
					this.GroupPlayCoopReplayAutomatchFound?.Invoke(this, this.GameplayServerLink.IsRoomOwner);
				}

				// Invite info and the Connected lobby state apply only to Coop and MobaCustom
				// lobbies; a MOBA match's room is polled too.
				if (this.CurrentLobbyType == LobbyType.Coop || this.CurrentLobbyType == LobbyType.MobaCustom)
				{
					this.StartGetAutomatchRoomInfo();

					this.SetInviteRoomInfo();

					this.GameMatchmaking.MyLobbyState = UserLobbyState.Connected;
				}
				else if (this.CurrentLobbyType == LobbyType.Moba)
				{
					// A MOBA match is found, ready and picked in the lobby's room.
					this.StartGetAutomatchRoomInfo();
				}

				// Wait until owner team has started the automatch
				if (this.GameplayServerLink.TeamRoom != null && this.GameplayServerLink.IsTeamRoomOwner)
				{
					bool teamStarted = false;
					// The owner marks the team room as started and retries until the server echoes
					// "_started" as 1. As with closing, any exception ends the retries.
					while (!teamStarted)
					{
						try
						{
							await this.UpdateTeamRoom(this.GameplayServerLink, JObject.FromObject(new { _started = 1 }), ct);
							ct.ThrowIfCancellationRequested();
							teamStarted = this.GameplayServerLink.TeamRoom.GetAttributeOrDefault<int>("_started", 0) == 1;
						}
						catch (Exception)
						{
							break;
						}
					}
				}

				// Stop getting team room info 
				await this.StopGetGroupPlayTeamRoomInfo(ct);
			}
			catch (Exception ex)
			{
				// Cancellation is reported to the caller as Timeout, and every other failure is
				// reported as Failure.
				if (ex is OperationCanceledException)
				{
					requestResponse.Status = UserInterfaceRequestResponse.RequestStatus.Timeout;
				}
				else
				{
					requestResponse.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
				}

				this.GameMatchmaking.CurrentLobbyState = GameMatchmakingComponent.MultiplayerLobbyState.None;

				// Send an event to report something wrong
				TrackingManager.TrackOnlineConnectivity(ConnectivityType.Local, ConnectivityStatus.Failure, "Initial Matchamking error");
			}
			finally
			{
				// Once everything is done, run callback
				callback?.Invoke(requestResponse);
				// The callback always runs before the error event. The error event is not raised
				// when the user stopped automatch themselves.
				if (requestResponse.Status != UserInterfaceRequestResponse.RequestStatus.Success)
				{
					if (this.AutomatchStopByUser == false)
					{
						this.GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.MatchmakingRequestFailed);
					}
				}
			}
		}

		/// <summary>Gets a list containing the available characters for the current player in the supplied game mode.</summary>
		/// <param name="gameMode">
		/// <para>
		/// The <see cref="GameMode" /> for the list of characters. Expected values are
		/// </para>
		/// <list type="bullet">
		/// <item><term><see cref="GameMode" />.COOP</term></item>
		/// <item><term><see cref="GameMode" />.MOBA</term></item>
		/// <item><term><see cref="GameMode" />.LEAGUE</term></item>
		/// </list>
		/// <para>
		/// The characters are queried from the game server when the request should be invoked remotely,
		/// otherwise they are computed from the player's profile.
		/// </para>
		/// </param>
		/// <param name="source">
		/// The <see cref="RemoteSource" /> for the player as returned from
		/// <see cref="RemoteClient.QueryRemoteSource(string)" />
		/// </param>
		/// <param name="ct">A <see cref="CancellationToken" /></param>
		/// <returns>A <see cref="List{T}" /> with champion IDs.</returns>
		public async Task<List<String>> GetAvailableHeroesForPlayer(GameMode gameMode, CancellationToken ct, RemoteSource source = null)
		{
			var request = this.RemoteRequest();
			if (request.ShouldInvoke)
			{
				// The remote path returns the server's list directly and skips the profile logic
				// below.
				var result = await request.InvokeAsync(gameMode, ct);
				return (List<String>)result;
			}

			try
			{
				PlayerProfileComponent playerProfile = null;
				if (source != null)
				{
					playerProfile = this.World.GetProfileComponent(source.FedId);
				}

				// The profile is only looked up when a source is given.
				playerProfile.RefreshCoopLockedChampionList();

				var championIDs = new List<String>();
				try
				{
					// we want all the champions the player has so that team composition can be validated
					// server also uses the player's data to determine which ones are available in practice.
					if (playerProfile != null)
					{
						GameDatabase db = this.World.GetGameDatabase();
						// For MOBA, owned heroes are filtered by MOBACompatible. For other modes
						// they are filtered by CanBeUsedInCombat.
						championIDs = playerProfile.Heroes.Where(x => gameMode == GameMode.MOBA ? db.GetHeroData(x.HeroID).MOBACompatible : db.GetHeroData(x.HeroID).CanBeUsedInCombat).Select(x => { return x.HeroID; }).ToList();
						if (gameMode == GameMode.MOBA)
						{
							if (playerProfile.HasAllMobaChampionsSubscription())
							{
								// A subscription replaces the owned list with every eligible
								// database hero, owned or not.
								championIDs = db.Heroes.Where(
									x => x.MOBACompatible
									&& !x.Family.Contains("Kyo Kusanagi")
									&& !x.Family.Contains("Mai Shiranui")
									&& x.CanBeAcquired
									&& !x.DebugHero
									&& x.Awakened).Select(x => { return x.HeroID; }).ToList();
							}
							else
							{
								// Without a subscription, rotation champions are appended. The
								// player's own rotation is preferred, and the game server's
								// rotation is used otherwise.
								if (playerProfile.HasAnyChampionInRotation())
								{
									championIDs.AddRange(playerProfile.GetChampionsInRotation());
								}
								else
								{
									var gameServer = this.World.Server as GameServerComponent;
									championIDs.AddRange(gameServer.GetChampionsInRotation());
								}
							}
						}
					}
				}
				catch (Exception)
				{ }

				// This point is reached when either the player profile couldn't be found or no eligible characters were found based on the conditions
				return championIDs;
			}
			catch (Exception)
			{ }

			// This point is reached when the player profile wasn't found
			return new List<String>();
		}

		private async Task GetAutomatchRoomInfo(CancellationToken ct)
		{
			using (var context = GameApplication.Instance.Context.Scope())
			{
				// Polling stops when either the component's token or the caller's token is
				// cancelled.
				using (CancellationTokenSource getCoopRoomInfoCancelToken = CancellationTokenSource.CreateLinkedTokenSource(this.CancellationToken, ct))
				{
					CancellationToken cancel = getCoopRoomInfoCancelToken.Token;
					do
					{
						try
						{
							await this.GameplayServerLink.GetRoomInfo(cancel);
						}
						catch (Exception ex)
						{
							try
							{
								this.QuitMultiplayerLobby(false);
								// A socket failure is reported as a disconnect. Other failures are
								// reported as an idle disband, unless the user stopped automatch.
								if (ex is System.Net.Sockets.SocketException)
								{
									this.GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.DisconnectFromMatchLobby);
								}
								else if (!this.AutomatchStopByUser)
								{
									this.GroupPlayRoomError?.Invoke(this, GroupPlayErrorType.IdleDisbandRoom);
								}
							}
							catch { }
							// Any failed poll quits the lobby and ends polling for good.
							break;
						}

						// The loop exits right after a poll if cancellation arrived during the
						// request.
						if (cancel.IsCancellationRequested)
							break;

						if (this.GameplayServerLink.Room != null)
						{
							this.ProcessInvitationQueue();
							MultiplayerComponent multiplayerComponent = this.World.GetGlobalComponent<MultiplayerComponent>();

							// The hero list is fetched only while it is missing or empty, so
							// normally once per automatch.
							if (multiplayerComponent != null && (multiplayerComponent.AvailableHeroesUniqueId == null || multiplayerComponent.AvailableHeroesUniqueId.Count == 0))
							{
								multiplayerComponent.AvailableHeroesUniqueId = await this.GetAvailableHeroesForPlayer(this.CurrentGameMode, cancel);
							}

							// Check if the room is valid, team room may have already been destroyed by owner but this room is still valid
							if (this.GameplayServerLink.Room.GetMember(this.Authentication.Session.FedId) == null)
							{
								// This shouldn't be possible unless the anubis team message received isn't associated with the correct room
								this.QuitMultiplayerLobby(false);
								this.GroupPlayRoomError?.Invoke(this,GroupPlayErrorType.PlayerKicked);
							}
							else
							{
								this.GameMatchmaking.DispatchAnubisLobbyUpdatedEvent(this.GameplayServerLink.Room);

								// The first successful poll moves the lobby out of the searching
								// state. MobaCustom lobbies go to the custom match lobby, and
								// every other lobby type but a MOBA match (its room finds the
								// match) goes to character selection.
								if (this.GameMatchmaking.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.SearchingForMatch)
								{
									if (this.CurrentLobbyType == LobbyType.MobaCustom)
									{
										this.GameMatchmaking.CurrentLobbyState = GameMatchmakingComponent.MultiplayerLobbyState.MOBACustomMatchLobby;
									}
									else if (this.CurrentLobbyType != LobbyType.Moba)
									{
										this.GameMatchmaking.CurrentLobbyState = GameMatchmakingComponent.MultiplayerLobbyState.CharacterSelection;
									}
								}

								if (this.GameplayServerLink.Room.GameStarted)
								{
									// The game launches only when the lobby state matches the game
									// mode: character selection for COOP, or for MOBA the custom match
									// lobby or a match's champion selection once every player confirmed
									// a champion.
									if ((this.GameMatchmaking.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.CharacterSelection && this.CurrentGameMode == GameMode.COOP) ||
										(this.GameMatchmaking.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.MOBACustomMatchLobby && this.CurrentGameMode == GameMode.MOBA) ||
										(this.GameMatchmaking.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.ChampionSelection && this.CurrentGameMode == GameMode.MOBA &&
											this.GameMatchmaking.LobbyPlayers.All(x => x.LobbyState == UserLobbyState.ChampionSelected)))
									{
										// This guard keeps repeated polls of a started room from
										// launching the match twice.
										if (!isLaunchingGame)
										{
											this.StartGameServerConnection?.Invoke(this, null);

											// Change the AnubisCommand for the local connection since the game server can still try to send a ConnectToGameServer while in the lobby
											this.GameplayServerLink.Settings.AnubisCommand = ClientComponent.AnubisCommand.JoinRoom;

											// The match start uses the component token rather than
											// the polling token, so stopping the polling on the
											// next line does not cancel the launch.
											MoreAsync.FireAndForgetTask(this.StartMultiplayerMatch(this.CancellationToken));
											// The lobby's screens hear of the launch (launching state) in the room's last update.
											this.GameMatchmaking.DispatchAnubisLobbyUpdatedEvent(this.GameplayServerLink.Room);
											this.StoptGetAutomatchRoomInfo();
										}
									}
								}
							}
						}

						// The delay is not cancellable. Cancellation is noticed at most one delay
						// later, in the loop condition.
						await Task.Delay(delayToDetectInternetConnectionMS);
					}
					while (!cancel.IsCancellationRequested);
				}
			}
		}

		private async Task ConfirmChampionSelection()
		{
			try
			{
				GameMatchmakingComponent.ChampionSelectionState currentSelection = await this.GameMatchmaking.ConfirmChampionSelection(this.GameplayServerLink, this.CancellationToken);

				// Valid marks the player as Ready. Error shows nothing. Any other state shows a
				// popup, but only while the lobby is still in character selection.
				if (currentSelection == GameMatchmakingComponent.ChampionSelectionState.Valid)
				{
					this.GameMatchmaking.MyLobbyState = UserLobbyState.Ready;
				}
				else if (currentSelection != GameMatchmakingComponent.ChampionSelectionState.Error && this.GameMatchmaking.CurrentLobbyState == GameMatchmakingComponent.MultiplayerLobbyState.CharacterSelection) // Display an error 
				{
					// Automatch can potentially end while the validation is in progress.
					// Disable the error popup if that happens
					var mobaCondition = currentSelection == GameMatchmakingComponent.ChampionSelectionState.MobaInvalid;
					// MobaInvalid selects the 5v5 eligibility text. Other states select the
					// duplicate-champion text.
					var hudComponent = this.World.GetGlobalComponent<HudComponent>();
					hudComponent.OnShowErrorPopup?.Invoke(
						this.World.Localization.FormatString(mobaCondition ? "Champion Not Eligible" : "hud.mobahud_character_selection_no_duplicate_title"),
						this.World.Localization.FormatString(mobaCondition ? "!This Champion is not eligible for 5v5." : "hud.mobahud_character_selection_no_duplicate"),
						false,
						new List<HudComponent.ButtonAction>() { new HudComponent.ButtonAction() { TextId = "menu.common_btn_ok", Callback = (r) => { } } },
						null,
						true
					);
				}
			}
			catch (Exception)
			{ }
		}
	}
}
