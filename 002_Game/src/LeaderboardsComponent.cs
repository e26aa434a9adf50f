/*
 * Posts a player's scores to an online leaderboard service and fetches leaderboard views for the
 * UI. On creation it loads leaderboard definitions from a spreadsheet database and creates a cache
 * keyed by leaderboard id and request method. On the server it waits for the player profile to
 * load and registers each definition's matcher. From then on it posts a score whenever the
 * profile's leaderboard section reports a change. Fetches start an async task that reads the cache
 * or asks the server, shapes the result into nested dictionaries and passes it to a callback;
 * developer profiles read and write ids with a "_dev" suffix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Templates;
using Game.Proto;
using Ixtarex.Engine;
using Game.Tasks;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using static Ixtarex.OnlinePlatform.Leaderboard;
namespace Game
{
	[Ixtarex.Engine.KeepInHeadlessMode(true)]
	[Component("Game Specific/MetaGame/Leaderboards", false)]
	public class LeaderboardsComponent : Component, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Raw flag behind ReadyToPost; the property also requires a loaded Profile before it
		/// reports true.
		/// </summary>
		private bool readyToPost;
		/// <summary>
		/// Keyed by (leaderboard id, request method); the value pairs the server time at fetch with
		/// the data. IsInsideCache and GetLeaderboardAsync test only whether the key is present, so
		/// an entry stays until InvalidateCache or RemoveFromCache drops it.
		/// </summary>
		private Dictionary<Tuple<string, RequestMethod>, Tuple<DateTime, LeaderboardData>> leaderboardCache;
		/// <summary>
		/// Replaced whenever the database reports changed tables; callers should read it through
		/// Leaderboards, which forces the load first.
		/// </summary>
		private List<LeaderboardDefinition> leaderboards;
		/// <summary>
		/// Built lazily on the first GetFastToken call and shared by every instance.
		/// </summary>
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Synchronized, so the lazy build of the map runs on one thread at a time. A known name
		/// maps to an id from 1 to 11, with the level stored from bit 24 upward. For example,
		/// "CacheSeconds" at level 2 gives 8 | (2 &lt;&lt; 24) = 33554440. An unknown name is
		/// handed to __ne3d4c169e652bd281002979e with the level raised by one.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static int GetFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) 
		{ 
			if (__FastAccessMap == null) 
			{ 
				// The capacity of 11 matches the eleven names below, whose ids are the tokens used
				// by SetFastValue and GetFastValue.
				__FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(11) 
				{ 
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderboardsComponent", "readyToPost"), 1},
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderboardsComponent", "leaderboardsDatabaseLoader"), 2},
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderboardsComponent", "leaderboardCache"), 3},
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderboardsComponent", "leaderboards"), 4},
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderboardsComponent", "Profile"), 5},
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderboardsComponent", "RewardableMap"), 6},
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderboardsComponent", "ReadyToPost"), 7},
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderboardsComponent", "CacheSeconds"), 8},
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderboardsComponent", "DefaultLeaderboardSize"), 9},
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderboardsComponent", "DefaultAroundMeSize"), 10},
					{ new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.LeaderboardsComponent", "Leaderboards"), 11},
				}; 
			} 
			int tokenId; 
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out tokenId)) 
			{ 
				tokenId = __ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			} 
			else 
			{ 
				tokenId |= level << 24;
			} 
			return tokenId; 
		} 
		/// <summary>
		/// Level 0 writes a member of this class by token. Any other level is passed to
		/// __n93c51a8a61f0a7dde6eca4fe with the level lowered by one. An unknown token at level 0
		/// throws FastAccessException.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) 
		{ 
			if (level == 0) 
			{ 
				{
					int __tmp__tok = token;
					switch(__tmp__tok)
					{
					// RewardableMap (6) and Leaderboards (11) have no setter, so a write with
					// these tokens is accepted and ignored.
					case 6:
						break;
					case 11:
						break;
					case 1: // Game.LeaderboardsComponent.readyToPost
					{
						readyToPost = (bool)value;
						break;
					}
					case 2: // Game.LeaderboardsComponent.leaderboardsDatabaseLoader
					{
						leaderboardsDatabaseLoader = (Game.Util.DatabaseLoader)value;
						break;
					}
					case 3: // Game.LeaderboardsComponent.leaderboardCache
					{
						leaderboardCache = (System.Collections.Generic.Dictionary<Tuple<string, LeaderboardsComponent.RequestMethod>, Tuple<DateTime, LeaderboardData>>)value;
						break;
					}
					case 4: // Game.LeaderboardsComponent.leaderboards
					{
						leaderboards = (System.Collections.Generic.List<LeaderboardsComponent.LeaderboardDefinition>)value;
						break;
					}
					case 5: // Game.LeaderboardsComponent.Profile
					{
						Profile = (PlayerProfileComponent)value;
						break;
					}
					case 7: // Game.LeaderboardsComponent.ReadyToPost
					{
						ReadyToPost = (bool)value;
						break;
					}
					case 8: // Game.LeaderboardsComponent.CacheSeconds
					{
						CacheSeconds = (int)value;
						break;
					}
					case 9: // Game.LeaderboardsComponent.DefaultLeaderboardSize
					{
						DefaultLeaderboardSize = (int)value;
						break;
					}
					case 10: // Game.LeaderboardsComponent.DefaultAroundMeSize
					{
						DefaultAroundMeSize = (int)value;
						break;
					}
					default:
						throw new Ixtarex.Aspects.FastAccessException(token);
					}
				}
			} 
			else 
			{ 
				__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			} 
		} 
		/// <summary>
		/// Mirrors SetFastValue for reads; all eleven tokens are readable here. Reading token 11
		/// goes through the Leaderboards getter, so it can trigger the database load.
		/// </summary>
		object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level) 
		{ 
			object value; 
			if (level == 0) 
			{ 
				{
					int __tmp__tok = token;
					switch(__tmp__tok)
					{
					case 1: // Game.LeaderboardsComponent.readyToPost
					{
						value = readyToPost;
						break;
					}
					case 2: // Game.LeaderboardsComponent.leaderboardsDatabaseLoader
					{
						value = leaderboardsDatabaseLoader;
						break;
					}
					case 3: // Game.LeaderboardsComponent.leaderboardCache
					{
						value = leaderboardCache;
						break;
					}
					case 4: // Game.LeaderboardsComponent.leaderboards
					{
						value = leaderboards;
						break;
					}
					case 5: // Game.LeaderboardsComponent.Profile
					{
						value = Profile;
						break;
					}
					case 6: // Game.LeaderboardsComponent.RewardableMap
					{
						value = RewardableMap;
						break;
					}
					case 7: // Game.LeaderboardsComponent.ReadyToPost
					{
						value = ReadyToPost;
						break;
					}
					case 8: // Game.LeaderboardsComponent.CacheSeconds
					{
						value = CacheSeconds;
						break;
					}
					case 9: // Game.LeaderboardsComponent.DefaultLeaderboardSize
					{
						value = DefaultLeaderboardSize;
						break;
					}
					case 10: // Game.LeaderboardsComponent.DefaultAroundMeSize
					{
						value = DefaultAroundMeSize;
						break;
					}
					case 11: // Game.LeaderboardsComponent.Leaderboards
					{
						value = Leaderboards;
						break;
					}
					default:
						throw new Ixtarex.Aspects.FastAccessException(token);
					}
				}
			} 
			else 
			{ 
				value = __n7e112281d370f3d69a0cd4d1(token, level - 1);
			} 
			return value; 
		} 
		/// <summary>
		/// Set once, by ProfileLoaded; it stays null on clients because only the server subscribes
		/// to profile loading.
		/// </summary>
		private PlayerProfileComponent Profile { get; set; }
		/// <summary>
		/// Reads false until a profile is present, even if the flag was set earlier.
		/// </summary>
		private bool ReadyToPost
		{
			get
			{
				return (Profile != null) && readyToPost;
			}
			set
			{
				readyToPost = value;
			}
		}

		/// <summary>
		/// Forms half of each cache key and picks the service call in GetLeaderboardFromServer,
		/// where AroundMe is handled by the default branch.
		/// </summary>
		public enum RequestMethod
		{
			Top,
			AroundMe,
			Rank,
			TopLocal,
			AroundMeLocal,
			Friends
		};

		public int CacheSeconds { get; set; }

		[Remote(RemoteAttribute.Permission.Anyone, RemoteAttribute.Permission.Client)]
		public void InvalidateCache()
		{
			// When CheckAndInvoke returns true the method returns without touching the local
			// cache. Otherwise every cached entry is dropped, for every id and method.
			if (this.RemoteCall(true, "InvalidateCache", "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\LeaderboardsComponent.cs", "InvalidateCache", 147).CheckAndInvoke())
				return;
			leaderboardCache.Clear();
		}
		/// <summary>
		/// Passed to UI callbacks. On success or failure Data holds "global" and "totalEntries",
		/// plus the event fields when an event was given. On timeout Data stays null.
		/// </summary>
		public class UILeaderboardRequestResponse
		{
			public enum RequestStatus
			{
				Success,
				Failure,
				Timeout,
			};

			public RequestStatus Status { get; set; }

			public string ErrorMessage { get; set; }

			public void SetTimeout()
			{
				Status = RequestStatus.Timeout;
			}

			public Dictionary<string, object> Data { get; set; }
		};

		/// <summary>
		/// The handler is subscribed before LoadAsync so that table changes raised by this load
		/// reach LeaderboardsDatabaseChanged. Every cache method below assumes the dictionary
		/// created here exists.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();

			leaderboardsDatabaseLoader.TablesChanged += LeaderboardsDatabaseChanged;
			leaderboardsDatabaseLoader.LoadAsync("Design/Leaderboards.xlsx", World, false, World.GetGlobalComponent<GameClientComponent>().DLCTask);

			leaderboardCache = new Dictionary<Tuple<string, RequestMethod>, Tuple<DateTime, LeaderboardData>>();
		}

		/// <summary>
		/// Removing before adding keeps a single subscription if OnStart runs more than once.
		/// </summary>
		public override void OnStart()
		{
			if (World.IsServer())
			{
				World.RemoveHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
				World.AddHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
			}
		}

		public List<LeaderboardDefinition> Leaderboards
		{
			get
			{
				// Makes sure the loader has run, so the list returned has been filled by
				// LeaderboardsDatabaseChanged.
				leaderboardsDatabaseLoader.EnsureLoaded();
				return leaderboards;
			}
		}
		private void LeaderboardsDatabaseChanged(Database database)
		{
			// Registers the definition type's namespace before the table rows are mapped onto
			// LeaderboardDefinition objects.
			Database.AddNamespaceFromType<LeaderboardDefinition>();
			leaderboards = database.LoadTableAsList<LeaderboardDefinition>("Leaderboards");
		}
		/// <summary>
		/// One-shot: it unsubscribes after the first profile arrives. It then hooks score changes,
		/// registers the matchers and sets the flag so the next OnUpdate posts pending scores.
		/// </summary>
		private void ProfileLoaded(object sender, EventArgs e)
		{
			ProfileComponent.ProfileEventArgs profileEvArg = (ProfileComponent.ProfileEventArgs)e;
			Profile = (PlayerProfileComponent)profileEvArg.Profile;
			World.RemoveHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);

			Profile.LeaderboardSection.LeaderboardDataChangedEvent += OnLeaderboardScoreChanged;
			RegisterAllListener();

			ReadyToPost = true;
		}
		private void RegisterAllListener()
		{
			foreach (LeaderboardDefinition leaderboardDef in Leaderboards)
			{
				// Null rows are skipped; each matcher is tied to this profile and its own
				// leaderboard id.
				leaderboardDef?.Matcher.Register(Profile, leaderboardDef.LeaderboardId);
			}
		}
		public override void OnUpdate()
		{
			base.OnUpdate();
			// Runs once after the profile loads because the flag is cleared right after posting.
			// Later changes are posted through OnLeaderboardScoreChanged.
			if (ReadyToPost)
			{
				Profile.LeaderboardSection.PostDirtyLeaderboard();
				ReadyToPost = false;
			}
		}

		protected override void OnDestroy() 
		{
			base.OnDestroy();
			// The loader was subscribed and started in OnCreate; it is released here with the
			// component.
			leaderboardsDatabaseLoader.Dispose();
		}

		/// <summary>
		/// The section's event supplies the leaderboard id as key and an int score as value; only
		/// the server posts.
		/// </summary>
		private void OnLeaderboardScoreChanged(object key, object value)
		{
			if (World.Synchronization.IsServer)
			{
				PostScore(Profile, (int)value, (string)key);
			}
		}

		/// <summary>
		/// Case-insensitive substring test; for example "Season_GuildWar_3" returns true.
		/// </summary>
		public bool IsGuildwarLeaderboard(string leaderboardId)
		{
			return leaderboardId.ToLower().Contains("guildwar");
		}

		/// <summary>
		/// A missing event id throws in GetEventById, so the null-conditional only guards a null
		/// entry stored in the map.
		/// </summary>
		private void PostEventScore(PlayerProfileComponent profile, int score, string eventId)
		{
			RewardableEvent tle = GetEventById(eventId);
			PostScore(profile, score, tle?.LeaderboardId);
		}
		private void PostScore(PlayerProfileComponent profile, int score, string leaderboardId)
		{
			// For a developer profile, "arena" becomes "arena_dev". Reads in FetchLeaderBoard
			// apply the same suffix, so developer scores stay on separate boards.
			var lid = profile.IsDeveloper ? $"{leaderboardId}_dev" : leaderboardId;
			// The post runs detached under the component's cancellation token; its bool result is
			// not observed here.
			MoreAsync.FireAndForgetTask(PostScoreRequest(profile, lid, score, CancellationToken));
		}
		private async Task<bool> PostScoreRequest(PlayerProfileComponent profile, string leaderboardId, int score, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
		{
			bool ret = true;
			try
			{
				// Falls back to "Guest" when the profile or its name is null.
				string name = profile?.PlayerName ?? "Guest";
				await profile.Session.GetService<LeaderboardService>().GetLeaderboard(leaderboardId).PostScore(score, name, GetCustomPostData(profile.FedId), default(ReplaceWhen), ct);
			}
			catch (Exception)
			{
				// Invalid leadboardId
				ret = false;
			}
			return ret;
		}
		/// <summary>
		/// Builds the custom fields stored with each posted score. GetEntriesObject and
		/// GetClanObject later read back the underscore keys for other players' rows.
		/// UpdateHeroOption runs before GetHeroRep so that the representative hero reflects the
		/// current options.
		/// </summary>
		public CustomProperties GetCustomPostData(Ixtarex.OnlinePlatform.Credential fedId)
		{
			var profile = World.Profile.GetUserComponent<PlayerProfileComponent>(fedId);
			var name = profile.SocialPlayerName;
			profile.UpdateHeroOption();
			var rep = profile.GetHeroRep();
			var repOutfitInfo = "";
			if( rep?.Outfit != null){
			// Formats as "outfit id:level", for example "A7:3" for outfit A7 at level 3 in the
			// hero's element.
			repOutfitInfo = $"{rep.Outfit.OutfitID}:{rep.Outfit.GetLevel(rep.GetElement())}";
			}

			var data = new CustomProperties()
			{
				{ "_level", profile.GetPlayerLevel().ToString()},
				{ "_name", name},
				{ "_fed_id", profile.FedId},
				{ "_rep_hero_id", rep?.HeroID??""},
				{ "_rep_hero_outfit_info", repOutfitInfo},
				{ "_avatar", $"heroPortraits/{profile.RepHeroId}.png"},
				{ "_battleRating", profile.GetPlayerProfileBattleRating().ToString()},
			};

			// Clan keys are added only when the user has a clan; GetClanObject uses the presence
			// of "_clanId" to decide whether a row shows a clan.
			var clan = World.Clan?.GetUserComponent<ClanComponent>(fedId)?.Clan;
			if (clan != null)
			{
				data.Add("_clan", clan.Name);
				data.Add("_clanId", clan.Id);
				data.Add("_clanIcon", clan.AvatarUrl);
				data.Add("_clanAlias", clan.GetClanAlias());
			}

			return data;
		}

		private RewardableEvent GetEventById(string eventId)
		{
			// The dictionary indexer throws KeyNotFoundException for an unknown event id rather
			// than returning null.
			return RewardableMap[eventId];
		}
		/// <summary>
		/// The return value tells whether the (id, method) key was already cached when the fetch
		/// began. On a hit the async chain completes without yielding, so the callback has already
		/// run by the time this returns true. For clan leaderboards the player's clan id is passed
		/// on as the entry to centre on.
		/// </summary>
		public bool FetchLeaderBoard(System.Action<UILeaderboardRequestResponse> callback, string leaderboardId, bool aroundMe = false)
		{
			var profile = World.GetProfile();
			string lid = profile.IsDeveloper ? $"{leaderboardId}_dev" : leaderboardId;
			string selfClanId = null;
			if (IsClanLeaderboard(leaderboardId, World.GetProfile()))
			{
				selfClanId = World.Clan.GetUserComponent<GameClanComponent>().Clan?.Id;
			}
			return NativeGetLeaderboard(callback, lid, aroundMe,selfClanId);
		}
		private bool NativeGetLeaderboard(Action<UILeaderboardRequestResponse> callback, string leaderboardId, bool aroundMe = false,string entryId = null)
		{
			// A null id becomes empty, which NativeGetLeaderboardAsync reports as a Failure
			// response without calling the server.
			MoreAsync.FireAndForgetTask(NativeGetLeaderboardAsync(callback, leaderboardId ?? string.Empty, aroundMe ? RequestMethod.AroundMe : RequestMethod.Top, null, entryId, World.LevelCancellationToken));
			return 	IsInsideCache(leaderboardId ?? string.Empty, aroundMe ? RequestMethod.AroundMe : RequestMethod.Top);
		}
		private bool NativeGetEventLeaderboard(Action<UILeaderboardRequestResponse> callback, string eventId,string entryId = null)
		{
			// Event variants look up the event's leaderboard and pass the event along, so
			// AddLeaderboardOperationInfo adds header and rank text.
			RewardableEvent tle = GetEventById(eventId);
			MoreAsync.FireAndForgetTask(NativeGetLeaderboardAsync(callback, tle?.LeaderboardId ?? string.Empty, RequestMethod.Top, tle,entryId, World.LevelCancellationToken));
			return IsInsideCache(tle?.LeaderboardId ?? string.Empty, RequestMethod.Top);
		}
		private bool NativeGetEventLeaderboardAround(Action<UILeaderboardRequestResponse> callback, string eventId,string entryId=null)
		{
			RewardableEvent tle = GetEventById(eventId);
			MoreAsync.FireAndForgetTask(NativeGetLeaderboardAsync(callback, tle?.LeaderboardId ?? string.Empty, RequestMethod.AroundMe, tle,entryId, World.LevelCancellationToken));
			return IsInsideCache(tle?.LeaderboardId ?? string.Empty, RequestMethod.AroundMe);
		}
		private bool NativeGetEventLeaderboardFriends(Action<UILeaderboardRequestResponse> callback, string eventId,string entryId=null)
		{
			RewardableEvent tle = GetEventById(eventId);
			MoreAsync.FireAndForgetTask(NativeGetLeaderboardAsync(callback, tle?.LeaderboardId ?? string.Empty, RequestMethod.Friends, tle,entryId, World.LevelCancellationToken));
			return IsInsideCache(tle?.LeaderboardId ?? string.Empty, RequestMethod.Friends);
		}
		private void NativeGetEventRank(Action<UILeaderboardRequestResponse> callback, string eventId)
		{
			RewardableEvent tle = GetEventById(eventId);
			MoreAsync.FireAndForgetTask(NativeGetLeaderboardRankAsync(callback, tle?.LeaderboardId ?? string.Empty, World.LevelCancellationToken));
		}
		private void NativeGetEventRankedRewards(Action<UILeaderboardRequestResponse> callback, string eventId)
		{
			MoreAsync.FireAndForgetTask(NativeGetRankedRewardsAsync(callback, eventId, World.LevelCancellationToken));
		}

		/// <summary>
		/// Fetches the event's Top data, which is cached as a side effect. The callback receives
		/// null, not the dictionary assembled here.
		/// </summary>
		private async Task<bool> NativeGetRankedRewardsAsync(Action<UILeaderboardRequestResponse> callback, string eventId, System.Threading.CancellationToken ct)
		{
			List<object> rewardsObject;
			RewardableEvent rewardableEvent = GetEventById(eventId);
			Dictionary<string, object> data = new Dictionary<string, object>();
			if (rewardableEvent != null)
			{
				string leaderboardId = rewardableEvent.LeaderboardId;
				LeaderboardData leaderboardData = await GetLeaderboardAsync(leaderboardId, RequestMethod.Top, ct);
				rewardsObject = new List<object>();
				data["rewards"] = rewardsObject;
				AddLeaderboardOperationInfo(rewardableEvent, leaderboardData, data);
			}
			
			callback?.Invoke(null);
			return true;
		}

		/// <summary>
		/// An empty id or null data produces a Failure response with empty entries and zero
		/// totalEntries. Cancellation produces a Timeout response with no Data. Any other exception
		/// escapes before the callback, so the callback is not invoked in that case.
		/// </summary>
		private async Task<bool> NativeGetLeaderboardAsync(Action<UILeaderboardRequestResponse> callback, string leaderboardId, RequestMethod method, RewardableEvent tle = null,string entryId = null, System.Threading.CancellationToken ct = default(System.Threading.CancellationToken))
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			LeaderboardData leaderboardData = null;

			var response = new UILeaderboardRequestResponse(); 
			try
			{
				if (!string.IsNullOrEmpty(leaderboardId))
				{
					leaderboardData = await GetLeaderboardAsync(leaderboardId, method, ct,entryId);
				}

				if (leaderboardData != null)
				{
					var profile = World.GetProfileComponent();
					// Entry shaping uses the local profile to rebuild the player's own row and to
					// decide whether this is a clan board.
					data["global"] = GetLeaderboardObject(leaderboardId, leaderboardData, profile);

					response.Status = UILeaderboardRequestResponse.RequestStatus.Success;
				}
				else
				{
					data["global"] = GetLeaderboardObject(string.Empty, null, null);

					response.Status = UILeaderboardRequestResponse.RequestStatus.Failure;
					response.ErrorMessage = $"Empty Leaderboard data for Id {leaderboardId}s";
				}

				data["totalEntries"] = (leaderboardData != null) ? leaderboardData.totalEntries : 0;
				AddLeaderboardOperationInfo(tle, leaderboardData, data);
				response.Data = data;
			}
			catch (OperationCanceledException)
			{
				response.SetTimeout();
			}
			callback?.Invoke(response);
			return true;
		}

		private async Task<bool> NativeGetLeaderboardRankAsync(Action<UILeaderboardRequestResponse> callback, string leaderboardId, System.Threading.CancellationToken ct)
		{
			// Only fills the Rank cache entry; the callback gets null.
			if (!string.IsNullOrEmpty(leaderboardId))
			{
				LeaderboardData leaderboardData = await GetLeaderboardAsync(leaderboardId, RequestMethod.Rank, ct);
			}
			callback?.Invoke(null);
			return true;
		}
		/// <summary>
		/// Tests only whether the key is present; the stored timestamp and the current time are not
		/// compared.
		/// </summary>
		private bool IsInsideCache(string leaderboardId, RequestMethod method)
		{
			var currentTime = World.GetServerTime();

			Tuple<DateTime, LeaderboardData> cacheEntry;
			if (leaderboardCache.TryGetValue(Tuple.Create(leaderboardId, method), out cacheEntry))
			{
					return true;
			}
			return false;
		}
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client)]
		public void RemoveFromCache(string leaderboardId, RequestMethod method,bool isDevelopper)
		{
			var result = this.RemoteCall(true, "RemoveFromCache", "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\LeaderboardsComponent.cs", "RemoveFromCache", 494);
			if (result.ShouldInvoke)
			{
				result.Invoke(leaderboardId, method,isDevelopper);
				return;
			}
			
			// Adds the developer suffix unless the id already contains "dev". For example "arena"
			// becomes "arena_dev", while "devchallenge" is left as is.
			if(isDevelopper && !leaderboardId.Contains("dev")) leaderboardId += "_dev";
			var key = Tuple.Create(leaderboardId, method);
			// Only this method's entry is removed. The Rank copy stored by GetLeaderboardAsync
			// under the same id stays cached.
			leaderboardCache.Remove(key);
		}

		/// <summary>
		/// Returns cached data on a hit and fetches it on a miss. A null result is neither cached
		/// nor retried here. A successful non-Rank fetch is also stored under the Rank key. For
		/// example, fetching ("arena", Top) fills both ("arena", Top) and ("arena", Rank), and both
		/// share one data object.
		/// </summary>
		private async Task<LeaderboardData> GetLeaderboardAsync(string leaderboardId, RequestMethod method , System.Threading.CancellationToken ct, string forEntryId = null)
		{
			var currentTime = World.GetServerTime();

			LeaderboardData leaderboardData;
			Tuple<DateTime, LeaderboardData> cacheEntry;
			if (leaderboardCache.TryGetValue(Tuple.Create(leaderboardId, method), out cacheEntry))
			{
				// cache hit
				leaderboardData = cacheEntry.Item2;
			}
			else
			{
				// The timestamp is taken before the await, so it marks when the request started.
				var timestamp = currentTime;
				leaderboardData = await GetLeaderboardFromServer(leaderboardId, method, forEntryId, ct);
				if (leaderboardData == null)
				{
					return null;
				}
				cacheEntry = Tuple.Create(timestamp, leaderboardData);
				// A failed request returns null from GetLeaderboardFromServer and is not cached.
				leaderboardCache[Tuple.Create(leaderboardId, method)] = cacheEntry;

				if (method != RequestMethod.Rank)
				{
					leaderboardCache[Tuple.Create(leaderboardId, RequestMethod.Rank)] = cacheEntry;
				}
			}

			return leaderboardData;
		}

		/// <summary>
		/// When RemoteRequest reports that the call should be forwarded, the result comes back from
		/// the remote side. Otherwise the calling peer's session is used if a source is given, else
		/// the world's own session. With no session an empty LeaderboardData is returned, and
		/// because it is not null it gets cached. A failed online request returns null.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Anyone, RemoteAttribute.Permission.Server)]
		private async Task<LeaderboardData> GetLeaderboardFromServer(string leaderboardId, RequestMethod method,string forEntryId,System.Threading.CancellationToken ct, Ixtarex.Engine.RemoteSource source = null)
		{
			var rpc = this.RemoteRequest("GetLeaderboardFromServer", "D:\\Projects\\DHC\\Android\\trunk\\Game\\Components\\Meta\\LeaderboardsComponent.cs", "GetLeaderboardFromServer", 533);
			if (rpc.ShouldInvoke)
			{
				return (LeaderboardData)await rpc.InvokeAsync(leaderboardId, method, forEntryId, ct);
			}

			var serverSession = (source != null) ? source.Session : World.Authentication.Session;

			if (serverSession != null)
			{
				try
				{
					var leaderboard = serverSession.GetService<LeaderboardService>().GetLeaderboard(leaderboardId);
					LeaderboardData leaderboardData = new LeaderboardData();

					// Maximum number of entries kept by the trim below; the AroundMe branch
					// resizes it.
					int retEntriesCount = DefaultLeaderboardSize;
					switch (method)
					{
						case RequestMethod.Top:
							leaderboardData = await leaderboard.Top(0, DefaultLeaderboardSize,ct,forEntryId);
							break;
						case RequestMethod.TopLocal:
							leaderboardData = await leaderboard.TopLocal(0, DefaultLeaderboardSize, -1, ct);
							break;
						case RequestMethod.Rank:
							{
								// Rank fills only myEntry, taken from SelfEntry, on the fresh
								// LeaderboardData created above.
								var data = leaderboardData;
								var myEntry = data.myEntry;
								var myEntrybis = await leaderboard.SelfEntry(ct);
								data.myEntry = myEntrybis;
							}
							break;
						case RequestMethod.AroundMeLocal:
							leaderboardData = await leaderboard.AroundMeLocal(0, DefaultLeaderboardSize, -1, ct);
							break;
						case RequestMethod.Friends:
							leaderboardData = await leaderboard.Friends(ct, 0, DefaultLeaderboardSize);
							break;
						default:
							{
								// The window holds DefaultAroundMeSize entries on each side plus
								// the player: 50 * 2 + 1 = 101.
								retEntriesCount = (DefaultAroundMeSize * 2) + 1;
								leaderboardData = await leaderboard.AroundMe(0, retEntriesCount, ct, forEntryId ??"me");
								int position = leaderboardData.myEntry?.Rank ?? 0; // 1 based
								// Near the bottom of the board the window is shortened. For
								// example, rank 990 of 1000 gives 990 + 50 > 1000, so 50 + 1 +
								// (1000 - 990) = 61 entries are kept.
								if (leaderboardData.myEntry != null && position + DefaultAroundMeSize > leaderboardData.totalEntries)
								{
									retEntriesCount = DefaultAroundMeSize + 1 + (leaderboardData.totalEntries - position);
								}
							}
							break;
					}
					
					// Drops entries beyond retEntriesCount in case the service returned more than
					// were asked for.
					if (leaderboardData.entries.Count() > retEntriesCount)
					{
						leaderboardData.entries.RemoveRange(retEntriesCount, leaderboardData.entries.Count() - retEntriesCount);
					}

					return leaderboardData;
				}
				catch (Ixtarex.OnlinePlatform.OnlineRequestFailedException)
				{
					return null;
				}
			}

			return new LeaderboardData();
		}
		/// <summary>
		/// Only event requests get the header, the localized labels and the player's rank; plain
		/// requests add nothing.
		/// </summary>
		private void AddLeaderboardOperationInfo(RewardableEvent tle, LeaderboardData leaderboardData, Dictionary<string, object> data)
		{
			if (tle != null)
			{
				data["descriptionText"] = tle.LeaderboardHeader;
				data["timeLeftText"] = World.Localization.FormatString("menu.EventEndsTitle");
				data["trackedScoreText"] = World.Localization.FormatString("menu.CurrentRank");
				data["trackedScore"] = GetFormattedPlayerRank(leaderboardData);
			}
		}
		/// <summary>
		/// Returns the player's own rank when known and not -1. Otherwise it returns one past the
		/// last entry when the board is non-empty, so an unranked player on a 200-entry board gets
		/// 201. With no data or an empty board it returns -1.
		/// </summary>
		private int GetFormattedPlayerRank(LeaderboardData data)
		{
			if (data != null)
			{
				if (data.myEntry != null && data.myEntry.Rank != -1)
				{
					return data.myEntry.Rank;
				}
				else
				{
					if (data.totalEntries > 0)
					{
						return data.totalEntries + 1;
					}
				}

			}
			return -1;
		}
		/// <summary>
		/// Returns null when the entry has no "_clanId". A missing icon falls back to the lock
		/// image.
		/// </summary>
		private object GetClanObject(JToken data)
		{
			string clanId = data.SafeGetString("_clanId");
			if (clanId != null)
			{
				return new { Id = clanId, Name = data.SafeGetString("_clan", ""), Avatar = data.SafeGetString("_clanIcon", "Menus/assets/png/lock.png") };
			}
			return null;
		}

		/// <summary>
		/// For example, "weekly_clan_score" matches through "_clan_". A coop leaderboard counts as
		/// well, as judged by the profile.
		/// </summary>
		public bool IsClanLeaderboard(string leaderboardId,  PlayerProfileComponent profile)
		{
			return leaderboardId.Contains("clan_battle_rating") || profile.IsCoopLeaderboard(leaderboardId) || leaderboardId.Contains("_clan_");
		}
		private Dictionary<string, object> GetLeaderboardObject(string leaderboardId, LeaderboardData data, PlayerProfileComponent profile)
		{
			// GetEntriesObject runs first because it can set data.myEntry for clan boards, and
			// GetMyEntryObject then reads that entry's score and rank.
			if (data != null)
			{
				var entriesObject = GetEntriesObject(leaderboardId, data, profile);
				var myEntryObject = GetMyEntryObject(data, profile);
				return new Dictionary<string, object>()
				{
					{ "myEntry", myEntryObject },
					{ "entries", entriesObject }
				};
			}
			else
			{
				return new Dictionary<string, object>()
				{
					{ "entries", new List<object>() }
				};
			}
		}
		/// <summary>
		/// On personal boards the player's row is found by comparing myEntry's credential string
		/// with each entry's "credential" value. On clan boards the comparison uses the player's
		/// clan id, and the anonymous type keeps the none check from blocking it. A matching
		/// personal row is rebuilt from the local profile rather than from the server entry.
		/// </summary>
		private List<object> GetEntriesObject(string leaderboardId, LeaderboardData data, PlayerProfileComponent profile)
		{
			bool isClanLeaderboard = IsClanLeaderboard(leaderboardId, profile);
			var clanComponent = World.Clan.GetUserComponent<GameClanComponent>();
			var socialComponent = World.Social.GetUserComponent<SocialComponent>();

			var entriesObject = new List<object>();

			var credentialId = isClanLeaderboard ? default(Credential) : (data.myEntry?.Credential ?? default(Credential));
			var currentType = isClanLeaderboard ? CredentialType.anonymous : credentialId.CredentialType;
			var matchValue = isClanLeaderboard ? clanComponent.Clan?.Id : (string)credentialId;
			foreach (LeaderboardEntry entry in data.entries)
			{
				bool isSelf = currentType != CredentialType.none && matchValue == entry.Data.SafeGetString("credential",string.Empty);
					
				if (isSelf)
				{
					// Save myEntry for further read
					if (isClanLeaderboard)
					{
						data.myEntry = entry;
						// Passing data lets the clan row carry a "ranked" flag.
						entriesObject.Add(GetClanEntryObject(entry, profile, isSelf,data));
					}else{
						entriesObject.Add(GetMyEntryObject(data, profile));
					}
				}
				else
				{
					Dictionary<string, object> o = null;
					if (isClanLeaderboard)
					{
						o = GetClanEntryObject(entry, profile, false);
					}
					else
					{
						var userInfo = socialComponent?.GetUserInfos(Sns.Facebook);

						var friend = userInfo?.Friends.FirstOrDefault(x => x.FedId == entry.FedId);

						string avatarURL = userInfo?.Friends.FirstOrDefault()?.CurrentAvatarPath;

						// Values are read from the custom fields posted by GetCustomPostData,
						// defaulting level to 1 and battle rating to 0 when missing.
						o = new Dictionary<string, object>()
						{
							{ "name", entry.Data.SafeGetString("_name", string.Empty) },
							{ "isSelf", false },
							{ "score", entry.Score },
							{ "fedId", entry.FedId},
							{ "rank", entry.Rank },
							{ "clan", GetClanObject(entry.Data) },
							{ "level", entry.Data.SafeGetInt("_level", 1) },
							{ "refheroid", entry.Data.SafeGetString("_rep_hero_id","")},
							{ "avatar",entry.Data.SafeGetString("_avatar","")},
							{ "battleRating", entry.Data.SafeGetInt("_battleRating",0)},
						};
					}
					entriesObject.Add(o);
				}
			}
			return entriesObject;
		}
		/// <summary>
		/// Name, level, hero and battle rating come from the local profile. Score and rank come
		/// from the board, with score 0 when there is no own entry.
		/// </summary>
		private object GetMyEntryObject(LeaderboardData data, PlayerProfileComponent profile)
		{
			var myEntry = data.myEntry;
			JToken entryData = new JObject();
			int rank = GetFormattedPlayerRank(data);
			// For example, rank 201 on a 200-entry board gives false, as does the -1 returned for
			// an empty board.
			bool ranked = rank > 0 && rank <= data.totalEntries;

			return new Dictionary<string, object>()
			{
				{ "name", profile.PlayerName },
				{ "isSelf", true },
				{ "score", (myEntry != null) ? myEntry.Score : 0 },
				{ "rank", rank },
				{ "clan", GetClanObject(entryData) },
				{ "level", profile.GetPlayerLevel() },
				{ "refheroid",profile.RepHeroId},
				{ "avatar",$"heroPortraits/{profile.RepHeroId}.png"},
				{ "battleRating", profile.GetPlayerProfileBattleRating()},
				{ "fedId", (string)profile.FedId },
				{ "ranked", ranked }
			};
		}

		/// <summary>
		/// Reads the clan row's own custom keys, "_id", "_alias" and "_member_size". "ranked" is
		/// added only for the player's own clan row when data is given.
		/// </summary>
		private Dictionary<string, object> GetClanEntryObject(LeaderboardEntry entry, PlayerProfileComponent profile, bool isSelf = false, LeaderboardData data = null)
		{
			var o = new Dictionary<string, object>()
		{
			{ "name", entry.Data.SafeGetString("_name", string.Empty) },
			{ "isSelf", isSelf },
			{ "score", entry.Score },
			{ "clanId", entry.Data.SafeGetString("_id",string.Empty)},
			{ "rank", entry.Rank },
			{ "level", entry.Data.SafeGetInt("_level", 1) },
			{ "alias", entry.Data.SafeGetString("_alias", string.Empty) },
			{ "member_size", entry.Data.SafeGetInt("_member_size", 0) }
		};

			if(isSelf && data!=null) {
				bool ranked = entry.Rank > 0 && entry.Rank <= data.totalEntries;
				o["ranked"] = ranked;
			}

			return o;
		}

		public class RewardableEvent
		{
			/// <summary>
			/// These defaults apply to events created without explicit values.
			/// </summary>
			public string LeaderboardId { get; set; } = "default";

			public string LeaderboardHeader { get; set; } = "Default Leaderboard Header";
		}

		/// <summary>
		/// Keyed by event id and read through GetEventById. It has no setter, so only its contents
		/// can change.
		/// </summary>
		public Dictionary<string, RewardableEvent> RewardableMap { get; } = new Dictionary<string, RewardableEvent>();

		/// <summary>
		/// Entry count requested for Top, TopLocal, AroundMeLocal and Friends, and the trim limit
		/// for those methods.
		/// </summary>
		public int DefaultLeaderboardSize { get; set; } = 100;
		/// <summary>
		/// Entries on each side of the player in an AroundMe window.
		/// </summary>
		public int DefaultAroundMeSize { get; set; } = 50;

		/// <summary>
		/// Created with the component, started in OnCreate and disposed in OnDestroy.
		/// </summary>
		private Game.Util.DatabaseLoader leaderboardsDatabaseLoader = new Game.Util.DatabaseLoader();

		/// <summary>
		/// One row of the "Leaderboards" table. Its Matcher is registered against the profile once
		/// the profile has loaded.
		/// </summary>
		public class LeaderboardDefinition
		{
			public string LeaderboardId { get; private set; }
			public string TabStringId { get; private set; }
			public string TitleStringId { get; private set; }
			public LeaderboardMatcher Matcher { get; set; }
			public bool DisplayScore { get; set; } = true;
		}
	};
}
