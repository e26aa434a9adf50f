using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Game
{
	// The private matches' rooms as the test lobby screens use them: the rooms of the lobby
	// listed, one created, joined, read again and left; each answer reaches the screens through
	// the room events (OnRoomListReady, OnRoomCreated, OnRoomJoined, OnRoomReady).
	public partial class GameClientComponent
	{
		private CancellationTokenSource privateRoomsTokenSource;

		CancellationToken PrivateRoomsToken()
		{
			if (privateRoomsTokenSource == null)
				privateRoomsTokenSource = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken);
			return privateRoomsTokenSource.Token;
		}

		/// <summary>
		/// The player as a private match's member: its group play entry, on the team with fewer
		/// players.
		/// </summary>
		private RoomUser MakePrivateMatchUser(Room room)
		{
			var user = MakeGroupPlayUser(room);
			user["team"] = FindTeamWithLowestPlayerCount(room);
			user["privateMatchTeam"] = user["team"];
			user["privateMatchEntry"] = user["_entry"];
			return user;
		}

		public void NativeGetPrivateMatchRoomsList()
		{
			MoreAsync.FireAndForgetTask(GetPrivateMatchRoomsList(PrivateRoomsToken()));
		}

		async Task GetPrivateMatchRoomsList(CancellationToken ct)
		{
			List<UIRoomInfo> rooms = new List<UIRoomInfo>();
			try
			{
				rooms = (await GameplayServerLink.FindRooms(ct)).Select(x => new UIRoomInfo(x, World)).ToList();
			}
			catch (OperationCanceledException)
			{
				return;
			}
			catch (Exception)
			{
			}
			OnRoomListReady?.Invoke(this, rooms);
		}

		/// <summary>
		/// The screens left the list of rooms: the requests still under way stop.
		/// </summary>
		public void NativeOnQuitPrivateMatchRoomsList()
		{
			MoreAsync.CancelAndDispose(ref privateRoomsTokenSource);
		}

		/// <summary>
		/// A private room of the player's (options: the room's extra settings, none by default).
		/// </summary>
		public void NativeCreatePrivateRoom(object options)
		{
			MoreAsync.FireAndForgetTask(CreatePrivateRoom(options, PrivateRoomsToken()));
		}

		async Task CreatePrivateRoom(object options, CancellationToken ct)
		{
			UIRoomInfo created = null;
			try
			{
				foreach (var property in options?.GetType().GetProperties() ?? new System.Reflection.PropertyInfo[0])
					GameplayServerLink.Settings.RoomInfo[property.Name] = property.GetValue(options);
				GameplayServerLink.Settings.RoomUser = MakePrivateMatchUser(null);
				await GameplayServerLink.CreateRoom(ct);
				await EnsureLobbyLogin(GameplayServerLink, ct);
				created = new UIRoomInfo(GameplayServerLink.Room, World);
			}
			catch (OperationCanceledException)
			{
				return;
			}
			catch (Exception)
			{
			}
			OnRoomCreated?.Invoke(this, created);
		}

		public void NativeJoinPrivateMatchRoom(string roomId)
		{
			MoreAsync.FireAndForgetTask(JoinPrivateMatchRoom(roomId, PrivateRoomsToken()));
		}

		async Task JoinPrivateMatchRoom(string roomId, CancellationToken ct)
		{
			UIRoomInfo joined = null;
			try
			{
				GameplayServerLink.Settings.RoomId = roomId;
				GameplayServerLink.Settings.RoomUser = MakePrivateMatchUser(GameplayServerLink.AvailableRooms.FirstOrDefault(x => x.Id == roomId));
				await GameplayServerLink.JoinRoom(ct);
				await EnsureLobbyLogin(GameplayServerLink, ct);
				joined = new UIRoomInfo(GameplayServerLink.Room, World);
			}
			catch (OperationCanceledException)
			{
				return;
			}
			catch (Exception)
			{
			}
			OnRoomJoined?.Invoke(this, joined);
		}

		/// <summary>
		/// The player's private room read again from the lobby.
		/// </summary>
		public void NativeGetPrivateMatchRoomInfos()
		{
			MoreAsync.FireAndForgetTask(GetPrivateMatchRoomInfos(PrivateRoomsToken()));
		}

		async Task GetPrivateMatchRoomInfos(CancellationToken ct)
		{
			UIRoomInfo room = null;
			try
			{
				await GameplayServerLink.GetRoomInfo(ct);
				if (GameplayServerLink.Room != null)
					room = new UIRoomInfo(GameplayServerLink.Room, World);
			}
			catch (OperationCanceledException)
			{
				return;
			}
			catch (Exception)
			{
			}
			OnRoomReady?.Invoke(this, room);
		}

		/// <summary>
		/// The player leaves its private room (the room's owner deletes it).
		/// </summary>
		public void NativeExitPrivateMatchRoom()
		{
			MoreAsync.FireAndForgetTask(ExitPrivateMatchRoom(CancellationToken));
		}

		async Task ExitPrivateMatchRoom(CancellationToken ct)
		{
			try
			{
				if (GameplayServerLink.IsRoomOwner)
					await GameplayServerLink.DeleteRoom(ct);
				else
					await GameplayServerLink.LeaveRoom(ct);
			}
			catch (Exception)
			{
			}
			GameplayServerLink.Settings.RoomId = null;
		}

		/// <summary>
		/// Developer's: the player moves to that team of the MOBA room.
		/// </summary>
		public void DebugMobaSwitchFaction(string teamName)
		{
			MobaTeamName = teamName;
			if (GameplayServerLink?.Settings.RoomUser != null)
			{
				GameplayServerLink.Settings.RoomUser["team"] = teamName;
				MoreAsync.FireAndForgetTask(DeferUpdateData(CancellationToken));
			}
		}
	}
}
