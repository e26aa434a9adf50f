using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game
{
	public partial class MultiplayerComponent
	{
		/// <summary>
		/// Raised on a client at the match's moments that the analytics follow (start, end).
		/// </summary>
		public event EventHandler<ClientMobaInteractionEventArgs> ClientMobaInteractionEvent;

		/// <summary>
		/// The lobby waits for its players to join, for the grace delay.
		/// </summary>
		private void InitWaitingForPlayersState()
		{
			pendingWaitingForPlayersStateChangeTokenSource?.Cancel();
			matchmakingComp.CurrentLobbyState = GameMatchmakingComponent.MultiplayerLobbyState.WaitingForPlayers;
			CurrentLobbyStateEndTime = DateTime.UtcNow.AddMilliseconds(GraceDelayTimeToJoinRoom);
		}

		/// <summary>
		/// A co-op match waits for its party like a MOBA lobby; its players are never rolled back.
		/// </summary>
		private void InitCoopMode()
		{
			InitWaitingForPlayersState();
		}

		/// <summary>
		/// A custom MOBA match stays in its lobby until its owner starts it.
		/// </summary>
		private void InitCustomMobaMatch()
		{
			matchmakingComp.CurrentLobbyState = GameMatchmakingComponent.MultiplayerLobbyState.MOBACustomMatchLobby;
			CurrentLobbyStateEndTime = DateTime.MaxValue;
		}

		/// <summary>
		/// A player left before the match started: the bots and the players who are gone (or not
		/// in the given lobby state) are removed and the lobby waits for players again.
		/// </summary>
		private async Task RollbackToWaitingForPlayers(UserLobbyState state)
		{
			isRollingBackToWaitingForPlayers = true;
			try
			{
				await RemoveAllInvalidPlayers(state);
				InitWaitingForPlayersState();
			}
			finally
			{
				isRollingBackToWaitingForPlayers = false;
			}
		}

		/// <summary>
		/// Every player runs the level: the match's pre-start goes to all of them.
		/// </summary>
		private void PreStartGame()
		{
			OnAllPlayersRunning?.Invoke(this, EventArgs.Empty);
			BroadcastPreStartMultiplayerGame(IsInBeginnerMode);
		}

		/// <summary>
		/// The player's selected hero, spawned by the party spawner of the player's faction.
		/// </summary>
		private void SpawnCharacterForPlayer(PlayerComponent player)
		{
			PlayerPartySpawnerComponent spawner = World.EnumerateActiveComponents<PlayerPartySpawnerComponent>().FirstOrDefault(x => x.PartyFaction == player.Faction);
			if (spawner == null || string.IsNullOrEmpty(player.SelectedHeroId))
				return;

			CharacterSpawnInfo spawnInfo = CharacterSpawnInfo.CreateSpawnInfo(player.SelectedHeroId, player.SelectedHeroStar, player.SelectedHeroLevel,
				new List<GearInstance>(), new Dictionary<SkillComponent.SkillHudPositionId, int>(), null, 0, player.UniqueID, player.FedId, !player.IsBot, null);
			player.CharacterObject = spawner.SpawnPlayerCharacter(spawnInfo, true, player.PlayerName)?.GameObject;
		}

		/// <summary>
		/// A player's character gets the mode's summoner skill: the recall in MOBA, the revive in
		/// co-op.
		/// </summary>
		public void AddSummonerSkills(CharacterComponent character)
		{
			string template = gameplayComp?.GameMode == GameMode.MOBA ? MOBARecallSkillTemplate
				: gameplayComp?.GameMode == GameMode.COOP ? COOPReviveSkillTemplate
				: null;
			if (!string.IsNullOrEmpty(template))
				character.GameObject.AddGameObjectFromFile(template, name: null);
		}

		/// <summary>
		/// The client joins again a match in progress: its synchronization starts again, and the
		/// game's packets wait for the first synchronized frame.
		/// </summary>
		public void ReconnectToInProgressGame()
		{
			isReconnect = true;
			CanProcessSynchronizationPacket = false;
			World.GetGlobalComponent<GameSynchronizationComponent>().StartSynchronization(true, null);
		}

		/// <summary>
		/// A client that processed its first synchronized frame asks the server for the whole
		/// state of the match.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Server | RemoteAttribute.Permission.Client, true, false)]
		public void RequestInitialSynchronization(RemoteSource source = null)
		{
			if (this.RemoteCall(true).CheckAndInvoke())
				return;

			InitialSynchronizationRequested?.Invoke(InitialSyncronizationType.All, source);
		}
	}
}
