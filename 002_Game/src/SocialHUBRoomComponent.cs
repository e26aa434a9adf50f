/*
 * Builds the main-menu social hub room and fills it with the player's representative hero, heroes
 * of matched players and the top entries of an event leaderboard. Once a profile is ready, either
 * at start or through the profile-loaded event, InitAll subscribes to profile changes, posts the
 * player's hero spawn, starts the leaderboard load and fetches social matches from a temporary
 * cache or a matcher query. Spawns run as fire-and-forget tasks bound to the level cancellation
 * token. CRM-driven rules can swap hero ids and outfits. Scriptable methods toggle the leaderboard
 * section's name labels and swap the main camera, and deactivation hides characters until
 * reactivation.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.Morpheme;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.Leaderboard;
using Ixtarex.OnlinePlatform.Locked;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	[Scriptable]
	public class SocialHUBRoomComponent : MainMenuRoomComponent
	{
		private MainCharacterManagerComponent mainCharacterManager;
		/// <summary>
		/// When set, this camera takes precedence over the character manager's top-down camera in
		/// SetMainCamera.
		/// </summary>
		private CameraComponent mainCameraOverride;
		private PlayerPartySpawnerComponent partySpawner;
		private GameObject playerCharacter;
		private PlayerProfileComponent playerProfile;
		private string eventLeaderboardId;
		private LeaderboardData eventLeaderboardData;
		/// <summary>
		/// Throttle flag: while true, other social characters wait before enabling. It is cleared
		/// by a callback posted to the world context, so at most one social character becomes
		/// enabled per posted cycle.
		/// </summary>
		private bool socialCharacterSpawnedThisFrame;
		/// <summary>
		/// Tracks whether the leaderboard section is open, so leaderboard characters that finish
		/// spawning later get their name label enabled or disabled to match.
		/// </summary>
		private bool inLeaderboardSection;

		/// <summary>
		/// When true, leaderboard characters are spawned once, as soon as leaderboard data arrives.
		/// When false, they are spawned on entering the leaderboard section and removed on leaving
		/// it.
		/// </summary>
		public static bool AlwaysOnEventLeaderboard { get; set; } = true;
		public float LeaderboardCharactersGradientMultiplier { get; set; } = 2.5f;
		/// <summary>
		/// Indexed like socialItems: the list at index i becomes the path node list for the social
		/// character spawned from item i, and missing or empty entries are skipped.
		/// </summary>
		public List<List<NeutralPathNodeComponent>> NodeLists { get; set; } = new List<List<NeutralPathNodeComponent>>();
		[FileName("All", "*.tx")]
		public string NameDisplayTemplate { get; set; }
		public PlayerProfileComponent.EventType LeaderboardEventType { get; set; } = PlayerProfileComponent.EventType.Moba;

		public event EventHandler<string> EnteredLeaderboardSectionEvent;
		public event EventHandler ExitedLeaderboardSectionEvent;
		public event EventHandler EnteredSocialHubEvent;

		public bool CamChange = false;

		public List<MatcherComponent.MatcherSocialItem> socialItems = new List<MatcherComponent.MatcherSocialItem>();
		private List<SocialHUBLeaderboardNameComponent> eventLeaderboardNames = new List<SocialHUBLeaderboardNameComponent>();
		/// <summary>
		/// Snapshot taken on deactivation of the characters and pets that were active, so
		/// activation re-enables exactly those objects.
		/// </summary>
		private List<GameObject> charactersToEnable = new List<GameObject>();
		private Random rand = new Random();

		public SocialHUBRoomComponent() 
		{
			DefaultRoom = true;
		}

		public override void OnStart()
		{
			base.OnStart();

			this.mainCharacterManager = this.World.EnumerateActiveComponents<MainCharacterManagerComponent>(0).FirstOrDefault();
			this.partySpawner = GetComponent<PlayerPartySpawnerComponent>();

			// If the profile is not yet initialized, initialization waits for the ProfileLoaded
			// routed event so InitAll always works on a ready profile.
			playerProfile = this.World.GetProfile();
			if (this.playerProfile != null && this.playerProfile.IsInitialized)
			{
				InitAll(this.playerProfile);
			}
			else
			{
				World.AddHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, new RoutedEventHandler<ProfileComponent.ProfileEventArgs>(ProfileLoaded));
			}

			UseMenusShaders = false;
		}

		void ProfileLoaded(object sender, EventArgs e)
		{
			PlayerProfileComponent profile = (PlayerProfileComponent)((ProfileComponent.ProfileEventArgs)e).Profile;

			InitAll(profile);
		}

		/// <summary>
		/// Central setup, reached from OnStart or ProfileLoaded. It stores the profile, requests
		/// social items, hooks the profile events that OnStop unhooks, and starts both the rep hero
		/// spawn and the leaderboard load.
		/// </summary>
		private void InitAll(PlayerProfileComponent profile)
		{
			this.playerProfile = profile;

			InitializeSocialItems(profile);

			// When the profile has a rep hero, the global spawner's default character list is
			// emptied before the rep hero is spawned.
			if (!string.IsNullOrEmpty(profile.GetHeroRep()?.HeroID))
				World.GetGlobalComponent<PlayerPartySpawnerComponent>().DefaultCharacterID = new List<string>();

			profile.RepHeroChangedEvent += RepHeroChanged;
			profile.PropertyChanged += PlayerProfilePropertyChanged;

			// Posting defers the spawn to a later run of the world context instead of spawning
			// inside initialization.
			this.World.Context.Post(_ => SpawnRepHero(), null);

			MoreAsync.FireAndForgetTask(LoadEventLeaderboard(this.World.LevelCancellationToken));
		}

		public override void OnStop()
		{
			base.OnStop();

			if (playerProfile != null)
			{
				this.playerProfile.RepHeroChangedEvent -= this.RepHeroChanged;
				this.playerProfile.PropertyChanged -= this.PlayerProfilePropertyChanged;
			}

			World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, new RoutedEventHandler<ProfileComponent.ProfileEventArgs>(ProfileLoaded));
		}

		private void SpawnRepHero()
		{
			// With no rep hero, nothing is spawned and playerCharacter keeps its current value.
			HeroDef repHero = this.playerProfile.GetHeroRep();

			if (repHero is HeroDef)
			{
				string heroId = GetReplacementRepId(repHero.HeroID, true);
				// The CRM replacement outfit is used only when the hero id itself was replaced;
				// otherwise the hero's equipped outfit is kept. An outfit id that is absent from
				// the profile's outfits yields null.
				string outfitId = heroId != repHero.HeroID ? GetReplacementOutfit(true) : repHero.EquippedOutfit;
				OutfitDef outfit = !string.IsNullOrEmpty(outfitId) ? playerProfile.Outfits.FirstOrDefault(x => x.OutfitID == outfitId) : null;
				this.playerCharacter = this.World.GetGlobalComponent<PlayerPartySpawnerComponent>().SpawnPlayerCharacter(heroId: heroId, zeroBasedStar: 2, zeroBasedLevel: 0, outfit: outfit)?.GameObject;
				this.AddSocialCharacter(this.playerCharacter, playerProfile.PlayerName, (string)this.playerProfile.FedId);
			}
		}

		/// <summary>
		/// Without a session nothing loads. The CRM user component is awaited first, then the
		/// current leaderboard id for LeaderboardEventType is resolved and its data retrieved.
		/// </summary>
		private async Task LoadEventLeaderboard(CancellationToken ct)
		{
			if (World.Authentication.Session == null)
				return;

			await World.CRM.GetUserComponentAsync<GameCrmComponent>(playerProfile.FedId, ct);
			ct.ThrowIfCancellationRequested();

			eventLeaderboardId = playerProfile.GetCurrentLeaderboardId(LeaderboardEventType);

			await RetrieveEventLeaderboardData(ct, playerProfile);
			ct.ThrowIfCancellationRequested();
		}

		public override void OnActivate()
		{
			base.OnActivate();

			// Disposed objects from the snapshot are set to disabled rather than re-enabled.
			foreach (GameObject character in charactersToEnable)
			{
				character.Enabled = !character.IsDisposed();
			}
		}

		public override void OnDeactivate()
		{
			base.OnDeactivate();

			charactersToEnable = this.World.EnumerateActiveComponents<CharacterComponent>(0).Select(x => x.GameObject)
				.Concat(this.World.EnumerateActiveComponents<PetComponent>(0).Select(x => x.GameObject))
				.ToList();

			foreach (GameObject character in charactersToEnable)
			{
				character.Enabled = false;
			}
		}

		public List<MatcherComponent.MatcherSocialItem> GetSocialItems()
		{
			return socialItems;
		}

		/// <summary>
		/// Fetches the top five entries in descending order. An OnlineRequestFailedException is
		/// swallowed and eventLeaderboardData keeps its previous value, null on first load, so no
		/// leaderboard characters spawn from it.
		/// </summary>
		private async Task RetrieveEventLeaderboardData(CancellationToken ct, PlayerProfileComponent profile)
		{
			if (!string.IsNullOrEmpty(eventLeaderboardId))
			{
				try
				{
					var leaderboard = profile.Session?.GetService<LeaderboardService>().GetLeaderboard(eventLeaderboardId, LeaderboardSort.Descending);
					eventLeaderboardData = await leaderboard?.Top(0, 5, ct);
					ct.ThrowIfCancellationRequested();
				}
				catch (OnlineRequestFailedException)
				{
				}

				if (AlwaysOnEventLeaderboard == true)
				{
					LoadEventLeaderboardCharacters();
				}
			}
		}

		private void LoadEventLeaderboardCharacters()
		{
			// Five spawn positions are required, matching the five entries requested from the
			// leaderboard.
			if (eventLeaderboardData != null && SpawnPositions.Count >= 5)
			{
				for (int i = 0; i < eventLeaderboardData.entries.Count; i++)
				{
					string outfitItemIDUsed = null;
					int outfitLevel = 0;
					// The outfit info is expected as "id:level". For example, "cape:3" gives id
					// "cape" and level 3. Data without a colon leaves the id null and the level 0,
					// and a level that does not parse also ends up 0.
					string data = eventLeaderboardData.entries[i].Data.SafeGetString("_rep_hero_outfit_info", null);
					int colIndex = data?.IndexOf(':') ?? -1;
					if (colIndex >= 0)
					{
						outfitItemIDUsed = data.Substring(0, colIndex);
						int.TryParse(data.Substring(colIndex + 1), out outfitLevel);
					}

					MoreAsync.FireAndForgetTask(SpawnLeaderboardCharacter(World.LevelCancellationToken, i, eventLeaderboardData.entries[i].Data.SafeGetString("_rep_hero_id", string.Empty), outfitItemIDUsed, outfitLevel, eventLeaderboardData.entries[i].Data.SafeGetString("_name", string.Empty)));
				}
			}
		}

		/// <summary>
		/// Slot i is both the spawn position index and the entry's rank. A null spawn result adds
		/// nothing, so that rank gets no name label.
		/// </summary>
		private async Task SpawnLeaderboardCharacter(CancellationToken ct, int i, string heroID, string outfitID, int outfitLevel, string playerName)
		{
			GameObject characterGO = await SpawnCharacterAt(ct, i, heroID, outfitItemId: outfitID, outfitItemLevel: outfitLevel);
			if (characterGO != null)
			{
				ct.ThrowIfCancellationRequested();

				// Scales GradientLength on character materials, for example 4 × 2.5 = 10 with the
				// default multiplier.
				characterGO.AllActiveComponents.OfType<MaterialComponent>().Where(x => x.FileName.Contains("Characters")).ForEach(x => x.SetPropertyValue("GradientLength", (float)x.GetPropertyValue("GradientLength") * LeaderboardCharactersGradientMultiplier));

				SocialHUBLeaderboardNameComponent socialHUBLeaderboardNameComponent = characterGO.AddComponent<SocialHUBLeaderboardNameComponent>(playerName);
				socialHUBLeaderboardNameComponent.Enabled = inLeaderboardSection;
				eventLeaderboardNames.Add(socialHUBLeaderboardNameComponent);
			}
		}

		/// <summary>
		/// Clears slots 0 to 4, the same slots that LoadEventLeaderboardCharacters fills, then
		/// drops the name label references.
		/// </summary>
		private void UnloadEventLeaderboardCharacters()
		{
			for (int i = 0; i < 5; i++)
			{
				UnspawnCharacterAt(i);
			}
			eventLeaderboardNames.Clear();
		}

		[Scriptable]
		public void EnterMOBALeaderboardSection()
		{
			// With always-on leaderboards the characters already exist, so only their name labels
			// are toggled here.
			if (AlwaysOnEventLeaderboard == false)
			{
				LoadEventLeaderboardCharacters();
			}
			eventLeaderboardNames.ForEach(x => x.Enabled = true);
			EnteredLeaderboardSectionEvent?.Invoke(this, "");
			// Set after the labels are enabled so that characters still spawning pick up the
			// visible state.
			inLeaderboardSection = true;
		}

		[Scriptable]
		public void ExitMOBALeaderboardSection()
		{
			if (AlwaysOnEventLeaderboard == false)
			{
				UnloadEventLeaderboardCharacters();
			}
			eventLeaderboardNames.ForEach(x => x.Enabled = false);
			ExitedLeaderboardSectionEvent?.Invoke(this, EventArgs.Empty);
			inLeaderboardSection = false;
		}

		private void SpawnSocialHUBCharacters()
		{
			for (int i = 0; i < socialItems.Count; i++)
			{
				MoreAsync.FireAndForgetTask(SpawnSocialHUBCharacter(World.LevelCancellationToken, i));
			}
		}

		/// <summary>
		/// Applies the CRM replacement hero while keeping the element suffix. For example,
		/// "knight_water" with replacement "mage" becomes "mage_water". An id that contains the
		/// exempt string, an id without a known suffix, or a missing CRM component or replacement
		/// returns the id unchanged.
		/// </summary>
		public string GetReplacementRepId(string repId, bool isPlayer = false)
		{
			GameCrmComponent crm = World.CRM.GetUserComponent<GameCrmComponent>(playerProfile.FedId);
			if (crm != null)
			{
				string repidExempt = crm.GetSocialHubReplacement(isPlayer, "ExemptRepId");
				if (string.IsNullOrEmpty(repidExempt) || !repId.Contains(repidExempt))
				{
					string replacementId = crm.GetSocialHubReplacement(isPlayer, "RepId");
					if (!string.IsNullOrEmpty(replacementId))
					{
						if (repId.Contains("_fire"))
							repId = string.Format("{0}_fire", replacementId);
						else if (repId.Contains("_water"))
							repId = string.Format("{0}_water", replacementId);
						else if (repId.Contains("_nature"))
							repId = string.Format("{0}_nature", replacementId);
						else if (repId.Contains("_light"))
							repId = string.Format("{0}_light", replacementId);
						else if (repId.Contains("_dark"))
							repId = string.Format("{0}_dark", replacementId);
					}
				}

			}
			return repId;
		}

		/// <summary>
		/// Returns the CRM replacement outfit for player or non-player use, or null when the CRM
		/// component or value is missing.
		/// </summary>
		public string GetReplacementOutfit(bool isPlayer = false)
		{
			GameCrmComponent crm = World.CRM.GetUserComponent<GameCrmComponent>(playerProfile.FedId);
			if (crm != null)
			{
				string outfit = crm.GetSocialHubReplacement(isPlayer, "Outfit");

				if (!string.IsNullOrEmpty(outfit))
				{
					return outfit;
				}
			}
			return null;
		}

		/// <summary>
		/// Spawns the social character for socialItems[index]. Spawn exceptions are swallowed and
		/// leave characterGO null, so a failed spawn skips all setup.
		/// </summary>
		private async Task SpawnSocialHUBCharacter(CancellationToken ct, int index)
		{
			MatcherComponent.MatcherSocialItem socialItem = socialItems[index];
			if (!string.IsNullOrEmpty(socialItem.RepId))
			{
				GameObject characterGO = null;
				try
				{
					string outfitId = GetReplacementOutfit(false);
					OutfitDef outfit = !string.IsNullOrEmpty(outfitId) ? playerProfile.Outfits.FirstOrDefault(x => x.OutfitID == outfitId) : null;
					characterGO = await partySpawner.SpawnPlayerCharacterAsync(ct, heroId: GetReplacementRepId(socialItem.RepId), zeroBasedStar: 2, zeroBasedLevel: 0, outfit: outfit);
				}
				catch (Exception)
				{
				}
				ct.ThrowIfCancellationRequested();

				if (characterGO != null)
				{
					// The character stays disabled until the throttle flag is free. The flag is
					// then claimed and its reset is posted, spacing enables across context cycles.
					characterGO.Enabled = false;
					while (socialCharacterSpawnedThisFrame == true)
					{
						await Task.Delay(1);
						ct.ThrowIfCancellationRequested();
					}
					characterGO.Enabled = true;
					socialCharacterSpawnedThisFrame = true;
					World.Context.Post(x => socialCharacterSpawnedThisFrame = false, null);

					CharacterComponent spawnedCharacter = characterGO.GetComponent<CharacterComponent>();
					// The index is clamped to the last spawn position. With 3 positions, index 5
					// uses position 2.
					spawnedCharacter.TeleportCharacter(partySpawner.SpawnPositions[GameMath.Min(index, partySpawner.SpawnPositions.Count - 1)].WorldPosition, false);
					AddSocialCharacter(characterGO, socialItem.PlayerName, socialItem.FedId);

					BlackBoardComponent blackBoard = spawnedCharacter.BlackBoard;
					// Knowledge is written to the character's blackboard: a wake-up range of zero
					// and, when present, the per-index path nodes.
					blackBoard.AddKnowledge(BlackBoardComponent.Keys.WakeUpRange, 0.0f);
					var nodeList = NodeLists.ElementAtOrDefault(index);
					if (nodeList != null && nodeList.Count > 0)
						blackBoard.AddKnowledge(BlackBoardComponent.Keys.NodeList, nodeList);
				}
			}
		}

		/// <summary>
		/// Attaches a name label by loading NameDisplayTemplate under the head anchor child.
		/// Without a template, anchor or label component, the character gets no label.
		/// </summary>
		private void AddSocialCharacter(GameObject characterGO, string playerName, string fedId = null)
		{
			using (Profiler.NewScopedEvent($"AddSocialCharacter {playerName}"))
			{
				if (characterGO != null && !string.IsNullOrEmpty(NameDisplayTemplate))
				{
					SocialHUBCharacterComponent socialHUBCharacterComponent = characterGO.GetChildByName("_anchor_vfx_head_buff", true)?.AddGameObjectFromFile(NameDisplayTemplate).GetComponent<SocialHUBCharacterComponent>();
					if (socialHUBCharacterComponent != null)
					{
						socialHUBCharacterComponent.FedId = fedId;
						socialHUBCharacterComponent.PlayerName = playerName;
						socialHUBCharacterComponent.AllowInteraction = true;
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the player's character after a rep hero change. Position and rotation are kept,
		/// and the old character is detached from the manager before being destroyed so the manager
		/// can be attached to the new one.
		/// </summary>
		private void RepHeroChanged(object sender, EventArgs e)
		{
			Vector3? position = null;
			Quaternion? rotation = null;

			if (playerCharacter != null)
			{
				position = playerCharacter.WorldPosition;
				rotation = playerCharacter.WorldRotation;

				this.mainCharacterManager.Detach();
				playerCharacter.Destroy();
				playerCharacter = null;
			}

			SpawnRepHero();

			if (playerCharacter != null)
			{
				CharacterComponent character = playerCharacter.GetComponent<CharacterComponent>();
				if (position != null)
					character.Transform.Position = position.Value;
				if (rotation != null)
					character.Transform.Rotation = rotation.Value;
				// Applies the copied transform to the visual immediately so the new hero appears
				// at the old spot.
				character.VisualCharacter.UpdateVisualPosition(true);

				this.mainCharacterManager.Attach(character);
			}
		}

		/// <summary>
		/// Only PlayerName changes are handled: they update the label on the player's own
		/// character.
		/// </summary>
		private void PlayerProfilePropertyChanged(Component sender, string propertyName)
		{
			if (propertyName == "PlayerName")
			{
				if (playerCharacter != null)
				{
					SocialHUBCharacterComponent socialHUBCharacterComponent = playerCharacter.AllComponents.OfType<SocialHUBCharacterComponent>().FirstOrDefault();
					if (socialHUBCharacterComponent != null)
					{
						socialHUBCharacterComponent.PlayerName = playerProfile.PlayerName;
					}
				}
			}
		}

		protected override void SetMainCamera()
		{
			if (mainCameraOverride != null)
			{
				mainCameraOverride.Main = true;
			}
			else if (this.mainCharacterManager != null)
			{
				this.mainCharacterManager.GetComponent<TopDownCameraComponent>().Camera.Main = true;
			}
		}

		[Scriptable]
		public void AddMainCameraOverride(CameraComponent camera)
		{
			this.mainCameraOverride = camera;
			// Takes effect immediately only while the room is active. Otherwise the stored
			// override is applied on a later SetMainCamera call.
			if (mainCameraOverride != null && this.Active == true)
			{
				mainCameraOverride.Main = true;
			}
			// CamChange is raised only for these three camera object names, and
			// ResetMainCameraOverride clears it.
			if (camera.GameObject.Name == "Cam_PVP" || camera.GameObject.Name == "Cam_AdventureRoom" || camera.GameObject.Name == "cam")
			{
				CamChange = true;
			}
		}

		[Scriptable]
		public void ResetMainCameraOverride()
		{
			this.mainCameraOverride = null;
			SetMainCamera();
			CamChange = false;
		}

		/// <summary>
		/// Requires a session. Cached matches under "SOCIALHUB.SOCIAL_RESULT" are reused and
		/// spawned on a delayed post. Otherwise a matcher query is issued with the hero limit from
		/// the spawn room data for the current device level, and stockSocialResult receives the
		/// answer.
		/// </summary>
		public void InitializeSocialItems(PlayerProfileComponent profile)
		{
			if (this.World.Authentication.Session == null)
				return;

			this.socialItems = this.World.TemporaryCache.GetData<List<MatcherComponent.MatcherSocialItem>>("SOCIALHUB.SOCIAL_RESULT", this.socialItems);

			if (this.socialItems.Count == 0)
			{
				var matcherConfig = MatcherComponent.SocialMatcherConfig;
				var spawnRoomConfig = this.World.GetGameDatabase().SpawnRoomData.Where(x => x.DeviceLevel == TagLODComponent.MasterLevel).FirstOrDefault();
				if (spawnRoomConfig != null)
					matcherConfig.Limit = spawnRoomConfig.HeroPerRoom;

				profile.GetSocialMatches(this.World.LevelCancellationToken, matcherConfig, stockSocialResult);
			}
			else
			{
				// Captures the room's token so a room stopped before the delayed post runs does
				// not spawn characters.
				var ct = this.CancellationToken;
				this.World.Context.DelayedPost(_ =>
				{
					if (ct.IsCancellationRequested)
						return;
					this.SpawnSocialHUBCharacters();
					EnteredSocialHubEvent?.Invoke(this, EventArgs.Empty);
				}, null);
			}
		}

		/// <summary>
		/// Each result string is parsed as a JSON array of objects, one social item each. The
		/// collected list is cached for later visits, and then the characters are spawned and the
		/// hub-entered event is raised, the same order as the cached path.
		/// </summary>
		private void stockSocialResult(MatcherComponent.MatcherResult matcherResult)
		{
			foreach (string result in matcherResult.Result)
			{
				JsonConvert.DeserializeObject<List<JObject>>(result).ForEach(json =>
			{
				var item = new MatcherComponent.MatcherSocialItem(json);
				// Items are given a random hero when the room overrides rep heroes or the match
				// carries no rep id.
				if (OverrideRepHero || string.IsNullOrEmpty(item.RepId))
				{
					DoOverrideRepHero(ref item);
				}
				socialItems.Add(item);
			});
			}
			this.World.TemporaryCache.SetData<List<MatcherComponent.MatcherSocialItem>>("SOCIALHUB.SOCIAL_RESULT", socialItems);

			SpawnSocialHUBCharacters();
			EnteredSocialHubEvent?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Weighted pick over SocialHeroSpawnData using a running sum of the weights. For example,
		/// with weights A=2 and B=3 (total 5), count falls in 0..4: counts 0 to 2 give A, because 2
		/// &gt;= count, and counts 3 and 4 give B.
		/// </summary>
		private void DoOverrideRepHero(ref MatcherComponent.MatcherSocialItem matcherItem)
		{
			int totalCount = this.World.GetGameDatabase().SocialHeroSpawnData.Sum(x => x.Value);
			int count = rand.Next() % totalCount;
			int tempCount = 0;
			foreach (var socialData in this.World.GetGameDatabase().SocialHeroSpawnData)
			{
				tempCount += socialData.Value;
				if (tempCount >= count)
				{
					matcherItem.RepId = socialData.Key;
					// The avatar path is derived from the chosen hero key, for example
					// "heroPortraits/A.png".
					matcherItem.Avatar = string.Format("heroPortraits/{0}.png", socialData.Key);
					break;
				}
			}
		}
	}
}
