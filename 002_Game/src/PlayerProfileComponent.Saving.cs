using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
	// Saving the profile: its stored sections (the game's, the matchers', the chats', the
	// defenses', the lent hero's, the MOBA's) and what each holds, the automatic and the safety
	// saves, the local copy of a developer's or an offline player's profile.
	public partial class PlayerProfileComponent
	{
		GameProfileSection gameProfileSection;

		// The game's section of the stored profile; none without a session (offline).
		public GameProfileSection GameProfileSection
		{
			get
			{
				if (gameProfileSection == null && Session != null)
					gameProfileSection = new GameProfileSection(Session.GetService<StorageService>().GetProfile());
				return gameProfileSection;
			}
		}

		MatchersSection matchersProfileSection;

		public MatchersSection MatchersProfileSection
		{
			get
			{
				if (matchersProfileSection == null && Session != null)
					matchersProfileSection = new MatchersSection(Session.GetService<StorageService>().GetProfile());
				return matchersProfileSection;
			}
		}

		// The chats the player keeps, saved in their own section.
		public SavedChatsInfo SavedChatSection { get; set; } = new SavedChatsInfo();

		public event EventHandler ProfileSaved;

		public int TransactionCountSinceLastSave { get; set; }

		bool autoSave;

		// Whether the profile saves itself every AutoSaveIntervalMinutes while it changes.
		public bool AutoSave
		{
			get { return autoSave; }
			set { NotifySet(ref autoSave, value); }
		}

		public uint AutoSaveIntervalMinutes { get; set; } = 5;

		DateTime autoSaveTime;

		void ResetAutoSaveTimer()
		{
			autoSaveTime = GetServerTime().AddMinutes(AutoSaveIntervalMinutes);
		}

		bool ShouldSave => AutoSave && TransactionCountSinceLastSave > 0 && GetServerTime() >= autoSaveTime;

		// The highest version of the game that saved this profile, as major * 100 + minor.
		public int HighestApplicationVersion { get; set; }

		static int GetApplicationVersion()
		{
			var parts = (GameApplication.Instance?.Version ?? string.Empty).Split('.');
			int major, minor;
			int.TryParse(parts[0], out major);
			int.TryParse(parts.Length > 1 ? parts[1] : "0", out minor);
			return major * 100 + minor;
		}

		// Waits, at most WAIT_SYNC_MS, for the profile's session.
		async Task WaitForProfileReady(CancellationToken ct)
		{
			for (int waited = 0; Session == null && waited < WAIT_SYNC_MS && !ct.IsCancellationRequested; waited += 50)
				await Task.Delay(50, ct);
		}

		public Task SaveProfile(CancellationToken ct, bool forceNoEtag)
		{
			return forceNoEtag ? GSForceSaveNoEtag(ct) : DoSaveProfile(ct);
		}

		public Task ForceSaveProfile(CancellationToken ct)
		{
			return DoSaveProfile(ct);
		}

		// Saves what changed since the last save, as when a player leaves the server.
		public async Task SafetySaveProfileAsync(CancellationToken ct)
		{
			if (TransactionCountSinceLastSave > 0)
				await DoSaveProfile(ct);
		}

		public void SafetySaveProfile()
		{
			MoreAsync.FireAndForgetTask(SafetySaveProfileAsync(World.CancellationToken));
		}

		const string LocalProfileKey = "localProfile";

		// A developer's or an offline player's profile is also kept on the device.
		void InnerSaveLocalProfile()
		{
			var storage = World.GetGlobalComponent<LocalStorageComponent>();
			if (storage != null)
			{
				storage.Set(LocalProfileKey, GameProfileSection.ToJson(this));
				storage.Save();
			}
		}

		void SaveLocalProfile()
		{
			if (AutoSaveLocalProfile && IsDeveloper && World.IsServerOrClientOffline())
				InnerSaveLocalProfile();
		}

		void PrepareStandard(StandardProfile standardProfile)
		{
			standardProfile.Level = GetPlayerLevel();
			standardProfile.Xp = XP;
		}

		// The card that other players read of this one.
		void PrepareSnapshot(SnapshotSection snapshot)
		{
			var json = snapshot.JsonProfile;
			json["PlayerName"] = SocialPlayerName;
			json["SearchName"] = SocialPlayerName?.ToLowerInvariant();
			json["Avatar"] = GetHeroRep() == null ? "" : $"heroPortraits/{GetHeroRep().HeroID}.png";
			json["Level"] = GetPlayerLevel();
			json["FedId"] = (string)FedId;
			json["Credential"] = (string)FedId;
			json["BattleRating"] = GetPlayerProfileBattleRating();
			json["LastLogin"] = GetServerTime();
		}

		async Task PrepareMatchers(MatchersSection matchers, CancellationToken ct)
		{
			var item = await GetBaseMatcherPlayerProfileItem(ct);
			matchers.JsonProfile.Merge(JObject.FromObject(item), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
			matchers.JsonProfile["isRestricted"] = IsUnderLegalRestrictions;
		}

		void PrepareArenaDefenseSection(ArenaDefenseSection section)
		{
			section.JsonProfile["IsArenaUnlock"] = IsArenaUnlock() ? 1 : 0;
			section.JsonProfile["HeroesDefenseList"] = JToken.FromObject(GetSimplifiedLoadoutHero(ArenaDefenseLoadoutName, false));
			section.JsonProfile["ArenaDefenseStory"] = JsonConvert.SerializeObject(ArenaStory);
		}

		void PrepareGuildwarDefenseSection(GuildwarDefenseSection section)
		{
			section.SetProfileString(new GuildwarDefense
			{
				HeroesDefenseList = GetSimplifiedLoadoutHero(GuildwarDefenseLoadoutName, false),
				HeroesDefenseList2 = GetSimplifiedLoadoutHero(GuildwarDefenseLoadoutName2, false),
				IsDeveloper = IsDeveloper,
			}.toJson());
		}

		// The hero the player lends to friends, with its gear.
		void PrepareChampionLending(ChampionLendingSection section)
		{
			var hero = GetHero(HeroLendingInstance);
			if (hero == null)
				return;
			var lending = new ChampionLending();
			lending.Champion.Hero = hero;
			lending.Champion.GearList = hero.GearUIDs.Select(GetGear).Where(x => x != null).ToList();
			section.SetProfileString(lending.toJson());
		}

		void PrepareArenaDefenseLoadout(ArenaDefenseLoadoutSection section)
		{
			Loadout loadout;
			if (LoadoutInfos.TryGetValue(ArenaDefenseLoadoutName, out loadout))
				section.JsonProfile[ArenaDefenseLoadoutName] = JToken.FromObject(loadout);
		}

		void PrepareGuildwarDefenseLoadout(GuildwarDefenseLoadoutSection section)
		{
			foreach (var name in new[] { GuildwarDefenseLoadoutName, GuildwarDefenseLoadoutName2 })
			{
				Loadout loadout;
				if (LoadoutInfos.TryGetValue(name, out loadout))
					section.JsonProfile[name] = JToken.FromObject(loadout);
			}
		}

		void PrepareChatSection(ChatSection section)
		{
			section.SetProfileString(SavedChatSection.toJson());
		}

		void PrepareMobaSection(MobaSection section)
		{
			section.SetProfileString(JsonConvert.SerializeObject(MobaSection));
		}

		// The arena defense that other players fight, stored once the arena opens for the player.
		async Task CreateArenaDefenseSection(CancellationToken ct)
		{
			var section = new ArenaDefenseSection(Session.GetService<StorageService>().GetProfile());
			PrepareArenaDefenseSection(section);
			await section.Save(ct);
		}

		async Task CreateGuildwarDefenseSection(CancellationToken ct)
		{
			var section = new GuildwarDefenseSection(Session.GetService<StorageService>().GetProfile());
			PrepareGuildwarDefenseSection(section);
			await section.Save(ct);
		}
	}
}
