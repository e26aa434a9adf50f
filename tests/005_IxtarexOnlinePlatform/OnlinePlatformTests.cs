/*
 * Exercises the Ixtarex.OnlinePlatform client API against an in-process OnlineServer.Server. A
 * Federation opens sessions for anonymous users, and the tests cover access tokens and
 * credentials, the HTTP lobby and matchmaker, leaderboards, chat, how failures map to exceptions,
 * bans, clans, profiles, game-server sessions, alerts, social requests, walls, profanity,
 * messaging and events. Because xUnit builds a new instance per test, each test has its own
 * server, federation and 30-second token. Some tests steer replies by setting server fields such
 * as EveStatus, Assets and Events, or the static BanToolApi.BanToolUrl, which they restore in
 * finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.Api;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.OnlinePlatform
{
	/// <summary>
	/// Each test starts the online servers' stand-in on a free loopback port, points a Federation
	/// at its environment switcher, and stops it at the end.
	/// </summary>
	public class OnlinePlatformTests : IDisposable
	{
		/// <summary>
		/// The server is started in the field initializer, so it is already running when the
		/// constructor reads its EnvironmentSwitcherUrl.
		/// </summary>
		private readonly OnlineServer.Server server = new OnlineServer.Server().Start();
		private readonly Federation fed;
		/// <summary>
		/// The 30-second deadline starts when the test instance is built and covers every request
		/// in that test.
		/// </summary>
		private readonly CancellationToken ct = new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token;

		public OnlinePlatformTests()
		{
			fed = new Federation("test-client", server.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost);
		}

		public void Dispose()
		{
			server.Dispose();
		}

		/// <summary>
		/// The device id is derived from the user name, so opening the same name again reaches the
		/// same account. A password other than the one first used is refused, as the failure test
		/// shows.
		/// </summary>
		private Task<Session> Open(string user, string password = "secret")
		{
			return fed.OpenSession(new Credential(CredentialType.anonymous, user), password, "device-" + user, null, null, ct);
		}

		[Fact]
		public async Task SessionOpensAndReusesItsTokenForTheSameScopes()
		{
			var session = await Open("alice");
			Assert.True(session.IsOpen);
			Assert.Equal(CredentialType.fed_id, session.FedId.CredentialType);
			Assert.Equal(new[] { session.Credential }, await session.GetCredentialList(ct));
			Assert.Same(session.GetService<LeaderboardService>(), session.GetService<LeaderboardService>());
			// The count is taken after opening. Three token requests for two scopes must then add
			// exactly one token: the repeated leaderboard request reuses its cached token, and the
			// auth request adds nothing.
			int issued = server.TokensIssued;

			string auth = await session.GetAccessToken(new[] { "auth" }, ct: ct);
			string board = await session.GetAccessToken(new[] { "leaderboard" }, ct: ct);
			Assert.Equal(board, await session.GetAccessToken(new[] { "leaderboard" }, ct: ct));
			Assert.NotEqual(auth, board);
			Assert.Equal(issued + 1, server.TokensIssued);

			session.Close();
			Assert.False(session.IsOpen);
			// After Close, asking for the auth scope again must issue a fresh token, bringing the
			// count to two more than before.
			await session.GetAccessToken(new[] { "auth" }, ct: ct);
			Assert.Equal(issued + 2, server.TokensIssued);

			// Reopening the same user must give the same FedId. The account is found for the
			// device id used at opening and not for an unknown one.
			var again = await Open("alice");
			Assert.Equal(session.FedId, again.FedId);
			Assert.True(await again.HasAccountsForDeviceId("device-alice", ct));
			Assert.False(await again.HasAccountsForDeviceId("device-nobody", ct));

			// A linked credential and a transfer code reach the same account.
			var facebook = new Credential(CredentialType.facebook, "alice.fb");
			// Once linked with LinkAction.fail, the new credential appears in the account's list.
			// Opening a session with it on another device reaches the same FedId.
			await again.LinkCredential(facebook, "secret", LinkAction.fail, ct);
			Assert.Contains(facebook, await again.GetCredentialList(again.FedId, ct));
			Assert.Equal(again.FedId, (await fed.OpenSession(facebook, "secret", "phone", null, null, ct)).FedId);
			// A transfer code from one account, authorized by another session, returns a non-empty
			// value; an unknown code throws OnlineRequestFailedException.
			var code = await again.GetTransferCode(ct);
			var other = await Open("newcomer");
			Assert.False(string.IsNullOrEmpty(await other.AuthorizeTransferCode(code.Code, ct)));
			await Assert.ThrowsAsync<OnlineRequestFailedException>(() => other.AuthorizeTransferCode("nonsense", ct));
		}

		[Fact]
		public async Task RoomIsCreatedJoinedAndListed()
		{
			var alice = await Open("alice");
			var bob = await Open("bob");
			string host = server.Url.Host;
			var created = await alice.GetService<HttpLobby>().CreateRoom("coop", new Dictionary<string, object> { ["mode"] = "hard" }, null, null, ct, host, server.Port, true);
			string roomId = (string)created["room_id"];

			await bob.GetService<HttpLobby>().JoinRoom(roomId, null, ct, host, server.Port, true);
			// FindRooms filters on the room's attributes. A search for mode "hard" finds the one
			// room, with its members in join order (owner first); a search for mode "easy" finds
			// none.
			var rooms = await bob.GetService<MatchmakerService>().FindRooms("coop", new Dictionary<string, object> { ["mode"] = "hard" }, 10, ct);
			var room = Assert.Single(rooms);
			Assert.Equal(roomId, room.Id);
			Assert.Equal(alice.FedId, room.Owner.FedId);
			Assert.Equal(new[] { alice.FedId, bob.FedId }, room.Members.Select(x => x.FedId));
			Assert.Empty(await bob.GetService<MatchmakerService>().FindRooms("coop", new Dictionary<string, object> { ["mode"] = "easy" }, 10, ct));

			// A quick launch puts the caller in the open room of that type; a started one is not open.
			Assert.Equal(roomId, (await alice.GetService<MatchmakerService>().QuickLaunch("coop", ct)).Id);
			// The launch goes to the lobby address the room itself reports. Afterwards the room
			// info shows the game started, so a new user's QuickLaunch must land in a different
			// room.
			await alice.GetService<HttpLobby>().LaunchGame(roomId, ct, room.LobbyHost, room.LobbyHttpPort, room.IsLocal);
			var info = new Room((await bob.GetService<HttpLobby>().GetRoomInfo(roomId, ct, host, server.Port, true))["room"]);
			Assert.True(info.GameStarted);
			Assert.NotEqual(roomId, (await (await Open("carol")).GetService<MatchmakerService>().QuickLaunch("coop", ct)).Id);

			// Joining an unknown room throws even though the HTTP status is 200 OK, so the failure
			// is not signalled by the status code.
			var failed = await Assert.ThrowsAsync<OnlineRequestFailedException>(() => bob.GetService<HttpLobby>().JoinRoom("missing", null, ct, host, server.Port, true));
			Assert.Equal(HttpStatusCode.OK, failed.Response.StatusCode);
		}

		[Fact]
		public async Task ScoreIsPostedAndReadBackInTheTopList()
		{
			var alice = await Open("alice");
			var bob = await Open("bob");
			var aliceBoard = alice.GetService<LeaderboardService>().GetLeaderboard("weekly");
			await aliceBoard.PostScore(120, "Alice", ct: ct);
			await bob.GetService<LeaderboardService>().GetLeaderboard("weekly").PostScore(300, "Bob", ct: ct);
			// With ReplaceWhen.Higher, a score of 100 does not replace the stored 120. The board
			// therefore reads 300 then 120, and the first poster ranks 2nd out of 2 entries.
			await aliceBoard.PostScore(100, "Alice", replaceWhen: Leaderboard.ReplaceWhen.Higher, ct: ct);

			var top = await aliceBoard.Top(0, 10, ct);
			Assert.Equal(new[] { "Bob", "Alice" }, top.entries.Select(x => x.Name));
			Assert.Equal(new[] { 300, 120 }, top.entries.Select(x => x.Score));
			Assert.Equal(2, top.totalEntries);
			Assert.Equal(2, top.myEntry.Rank);
			// AroundMe(0, 1) must return only the caller's own entry. After DeleteScore, only the
			// other player's entry remains.
			Assert.Equal("Alice", Assert.Single((await aliceBoard.AroundMe(0, 1, ct)).entries).Name);
			await aliceBoard.DeleteScore(ct);
			Assert.Equal("Bob", Assert.Single((await aliceBoard.Top(0, 10, ct)).entries).Name);

			// The same board name with ascending sort must hold none of the scores posted above.
			var ascending = await alice.GetService<LeaderboardService>().GetLeaderboard("weekly", Leaderboard.LeaderboardSort.Ascending).Top(0, 10, ct);
			Assert.Empty(ascending.entries);
		}

		[Fact]
		public async Task ChatMessageSentIsReceivedByASecondSubscriber()
		{
			var alice = await Open("alice");
			var bob = await Open("bob");
			var aliceRoom = await alice.GetService<ChatService>().SubscribeToChannel("general", "en", ct: ct);
			var bobRoom = await bob.GetService<ChatService>().SubscribeToChannel("general", "en", ct: ct);
			var received = new TaskCompletionSource<ChatMessage>();
			var joined = new TaskCompletionSource<bool>();
			bobRoom.ChatMessageReceived += (room, message) => received.TrySetResult(message);
			bobRoom.Changed += room => joined.TrySetResult(true);
			var listening = bobRoom.StartListening(ct);
			// Waiting for the first Changed event ensures the listener is active before the
			// message is sent. WithCancellation bounds that wait, and the wait for the message, by
			// the test's token.
			await joined.Task.WithCancellation(false, ct);

			Assert.True(await aliceRoom.SendMessage(new ChatUser(alice.FedId, "Alice"), "hello", ChatApi.MessageType.message, null, ct));
			var message = await received.Task.WithCancellation(false, ct);
			Assert.Equal("hello", message.Text);
			Assert.Equal("Alice", message.Sender.Name);
			// The message was sent while listening, so it is not historical, and it is the only
			// message the room holds.
			Assert.False(message.IsHistorical);
			Assert.Single(bobRoom.ChatMessages);

			bobRoom.StopListening();
			// StopListening must end the listening task with the Idle state.
			Assert.Equal(ChatRoomState.Idle, await listening);

			// A kicked user's messages are refused.
			await aliceRoom.KickUser(bob.FedId, "spam", ct: ct);
			// After the kick, subscribing again shows the user as kicked, and sending through the
			// earlier room object throws.
			Assert.True((await bob.GetService<ChatService>().SubscribeToChannel("general", "en", ct: ct)).IsKicked);
			await Assert.ThrowsAsync<OnlineRequestFailedException>(() => bobRoom.SendMessage(new ChatUser(bob.FedId, "Bob"), "hi", ChatApi.MessageType.message, null, ct));
		}

		[Fact]
		public async Task FailingRequestsSurfaceAsTheExceptionsCallersCatch()
		{
			await Open("alice");
			// The first Open creates the account with the default password, so reopening with
			// another password gets 401 Unauthorized wrapped in OnlineRequestFailedException.
			var refused = await Assert.ThrowsAsync<OnlineRequestFailedException>(() => Open("alice", "wrong"));
			Assert.Equal(HttpStatusCode.Unauthorized, refused.Response.StatusCode);

			server.EveStatus = "MandatoryUpdate";
			// A fresh Federation is used for this check. While the server reports MandatoryUpdate,
			// OpenSession throws UpgradeRequiredException and GetEveStatus returns
			// MandatoryUpdate. The status is reset to "ok" so the rest of the test can open
			// sessions.
			var outdated = new Federation("test-client", server.EnvironmentSwitcherUrl, "local", 10000, 3, Federation.Protocol.HttpPost);
			await Assert.ThrowsAsync<UpgradeRequiredException>(() => outdated.OpenSession(new Credential(CredentialType.anonymous, "alice"), "secret", "d", null, null, ct));
			Assert.Equal(Ixtarex.OnlinePlatform.Configuration.ConfigStatus.MandatoryUpdate, await outdated.GetEveStatus(ct));
			server.EveStatus = "ok";

			// A request that does not end within its timeout.
			var session = await Open("bob");
			var room = await session.GetService<ChatService>().SubscribeToChannel("general", "en", ct: ct);
			using (var listen = ChatApi.Listen(session, room.ListenUri))
			{
				// With a 300 ms timeout, the chat listen request does not answer in time. The
				// failure arrives as OnlineRequestFailedException with an OnlineRequestTimeout
				// inside. An already canceled token gives OnlineRequestCanceledException instead.
				listen.Timeout = new AsyncTimeout(300);
				var failed = await Assert.ThrowsAsync<OnlineRequestFailedException>(() => session.JsonRequest(listen, ct));
				Assert.IsType<OnlineRequestTimeout>(failed.InnerException);
			}
			await Assert.ThrowsAsync<OnlineRequestCanceledException>(() => session.JsonRequest(ChatApi.Listen(session, room.ListenUri), new CancellationToken(true)));

			// A user the ban tool bans is refused new tokens, and the session learns the ban.
			var banned = new List<UserBannedException>();
			session.UserBanned += (sender, e) => banned.Add(e);
			// BanToolUrl is static, so it is pointed at the server only for this call and restored
			// in finally.
			var oldUrl = BanToolApi.BanToolUrl;
			BanToolApi.BanToolUrl = new Uri(server.Url, "bantool/");
			try
			{
				var banTool = session.GetService<BanToolService>();
				banTool.BanToolCredential = "moderator";
				banTool.BanToolPassword = "secret";
				await banTool.ApplyActions(ct, new List<SuspiciousUser> { new SuspiciousUser(session.Credential, BanToolReason.ChatModeration) },
					new List<BanToolCampaign.SanctionType> { new BanToolCampaign.SanctionType(BanToolAction.Ban) }, "test");
			}
			finally
			{
				BanToolApi.BanToolUrl = oldUrl;
			}
			// After the ban, a token request for a new scope throws UserBannedException from
			// "auth". The session is marked fully banned, its UserBanned event fires once, and
			// opening the same user again also throws.
			var ban = await Assert.ThrowsAsync<UserBannedException>(() => session.GetAccessToken(new[] { "social" }, ct: ct));
			Assert.Equal("auth", ban.BanInfo.From);
			Assert.True(session.IsFullyBanned);
			Assert.Single(banned);
			await Assert.ThrowsAsync<UserBannedException>(() => Open("bob"));
		}

		[Fact]
		public async Task ClanIsCreatedJoinedFoundAndLeft()
		{
			var alice = await Open("alice");
			var bob = await Open("bob");
			// Open membership lets the second user join directly. InitializeUserClan returns the
			// clan, stores it as MyClan, lists members in join order, and identifies the caller as
			// Me.
			var clan = await alice.GetService<ClanService>().CreateClan(ct, "Wolves", clanDescription: "Night hunters", clanMaxSize: 10, clanMembership: ClanMembership.Open);
			await bob.GetService<ClanService>().JoinClan(ct, clan.Id);

			var mine = await bob.GetService<ClanService>().InitializeUserClan(ct);
			Assert.Same(mine, bob.MyClan);
			Assert.Equal(clan.Id, mine.Id);
			Assert.Equal(new[] { alice.FedId, bob.FedId }, mine.Members.Select(x => x.FedId));
			Assert.Equal(bob.FedId, mine.Me.FedId);
			// The keyword "hunt" matches the clan through its description.
			Assert.Equal(clan.Id, Assert.Single(await bob.GetService<ClanService>().SearchClanByKeywords("Clan", "hunt", ct: ct)).Id);

			await bob.GetService<ClanService>().LeaveClan(clan.Id, ct);
			// After leaving, InitializeUserClan returns null.
			Assert.Null(await bob.GetService<ClanService>().InitializeUserClan(ct));

			var closed = await alice.GetService<ClanService>().CreateClan(ct, "Owls", clanMembership: ClanMembership.OwnerApproved);
			// An OwnerApproved clan refuses a direct join with 403 Forbidden.
			var refused = await Assert.ThrowsAsync<OnlineRequestFailedException>(() => bob.GetService<ClanService>().JoinClan(ct, closed.Id));
			Assert.Equal(HttpStatusCode.Forbidden, refused.Response.StatusCode);
		}

		[Fact]
		public async Task ProfileFieldsAreSavedAndABanFromLeaderboardsKeepsScoresOut()
		{
			var session = await Open("alice");
			var profile = await session.GetService<StorageService>().GetProfile().GetStandardProfile(ct);
			profile.Level = 7;
			profile.Country = "FR";
			// Standard profile fields must survive a save and a fresh read.
			await profile.Save(ct);
			var read = await session.GetService<StorageService>().GetProfile().GetStandardProfile(ct);
			Assert.Equal(7, read.Level);
			Assert.Equal("FR", read.Country);
			var storage = session.GetService<StorageService>();
			await storage.SetProfileFieldWithResponse("_game.arena.score", "15", "storage", Credential.Me, null, StorageApi.Operation.Set, ct);
			Assert.Equal("15", await storage.GetProfileField("_game.arena.score", "storage", Credential.Me, ct));
			// The batch asks for level and _game.arena.score. The stored string "15" comes back as
			// the number 15, nested under _game, arena and score, which is the path SelectToken
			// follows. Country was not requested, so it is absent.
			var batch = JArray.Parse(await storage.GetBatchProfiles(session.FedId.ToString(), "level,_game.arena.score", ct));
			Assert.Equal(15, (int)batch[0].SelectToken("_game.arena.score"));
			Assert.Null(batch[0]["country"]);

			// The asset holds ban texts keyed by text id and then by language. The sanction below
			// names this asset and the "cheat" text, and marks the ban as coming from
			// "leaderboard".
			server.Assets["test-client/bans"] = System.Text.Encoding.UTF8.GetBytes("{\"cheat\": {\"en\": \"No scores for you\"}}");
			var oldUrl = BanToolApi.BanToolUrl;
			BanToolApi.BanToolUrl = new Uri(server.Url, "bantool/");
			try
			{
				var banTool = session.GetService<BanToolService>();
				banTool.BanToolCredential = "moderator";
				banTool.BanToolPassword = "secret";
				var sanction = new JObject { ["from"] = "leaderboard", ["message"] = new JObject { ["asset_name"] = "bans", ["text_id"] = "cheat" } };
				await banTool.ApplyActions(ct, new List<SuspiciousUser> { new SuspiciousUser(session.Credential, BanToolReason.CurrencyBalance) },
					new List<BanToolCampaign.SanctionType> { new BanToolCampaign.SanctionType(BanToolAction.Ban, sanction) }, "test");
			}
			finally
			{
				BanToolApi.BanToolUrl = oldUrl;
			}
			// After refreshing, the session holds exactly one ban with the asset's English text.
			// The session is not fully banned, but scores it posts must not appear in the board's
			// top list.
			await session.UpdateUserBannedFrom(ct);
			var ban = Assert.Single(session.BannedFroms);
			Assert.Equal("No scores for you", ban.GetLocalizedMessage("en"));
			Assert.False(session.IsFullyBanned);

			var board = session.GetService<LeaderboardService>().GetLeaderboard("weekly");
			await board.PostScore(500, "Alice", ct: ct);
			Assert.Empty((await board.Top(0, 10, ct)).entries);
		}

		[Fact]
		public async Task GameServerOpensSessionsForItsUsers()
		{
			var alice = await Open("alice");
			var gameServer = new Credential(CredentialType.game_server, "gs1");
			var gs = await fed.OpenSession(gameServer, "gs-secret", "gs", null, null, ct);
			// A session opened with a game_server credential reports itself as a game server.
			Assert.True(gs.IsGameServer);

			// The game server opens a session for the user, with the auth scope, that carries the
			// user's FedId. A score of 42 posted through it must show as the user's own entry.
			var forAlice = await fed.OpenSessionForUser(gameServer, "gs-secret", alice.Credential, null, null, new List<string> { "auth" }, ct);
			Assert.Equal(alice.FedId, forAlice.FedId);
			await forAlice.GetService<LeaderboardService>().GetLeaderboard("weekly").PostScore(42, ct: ct);
			Assert.Equal(42, (await alice.GetService<LeaderboardService>().GetLeaderboard("weekly").Top(0, 10, ct)).myEntry.Score);

			var readOnly = SessionForUser.GetReadOnlySessionForUser(gs, alice.FedId);
			Assert.True(readOnly.IsReadOnly);
			// A read-only session can be built from a FedId, but building one from the user's
			// anonymous credential throws ArgumentException.
			Assert.Throws<ArgumentException>(() => SessionForUser.GetReadOnlySessionForUser(gs, alice.Credential));
			// A user credential cannot open a session on behalf of the game server; the server
			// answers 403 Forbidden.
			var refused = await Assert.ThrowsAsync<OnlineRequestFailedException>(() => fed.OpenSessionForUser(alice.Credential, "secret", gameServer, "x", null, null, ct));
			Assert.Equal(HttpStatusCode.Forbidden, refused.Response.StatusCode);
		}

		[Fact]
		public async Task HolosSessionIsFoundAndAlertsItsWatchers()
		{
			var alice = await Open("alice");
			var bob = await Open("bob");
			var alerts = new TaskCompletionSource<Alert>();
			using (var listener = alice.GetService<AlertService>().GetAlert())
			{
				listener.AlertReceived += (sender, alert) => alerts.TrySetResult(alert);
				listener.StartListening(new[] { bob.FedId }, new List<AlertType> { AlertType.HolosSession });
				// Polling until the server counts an open alert stream ensures the listener is
				// connected before the session is created; otherwise the alert could be sent too
				// early to be received. The token bounds this loop.
				while (server.AlertStreams == 0)
				{
					await Task.Delay(10, ct);
				}
				var room = await bob.GetService<HolosSessionService>().HolosSession("hub", ct);
				var alert = Assert.IsType<HolosSessionAlert>(await alerts.Task);
				Assert.Equal(bob.FedId, alert.Credential);
				Assert.Equal(HolosSessionAlert.HolosSessionAction.SessionCreated, alert.SessionAction);
				Assert.Equal(bob.FedId, room.Owner.FedId);
				await listener.StopListening(ct);
			}
			// After the listener is disposed, a search over both users finds a holos session only
			// for the user who created one.
			Assert.Equal(new[] { bob.FedId }, await alice.GetService<HolosSessionService>().FindHolosSessions(new List<Credential> { alice.FedId, bob.FedId }, ct));
		}

		[Fact]
		public async Task FriendRequestIsAcceptedAndTheFriendListed()
		{
			var alice = await Open("alice");
			var bob = await Open("bob");
			await bob.GetService<SocialProfileService>().UpdateSocialProfile(ct, "Bob");
			Assert.Equal("Bob", (await alice.GetService<SocialProfileService>().GetSocialProfile(ct, bob.FedId)).Name);

			// The request must show up in the sender's sent list, with the sender as requester,
			// and in the receiver's pending list with the same id and the ConnectionApproval type.
			var asked = await alice.GetService<SocialService>().GetAddConnectionRequest(bob.FedId, ct: ct);
			Assert.Equal((string)alice.FedId, Assert.Single(await alice.GetService<SocialService>().GetSentPendingRequests(ct: ct)).Requester.FedId);
			var pending = Assert.Single(await bob.GetService<SocialService>().GetPendingRequests(ct: ct));
			Assert.Equal(asked.Id, pending.Id);
			Assert.Equal((string)RequestObjectType.ConnectionApproval, pending.Type);
			var answer = await bob.GetService<SocialService>().MakeChoiceOnPendingRequest(SocialApi.RequestOperation.Accept, pending.Id, ct);
			Assert.Equal("accepted", answer.Status);

			var friend = Assert.Single(await alice.GetService<SocialService>().ListConnections(ct: ct));
			Assert.Equal("Bob", friend.Name);
			Assert.Equal(bob.FedId.ToString(), friend.FedId);
			Assert.Empty(await bob.GetService<SocialService>().GetPendingRequests(ct: ct));
			// Accepting clears the pending list. Accepting an unknown request id returns null
			// rather than throwing.
			Assert.Null(await bob.GetService<SocialService>().MakeChoiceOnPendingRequest(SocialApi.RequestOperation.Accept, "missing", ct));

			// Deleting the connection from the receiver's side removes it from the sender's list
			// as well.
			await bob.GetService<SocialService>().GetDeleteConnectionRequest(alice.FedId, ct: ct);
			Assert.Empty(await alice.GetService<SocialService>().ListConnections(ct: ct));
		}

		[Fact]
		public async Task WallPostIsReadBackAndProfanityIsFiltered()
		{
			var alice = await Open("alice");
			var wall = alice.GetService<WallService>();
			await wall.PostOnWall(ct, "clan", "wolves", "first", "en", "status");
			await wall.PostOnWall(ct, "clan", "wolves", "second", "en", "status");
			var posts = await wall.ViewWall(ct, "clan", "wolves");
			// Wall posts are read back newest first.
			Assert.Equal(new[] { "second", "first" }, posts.Select(x => x.Message));
			Assert.Equal(alice.FedId, posts[0].Sender.Credential);

			var profanity = alice.GetService<ProfanityService>();
			await profanity.AddWord("darn", "en", true, ct);
			var filtered = await profanity.FilterMessage("en", "well darn it", ct);
			Assert.True(filtered.HasBadWords);
			// Each letter of a filtered word becomes an asterisk, so the four-letter word becomes
			// four asterisks; UnfilteredMessage keeps the original text. Once the word is removed,
			// the same message passes.
			Assert.Equal("well **** it", filtered.CensoredMessage);
			Assert.Equal("well darn it", filtered.UnfilteredMessage);
			Assert.False((await profanity.FilterMessage("en", "well done", ct)).HasBadWords);
			await profanity.RemoveWord("darn", "en", ct);
			Assert.False((await profanity.FilterMessage("en", "well darn it", ct)).HasBadWords);
		}

		[Fact]
		public async Task MessagePostedReachesTheRecipientsInbox()
		{
			var alice = await Open("alice");
			var bob = await Open("bob");
			var fields = new Dictionary<string, string> { ["type"] = "refundIAP", ["body"] = "{\"transaction\":\"t1\"}" };
			// The received Type must come from the "type" entry in the message fields, not from
			// the type argument. The body is a JSON string that the receiver parses itself.
			Assert.True(await alice.GetService<MessagingService>().GetMessaging("default").PostMessage(bob.FedId, "refund", type: "ignored", message: fields, token: ct));

			var message = Assert.Single((await bob.GetService<MessagingService>().GetMessaging("default").RetrieveMessages(ct)).Messages);
			Assert.Equal("refundIAP", message.Type);
			Assert.Equal(alice.FedId, message.Sender);
			Assert.Equal("t1", (string)JObject.Parse(message.AdditionalData.SafeGetString("body"))["transaction"]);
			// The message is only in the recipient's "default" inbox: the "gcm" inbox and the
			// sender's own inbox stay empty.
			Assert.Empty((await bob.GetService<MessagingService>().GetMessaging("gcm").RetrieveMessages(ct)).Messages);
			Assert.Empty((await alice.GetService<MessagingService>().GetMessaging("default").RetrieveMessages(ct)).Messages);
		}

		[Fact]
		public async Task TournamentEventIsReadWithItsRewardsInOrder()
		{
			var session = await Open("alice");
			// Events placed in the server's Events are what the social service returns. This one
			// is a mixed rank tournament with three awards listed out of order.
			server.Events["cup"] = JObject.Parse(@"{ ""id"": ""cup"", ""name"": ""Cup"", ""_version"": ""3"", ""start_date"": ""2026-01-02 10:00:00Z"", ""banner"": ""red"",
				""tournament"": { ""type"": ""award_by_rank_mixed"", ""leaderboard"": { ""name"": ""cup_lb"", ""order"": ""desc"" }, ""awards"": [
					{ ""rank_interval"": [4, 10], ""gifts"": [ { ""name"": ""gold"", ""value"": 10 } ] },
					{ ""percentile"": 50, ""gifts"": [ { ""name"": ""gold"", ""value"": 1 } ] },
					{ ""rank_interval"": [1, 3], ""minimum_score"": 5, ""gifts"": [ { ""name"": ""gem"", ""value"": 2 } ] } ] } }");

			var cup = await session.GetService<SocialService>().GetEvent("cup", "en", ct);
			// The revision is read from the _version string "3".
			Assert.Equal(3, cup.Revision);
			Assert.Equal(new DateTime(2026, 1, 2, 10, 0, 0), cup.StartDate);
			Assert.Equal("cup_lb", cup.LeaderboardId);
			Assert.Equal(SocialEvent.TournamentMethod.MixedByRank, cup.TournamentType);
			Assert.Equal("red", (string)cup.Fields["banner"]);
			// The rewards come back reordered: the percentile award first, then the rank ranges
			// from rank 1 upward. The [1, 3] range keeps its minimum score of 5, and the [4, 10]
			// range, which gives none, reads as 1.
			Assert.IsType<SocialEvent.PercentileRewards>(cup.LeaderboardRewards[0]);
			var first = Assert.IsType<SocialEvent.RankedRewards>(cup.LeaderboardRewards[1]);
			Assert.Equal(new[] { 1, 3 }, first.RankInterval);
			Assert.Equal(5, first.MinimumScore);
			Assert.Equal(1, ((SocialEvent.RankedRewards)cup.LeaderboardRewards[2]).MinimumScore);
			// Asking for two ids where only one event exists returns just that one.
			Assert.Single(await session.GetService<SocialService>().GetEvents(new[] { "cup", "other" }, "en", ct));
		}
	}
}
