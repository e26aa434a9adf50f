/*
 * Turns tutorial, achievement, gear, social, chat, age-gate, ad-replacement and refund events into
 * tracking calls; tutorial and friend interactions also record DeltaDNA game events. Tutorial
 * tracking keeps one open step in currentTutorialStep and a per-step started flag in storage, so
 * opening a new step closes the previous one, and finishing a step emits start events if none were
 * recorded. The Remote handlers re-invoke themselves on the connection whose FedId matches when
 * World.Synchronization.IsClient is true; otherwise they resolve the achievement or message and
 * emit tracking. Chat interactions are counted per channel in storage and reported at most once
 * per day of year.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Util;
using Ixtarex.DeltaDNA;

namespace Game
{
	public partial class GameTrackingComponent : TrackingComponent
	{
		/// <summary>
		/// Closes the open tutorial step if there is one; otherwise maps the event's TrackingName
		/// to a TutorialProgress member by prefixing "PROGRESS_" and upper-casing, so "intro" is
		/// looked up as "PROGRESS_INTRO", and nothing happens if no such member exists.
		/// </summary>
		private void OnTutoFinished(object sender, TutorialEventArgs e)
		{
			// An open step takes precedence, and the event's own tutorial data is then not used at
			// all.
			if (currentTutorialStep != 0)
			{
				TrackTutorialInteraction(currentTutorialStep, true);
				isInTutoTutorial = false;
			}
			else if (!String.IsNullOrEmpty(e?.Tdata?.TrackingName))
			{
				var trackingName = e.Tdata.TrackingName;
				Tracking.TutorialProgress type = 0;
				if (Enum.TryParse("PROGRESS_" + trackingName.ToUpper(), out type))
				{
					TrackTutorialInteraction(type, true);
					var nextStep = e.Tdata.NextId;
					if (!string.IsNullOrEmpty(nextStep))
					{
						Tracking.TutorialProgress nextType;
						// NextId gets no "PROGRESS_" prefix, so it must spell out the full member
						// name; the case-insensitive parse also accepts other casings.
						if (Enum.TryParse(nextStep.ToUpper(), true,
							out nextType))
						{
							TrackTutorialInteraction(nextType);
							// isInTutoTutorial stays true while a follow-up step opened from
							// NextId is running, and becomes false when a chain ends with no next
							// step.
							isInTutoTutorial = true;
						}
					}
					else
					{
						isInTutoTutorial = false;
					}
				}
			}
		}

		/// <summary>
		/// Opens the named step without finishing it; it stays current until another step is opened
		/// or a finish event closes it.
		/// </summary>
		private void OnTutoWithoutEnd(object sender, TutorialEventArgs e)
		{
		    if (String.IsNullOrEmpty(e?.Tdata?.TrackingName))
		        return;
		    
		    var trackingName = e.Tdata.TrackingName;
		    Tracking.TutorialProgress type = 0;
		    if (Enum.TryParse("PROGRESS_" + trackingName.ToUpper(), out type)) {
		        TrackTutorialInteraction(type);
		    }
		}

		/// <summary>
		/// Without isFinished, a step is opened: any other open step is completed first, then start
		/// events are sent and the step is stored as current with a started flag in storage. With
		/// isFinished, the step is completed: LoadCinematicStart is sent first if its started flag
		/// is missing, so every completion is preceded by a start. Storage is saved at the end in
		/// both modes.
		/// </summary>
		public void TrackTutorialInteraction(Tracking.TutorialProgress step,
			bool isFinished = false)
		{
			// isTutoChampionGift is set at the end of OnTrackAgeGateDone and cleared by
			// TrackTutorialChampionGift, so the extra champion-gift events fire on the next call
			// after the age gate only.
			if (isTutoChampionGift)
				TrackTutorialChampionGift(step);

			if (isFinished)
			{
				// The flag key is TUTORIAL_STARTED_KEY plus the enum member name; without storage
				// the flag reads as false.
				bool hasTutorialStarted = storage?.Get(
					TUTORIAL_STARTED_KEY + step, false) ?? false;
				if (!hasTutorialStarted)
					TrackTutorialInteraction(Tracking.TutorialAction.LoadCinematicStart, step);

				TrackTutorialInteraction(Tracking.TutorialAction.LoadingComplete, step);

				var dnaEvent = new Ixtarex.DeltaDNA.GameEvent("tutorial_interaction")
					.AddParam("tutorial_action", "TUTORIAL_COMPLETED")
					.AddParam("tutorial_progress", step.ToString())
					.AddParam("userLevel", profile.GetPlayerLevel())
					.AddParam("userXP", profile.GetPlayerExpToCurrentLevel());
				Ixtarex.DeltaDNA.DDNA.Instance?.RecordEvent(dnaEvent);

				// Removing the flag lets a later run of the same step count as a fresh start
				// rather than a resumed one.
				storage?.Remove(TUTORIAL_STARTED_KEY + step);

				// Zero marks that no step is open.
				currentTutorialStep = 0;
			}
			else
			{
				// The recursive completion resets currentTutorialStep to 0, so the checks below
				// treat the new step as new; e.g. with A open and B requested, A gets a completed
				// event, then B gets LoadCinematicStart and TUTORIAL_STARTED.
				if (currentTutorialStep != 0 &&
					currentTutorialStep != step)
				{
					TrackTutorialInteraction(currentTutorialStep, true);
				}

				bool hasTutorialStarted = storage?.Get(
					TUTORIAL_STARTED_KEY + step, false) ?? false;
				// A set flag means the step was opened before and never completed, so it is
				// reported as reached again and as interrupted.
				if (hasTutorialStarted)
				{
					TrackTutorialInteraction(Tracking.TutorialAction.TutoReached, step);
				}

				if (currentTutorialStep != step)
				{
					TrackTutorialInteraction(Tracking.TutorialAction.LoadCinematicStart, step);

				}

				// Re-opening the current step sends only TUTORIAL_INTERRUPTED; a new step with a
				// leftover flag gets both labels added under tutorial_action.
				if (hasTutorialStarted || currentTutorialStep != step)
				{
					var dnaEvent = new Ixtarex.DeltaDNA.GameEvent("tutorial_interaction");
					if (hasTutorialStarted)
					{
						dnaEvent.AddParam("tutorial_action", "TUTORIAL_INTERRUPTED");
					}
					if (currentTutorialStep != step)
					{
						dnaEvent.AddParam("tutorial_action", "TUTORIAL_STARTED");
					}
					dnaEvent.AddParam("tutorial_progress", step.ToString())
						.AddParam("userLevel", profile.GetPlayerLevel())
						.AddParam("userXP", profile.GetPlayerExpToCurrentLevel());
					Ixtarex.DeltaDNA.DDNA.Instance?.RecordEvent(dnaEvent);
				}

				storage?.Set(TUTORIAL_STARTED_KEY + step, true);
				currentTutorialStep = step;
			}

			storage?.Save();
		}

		/// <summary>
		/// Uses the third underscore-separated segment of the step name, so the name must contain
		/// at least two underscores or the indexing throws. CHINA and H both report
		/// PROGRESS_BFCDCHINA; any other segment sends nothing, but the flag is still cleared.
		/// </summary>
		private void TrackTutorialChampionGift(Tracking.TutorialProgress step)
		{
			switch (step.ToString().Split('_')[2].ToUpper())
			{
				case "C":
					TrackTutorialInteraction(Tracking.TutorialAction.LoadCinematicStart,
						Tracking.TutorialProgress.PROGRESS_JUSTONETRY);
					TrackTutorialInteraction(Tracking.TutorialAction.LoadingComplete,
						Tracking.TutorialProgress.PROGRESS_JUSTONETRY);
					break;
				case "D":
					TrackTutorialInteraction(Tracking.TutorialAction.LoadCinematicStart,
						Tracking.TutorialProgress.PROGRESS_SHOWEFTEAM);
					TrackTutorialInteraction(Tracking.TutorialAction.LoadingComplete,
						Tracking.TutorialProgress.PROGRESS_SHOWEFTEAM);
					break;
				case "E":
					TrackTutorialInteraction(Tracking.TutorialAction.LoadCinematicStart,
						Tracking.TutorialProgress.PROGRESS_LETSTESTTRY);
					TrackTutorialInteraction(Tracking.TutorialAction.LoadingComplete,
						Tracking.TutorialProgress.PROGRESS_LETSTESTTRY);
					break;
				case "G":
					TrackTutorialInteraction(Tracking.TutorialAction.LoadCinematicStart,
						Tracking.TutorialProgress.PROGRESS_CHAMPIONGIFT);
					TrackTutorialInteraction(Tracking.TutorialAction.LoadingComplete,
						Tracking.TutorialProgress.PROGRESS_CHAMPIONGIFT);
					break;
				case "CHINA":
					TrackTutorialInteraction(Tracking.TutorialAction.LoadCinematicStart,
						Tracking.TutorialProgress.PROGRESS_BFCDCHINA);
					TrackTutorialInteraction(Tracking.TutorialAction.LoadingComplete,
						Tracking.TutorialProgress.PROGRESS_BFCDCHINA);
					break;
				case "H":
					TrackTutorialInteraction(Tracking.TutorialAction.LoadCinematicStart,
						Tracking.TutorialProgress.PROGRESS_BFCDCHINA);
					TrackTutorialInteraction(Tracking.TutorialAction.LoadingComplete,
						Tracking.TutorialProgress.PROGRESS_BFCDCHINA);
					break;
			}

			isTutoChampionGift = false;
		}

	    	/// <summary>
	    	/// Upper-cases the tracking name and parses it as an Achievements member, so
	    	/// "first_win" is looked up as "FIRST_WIN"; the parse's success is not checked.
	    	/// </summary>
	    	private Tracking.Achievements GetAchievementsName(string name)
		{
			Tracking.Achievements achiType = Tracking.Achievements.undefined;
			Enum.TryParse(name.ToUpper(),out achiType);
			return achiType;
		}

		/// <summary>
		/// Goal and Whale both map to SME; any type not listed yields undefined.
		/// </summary>
		private Tracking.T_Type GetAchievementsType(AchievementType type)
		{
			switch (type)
			{
				case AchievementType.RecruitmentMission:
					return Tracking.T_Type.SLE;
				case AchievementType.Quest:
					return Tracking.T_Type.SLME;
				case AchievementType.Goal:
					return Tracking.T_Type.SME;
				case AchievementType.Whale:
					return Tracking.T_Type.SME;
			}
			return Tracking.T_Type.undefined;
		}

		private void OnAchievementsTracking_ServerStart(object sender, AchievementMatcher.AchievementProgressionEventArgs args)
		{
			OnAchievementsTracking(Tracking.AchievementStatus.Started,
				args.Data.Id, args.Type, args.FedId, args.CanTrack);
		}

		/// <summary>
		/// Claims always pass canTrack as true, so a claim is tracked whenever the achievement is
		/// found on the server.
		/// </summary>
		private void OnAchievementsTracking_ServerClaim(object sender, AchievementsEventArgs e)
		{
			AchievementComponent component = (AchievementComponent)sender;
			OnAchievementsTracking(Tracking.AchievementStatus.Claimed, e.AchiName, e.Type, e.FedID, true);
		}

		/// <summary>
		/// NextAch is passed on so a completion also starts tracking of the achievement that
		/// follows it.
		/// </summary>
		private void OnAchievementsTracking_ServerCompleted(object sender, AchievementMatcher.AchievementProgressionEventArgs args)
		{
			OnAchievementsTracking(Tracking.AchievementStatus.Completed,
				args.Data.Id, args.Type, args.FedId, args.CanTrack, args.NextAch);
		}

		private void OnAchievementsTracking_ServerProgress(object sender, AchievementMatcher.AchievementProgressionEventArgs args)
		{
			OnAchievementsTrackingProgress(args.Data.Id, args.Type, args.FedId, args.CanTrack);
		}

		/// <summary>
		/// On the server, nothing is tracked unless the id is in the AchievementComponent list for
		/// Type and canTrack is true. Names containing RECRUIT or ROADMAP, checked in that order,
		/// get their own achievement type with SME; all others stay ACHIEVEMENT with a T_Type from
		/// GetAchievementsType. So "Recruit_Roadmap" counts as RECRUITMENT.
		/// </summary>
		[Ixtarex.Engine.Remote(Ixtarex.Engine.RemoteAttribute.Permission.Server, Ixtarex.Engine.RemoteAttribute.Permission.Client, true, false)]
		private void OnAchievementsTracking(Tracking.AchievementStatus status, string achievementId, AchievementType Type, string fedId = "", bool canTrack = false, string nextAch = "")
		{
			if(World.Synchronization.IsClient)
			{
				var channel = World.Server?.Connections.FirstOrDefault(x =>
				(string)x.FedId == fedId)?.GetChannel(TransportProtocol.ReliableUnordered);

				if(channel != null)
				{
					// The fed id is sent as an empty string because the server side does not use
					// it.
					this.RemoteCall().InvokeFor(channel, status, achievementId, Type, "", canTrack, nextAch);
				}
			}
			else
			{
				var component = World.GetGlobalComponent<AchievementComponent>();
				var achievement = component?.GetAchievementList(Type)?.Where(achi => achi.Id == achievementId).FirstOrDefault();
				var achType = Tracking.AchievementType.ACHIEVEMENT;
				var tType = Tracking.T_Type.SME;
				if(achievement != null && canTrack)
				{
					var achiName = achievement.TrackingName;

					if(status == Tracking.AchievementStatus.Started)
					{
						var localStore = World.LocalStorage;
						// Started is tracked once per achievement id, remembered by this
						// local-storage key; without local storage the check is false and nothing
						// is stored, so the start is tracked each time.
						string achiStartedKey = "Achi_Started_" + achievementId;

						if(localStore?.Get(achiStartedKey, false) == true)
						{
							return;
						}

						if (achiName.ToUpper().Contains("RECRUIT"))
						{
							achType = Tracking.AchievementType.RECRUITMENT;
							tType = Tracking.T_Type.SME;
						}
						else if (achiName.ToUpper().Contains("ROADMAP"))
						{
							achType = Tracking.AchievementType.ROADMAP;
							tType = Tracking.T_Type.SME;
						}
						else
						{
							tType = GetAchievementsType(Type);
						}
						// A start always reports progress 0.
						TrackAchievementsUnlockedThroughGamePlay(status,
						achType, GetAchievementsName(achiName), 0, tType);

						localStore?.Set(achiStartedKey, true);
						localStore?.Save();
					}
					else
					{
						if(profile != null)
						{
							var achiData = profile.AchievementSection?.GetAchievement(Type, achievementId);
							if(achiData != null)
							{
								if (achiName.ToUpper().Contains("RECRUIT"))
								{
									achType = Tracking.AchievementType.RECRUITMENT;
									tType = Tracking.T_Type.SME;
								}
								else if (achiName.ToUpper().Contains("ROADMAP"))
								{
									achType = Tracking.AchievementType.ROADMAP;
									tType = Tracking.T_Type.SME;
								}
								else
								{
									tType = GetAchievementsType(Type);
								}
								TrackAchievementsUnlockedThroughGamePlay(status,
									achType, GetAchievementsName(achiName), (int)achiData.progression, tType);

							}

							// Runs whenever a profile exists, even if the completed achievement's
							// data was not found, and starts the next achievement with canTrack
							// true.
							if(!String.IsNullOrEmpty(nextAch))
								OnAchievementsTracking(Tracking.AchievementStatus.Started,
									nextAch, Type, "", true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Same forwarding and name classification as OnAchievementsTracking, but it always reports
		/// Progress and needs a profile; progression is cast to int, dropping any fraction.
		/// </summary>
		[Ixtarex.Engine.Remote(Ixtarex.Engine.RemoteAttribute.Permission.Server, Ixtarex.Engine.RemoteAttribute.Permission.Client, true, false)]
		private void OnAchievementsTrackingProgress(string achievementId, AchievementType Type, string fedId = "", bool canTrack = false)
		{
			if(World.Synchronization.IsClient)
			{
				var channel = World.Server?.Connections.FirstOrDefault(x =>
				(string)x.FedId == fedId)?.GetChannel(TransportProtocol.ReliableUnordered);

				if(channel != null)
				{
					this.RemoteCall().InvokeFor(channel, achievementId, Type, "", canTrack);
				}
			}
			else
			{
				var component = World.GetGlobalComponent<AchievementComponent>();
				var achievement = component?.GetAchievementList(Type)?.Where(achi => achi.Id == achievementId).FirstOrDefault();
				var achType = Tracking.AchievementType.ACHIEVEMENT;
				var tType = Tracking.T_Type.SME;
				if(achievement != null && profile != null && canTrack)
				{
					var achiName = achievement.TrackingName;
					var achievements = profile.AchievementSection.GetAchievement(Type, achievementId);
					if (achiName.ToUpper().Contains("RECRUIT"))
					{
						achType = Tracking.AchievementType.RECRUITMENT;
						tType = Tracking.T_Type.SME;
					}
					else if (achiName.ToUpper().Contains("ROADMAP"))
					{
						achType = Tracking.AchievementType.ROADMAP;
						tType = Tracking.T_Type.SME;
					}
					else
					{
						tType = GetAchievementsType(Type);
					}
					TrackAchievementsUnlockedThroughGamePlay(Tracking.AchievementStatus.Progress,
						achType, GetAchievementsName(achiName), (int)achievements.progression, tType);
				}
			}
		}

		/// <summary>
		/// Only a gear change the server answered with OK is tracked.
		/// </summary>
		public void OnEquipGear(object sender, EquipGearEventArgs e)
		{
			if (profile == null)
				return;
			if (e.Response.Status != UserInterfaceRequestResponse.RequestStatus.OK)
				return;

			HeroDef hero = profile.GetHero(e.HeroUID);
			TrackChampionSetup(hero);
		}

		/// <summary>
		/// Reports the hero's six charm slots, their levels and four skill levels. Heroes whose
		/// "CHAMPIONS_" + upper-cased HeroID has no ItemName member are skipped. Every exception is
		/// swallowed, so this tracking never fails the caller.
		/// </summary>
		private void TrackChampionSetup(HeroDef hero)
		{
			try
			{
				if (hero == null)
					return;

				Tracking.ItemName itemName = Tracking.ItemName.undefined;
				if (!Enum.TryParse("CHAMPIONS_" + hero.HeroID.ToUpper(), out itemName))
					return;

				int heroRarity = hero?.DisplayStar ?? 0;

				// Slots beyond the hero's gear stay "0" with level 0; a null gear entry inside the
				// list becomes an empty string instead.
				string[] charms = new string[6];
				int[] charmsLevel = new int[6];
				for (int i= 0; i < 6; i++)
				{
					charms[i] = "0";
					charmsLevel[i] = 0;
				}

				// More than six gear entries make the array index throw, which the catch swallows,
				// so nothing is tracked for that hero.
				for (int i = 0; i < hero.Gear.Count(); i++)
				{
					if (hero.Gear.ElementAt(i) != null)
					{
						// Each charm is encoded as slot-set-star-rarity joined by hyphens.
						charms[i] = hero.Gear.ElementAt(i).DisplaySlot + "-"
							+ hero.Gear.ElementAt(i).GearSetType + "-"
							+ hero.Gear.ElementAt(i).DisplayStar + "-"
							+ hero.Gear.ElementAt(i).RarityType;
					}
					else
					{
						charms[i] = "";
					}
					charmsLevel[i] = hero.Gear.ElementAt(i)?.DisplayLevel ?? 0;
				}

				int a1SkillLevel = 0;
				int a2SkillLevel = 0;
				int pSkillLevel = 0;
				int bSkillLevel = 0;
				int index = 0;
				// The first four Skillups entries, in enumeration order, fill the a1, a2, p and b
				// levels; further entries are ignored.
				foreach (var skillUpEntry in hero.Skillups)
				{
					if (index == 0)
						a1SkillLevel = skillUpEntry.Value.Level;
					if (index == 1)
						a2SkillLevel = skillUpEntry.Value.Level;
					if (index == 2)
						pSkillLevel = skillUpEntry.Value.Level;
					if (index == 3)
						bSkillLevel = skillUpEntry.Value.Level;
					index++;
				}

				TrackChampionSetup(itemName, a1SkillLevel, a2SkillLevel, pSkillLevel, bSkillLevel,
				charms[0], charms[1], charms[2], charms[3], charms[4], charms[5],
				charmsLevel[0], charmsLevel[1], charmsLevel[2], charmsLevel[3], charmsLevel[4], charmsLevel[5],
				heroRarity);
			}
			catch (Exception)
			{
			}
		}

		// BaseOverride
		/// <summary>
		/// Send a tracking event when inventory status is changed
		/// </summary>
		/// <param name="trigger">Inventory change trigger</param>
		protected override void TrackInventoryStatus(BaseInventoryTrigger trigger)
		{
			// The base trigger is converted to the game enum by its numeric value.
			TrackInventoryStatus((Tracking.InventoryTrigger)trigger);
		}

		/// <summary>
		/// Send a tracking event when the credential is changed
		/// </summary>
		/// <param name="credential">User credential</param>
		/// <param name="credential_type">Credential type</param>
		/// <param name="friend_amount">Number of user's friend</param>
		protected override void TrackFriendListChange(string credential,
			TrackingComponent.BaseCredentialType credential_type, int friend_amount)
		{
			// The friend count is reported once per component instance; only friend_amount reaches
			// the tracking call.
			if (!isFriendListChangeSent)
			{
				TrackFriendListChange(friend_amount);
				isFriendListChangeSent = true;
			}
		}

		protected override void TrackConnectToFedServices(BaseInteractionResult result)
		{
		}

		/// <summary>
		/// Send a tracking event when a ban action begins
		/// </summary>
		/// <param name="action">Ban action</param>
		protected override void TrackBanEvent(BaseBanAction action)
		{
			// A repeat of the same ban action sends nothing. The field is set before the call to
			// the tracking overload.
			if (this.ban != action)
			{
				this.ban = action;
				TrackBanEvent((Tracking.BanAction)action);
			}
		}

		/// <summary>
		/// Sends demographics once: it stops if local storage has the "demographics" flag or the
		/// player already has XP. When age is 15 or under and no birth date is stored, the data
		/// counts as incomplete and nothing is sent. It opens and completes PROGRESS_AGEGATE2DONE
		/// around the demographics call, then arms the champion-gift events.
		/// </summary>
		private void OnTrackAgeGateDone(object sender, AgeGatingArgs e)
		{
			bool isSentAlready = World.LocalStorage?.Get("demographics", false) ?? false;
			if (isSentAlready || profile.XP > 0)
			{
				return;
			}

			var age = 0;
			var birthDate = "";
			if (World.LocalStorage != null)
			{
				age = World.LocalStorage.Get("age", 0);
				birthDate = World.LocalStorage.Get<string>("birthdate", "");

				if (age <= 15 && birthDate == "")
				{
					// not complete 
					return;
				}
			}

			TrackTutorialInteraction(Tracking.TutorialProgress.PROGRESS_AGEGATE2DONE);
			Tracking.UserGender gender = Tracking.UserGender.NOT_SHARED;
			// Local storage gender wins; the profile's user details are used only when local
			// storage gives neither "male" nor "female".
			if (World.LocalStorage != null)
			{
				var localGender = World.LocalStorage.Get("gender", (string)null);
				if (localGender == "male")
				{
					gender = Tracking.UserGender.MALE;
				}
				else if (localGender == "female")
				{
					gender = Tracking.UserGender.FEMALE;
				}
			}

			if (gender == Tracking.UserGender.NOT_SHARED)
			{
				var crmGender = profile?.MyUserDetails.Gender ?? "";
				if (crmGender == "male")
				{
					gender = Tracking.UserGender.MALE;
				}
				else if (crmGender == "female")
				{
					gender = Tracking.UserGender.FEMALE;
				}
			}

			// The flag is stored before sending, which blocks repeats from later age-gate events.
			World.LocalStorage?.Set("demographics", true);
			//Age can be 0 if not define yet
			if (World.CRMLegalData != null)
			{
				var country = Ixtarex.Engine.GameApplication.Instance?.Country ?? "";
				// For a restricted age in the application's country, age is sent as 0.
				if(World.CRMLegalData.IsRestricted(age, country))
					age = 0;
			}
			Ixtarex.Engine.TrackingManager.TrackUserDemographicsInfo(age, (int)gender);

			TrackTutorialInteraction(Tracking.TutorialProgress.PROGRESS_AGEGATE2DONE, true);
			isTutoChampionGift = true;
		}

		private void OnIrisRedeemTracking(string code_redeemed, IrisRedeemRequestResponse result)
		{

			// Any sub-status other than SUCCESS is reported as AlreadyRedeemed.
			var status = result.SubStatus == IrisRedeemStatus.SUCCESS ?
			Tracking.RedeemResult.OnceRedeemed : Tracking.RedeemResult.AlreadyRedeemed;

			TrackIrisRedeemCode(code_redeemed, result.HardCurrency, result.SoftCurrency, status);
		}

		private void OnAdsReplacementRivalRefreshTracking(string result, string name)
		{
			TrackAdsReplacementRivalRefresh(result, name);
		}

		private void OnAdsReplacementDoubleRewardsTracking(string result, LevelData lvlData, int remaining_times)
		{
			Tracking.MissionName missionName = 0;
			Tracking.MissionType missionType = 0;
			// Mission name and type are resolved from the level data before the double-reward
			// event is sent.
			GetMissionInfo(lvlData, out missionName, out missionType);
			TrackAdsReplacementDoubleRewards(result, missionName, missionType, remaining_times);
		}

		private void OnAdsReplacementRenewBlackmarketTracking(string result)
		{
			TrackAdsReplacementRenewBlackmarket(result);
		}

		private void OnAdsReplacementShopFreeDailyTracking(string result, Tracking.ItemName name,
			int remaining_times_common, int remaining_times_mystical)
		{
			TrackAdsReplacementShopFreeDaily(result, name, remaining_times_common, remaining_times_mystical);
		}

		/// <summary>
		/// On the client, the sender and args are forwarded to the server connection matching the
		/// message's FedId; on the server, the sender is tracked and an inventory status with the
		/// SOCIAL_MESSAGE_MAIL trigger is sent.
		/// </summary>
		[Ixtarex.Engine.Remote(Ixtarex.Engine.RemoteAttribute.Permission.Server, Ixtarex.Engine.RemoteAttribute.Permission.Client, true, false)]
		private void OnHermesMessageReceived(object sender, HermesMessageReceivedEventArgs e)
		{
			if(World.Synchronization.IsClient)
			{
				var channel = World.Server?.Connections.FirstOrDefault(x =>
					  (string)x.FedId == e.FedId)?.GetChannel(TransportProtocol.ReliableUnordered);
				if(channel != null)
				{
					this.RemoteCall().InvokeFor(channel, sender, e);
				}
			}
			else
			{
				TrackHermesMessageReceived(e.From);
				TrackInventoryStatus(Tracking.InventoryTrigger.SOCIAL_MESSAGE_MAIL);
			}
		}

		public void OnChatMessage(object sender, string message)
		{
			// The sender must be a GameChatComponent, otherwise the cast throws; its Name chooses
			// the counter.
			TrackChatInteractionOncePerDay(Tracking.ChatInteraction.INTERACT, ((GameChatComponent)sender).Name);
		}

		/// <summary>
		/// Stores the day of year last sent per interaction and counts INTERACT messages for
		/// "GlobalChat" and "ClanChat"; other channel names are not counted. On the first call of a
		/// new day the counts are sent and reset. E.g. with four messages counted since the last
		/// send, the first message on a new day sends 5 and resets the count to 0. Only day of year
		/// is compared, so the same day number in the next year counts as already sent; without
		/// storage it sends every time.
		/// </summary>
		public void TrackChatInteractionOncePerDay(Tracking.ChatInteraction interaction, string channel = "")
		{
			DateTime worldTime = World.GetWorldServerTime();
			var date = storage?.Get<int>(CHAT_INTERACTION_KEY + interaction.ToString(), 0);

			var bAlreadySent = (date == worldTime.DayOfYear);
			int messageNbGlobal = storage?.Get(CHAT_INTERACTION_NB_GLOBAL, 0) ?? 0;
			int messageNbGuild = storage?.Get(CHAT_INTERACTION_NB_GUILD, 0) ?? 0;
			if(interaction == Tracking.ChatInteraction.INTERACT)
			{

				if(channel == "GlobalChat")
				{
					messageNbGlobal ++;
					storage?.Set(CHAT_INTERACTION_NB_GLOBAL, messageNbGlobal);
				}
				else if(channel == "ClanChat")
				{
					messageNbGuild ++;
					storage?.Set(CHAT_INTERACTION_NB_GUILD, messageNbGuild);
				}
				storage?.Save();
			}
			if (!bAlreadySent)
			{
				TrackChatInteraction(messageNbGlobal, messageNbGuild, interaction);
				storage?.Set(CHAT_INTERACTION_KEY + interaction.ToString(), worldTime.DayOfYear);
				storage?.Set(CHAT_INTERACTION_NB_GLOBAL, 0);
				storage?.Set(CHAT_INTERACTION_NB_GUILD, 0);
				storage?.Save();
			}
		}

		public void TrackVisitFriend(string fedId)
		{
		}

		public void FriendInteractionEvent(object sender, GameSocialComponent.FriendInteractionEventArgs args)
		{
			if (args.Action == Tracking.FriendAction.FRIEND_REMOVE_CANCEL || args.Action == Tracking.FriendAction.FRIEND_ADD_CANCEL)
			{
				return;
			}


			// An active SocialHUBRoomComponent means the add happened from the social hub.
			var socialHUBRoomComponent = World.EnumerateActiveComponents<SocialHUBRoomComponent>().FirstOrDefault();
			Tracking.FriendAction trackingAction = args.Action;
			// ADD is tested before INVITE and REMOVE_FRIEND, and actions that match none of them
			// are not tracked; the cancel variants were already dropped above.
			if (trackingAction.ToString().Contains("ADD"))
			{
				if (CurrentMenu == "menu_guildInfo")
					trackingAction = Tracking.FriendAction.FRIEND_ADD_FROM_GUILD_MENU;
				else if (socialHUBRoomComponent != null)
					trackingAction = Tracking.FriendAction.FRIEND_ADD_FROM_SOCHUB;
			}
			else if (trackingAction.ToString().Contains("INVITE"))
			{
				// invitedFriend is set for every invite, whatever menu it came from.
				invitedFriend = true;
				// multiType decides coop versus guild, and the chat menu picks the chat variant of
				// each.
				if (multiType == "coop")
				{
					if (CurrentMenu == "menu_chat")
					{
						trackingAction = Tracking.FriendAction.FRIEND_INVITE_COOP_CHAT;
					}
					else
					{
						trackingAction = Tracking.FriendAction.FRIEND_INVITE_COOP;
					}
				}
				else
				{
					if (CurrentMenu == "menu_chat")
					{
						trackingAction = Tracking.FriendAction.FRIEND_INVITE_GUILD_CHAT;
					}
					else
					{
						trackingAction = Tracking.FriendAction.FRIEND_INVITE_GUILD;
					}
				}
			}
			else if (trackingAction.ToString().Contains("REMOVE_FRIEND"))
			{
				trackingAction = Tracking.FriendAction.FRIEND_REMOVE_FRIEND;
			}
			else
				return;

			TrackFriendInteraction(trackingAction, args.Cred.FormattedCredential);

			var dnaEvent = new Ixtarex.DeltaDNA.GameEvent("friend_interaction")
				.AddParam("friend_action", trackingAction.ToString())
				.AddParam("invited_friend_id", args.Cred.FormattedCredential);

			// Level and XP are added only when a profile exists; the event is recorded either way.
			if (profile != null)
			{
				dnaEvent.AddParam("userLevel", profile.GetPlayerLevel())
					.AddParam("userXP", profile.GetPlayerExpToCurrentLevel());
			}
			Ixtarex.DeltaDNA.DDNA.Instance?.RecordEvent(dnaEvent);
		}

		private void TrackEvent(Tracking.TrackingEvents eventEnum, object data)
		{
			// The enum value is passed to the tracking manager as its numeric event id.
			Ixtarex.Engine.TrackingManager.TrackEvent((uint)eventEnum, data);
		}

		/// <summary>
		/// Parses the refund message JSON; a null body sends nothing and invalid JSON makes the
		/// parse throw. The EUR "price" is converted to gems at the CRM user's rate, or at the
		/// default rate without a CRM component, and cast to int, which truncates: a quotient just
		/// under 100 becomes 99. Missing or non-numeric prices leave 0. The reason is always FRAUD,
		/// XP is 0, and the player level is -1 without a profile.
		/// </summary>
		private void OnTrackIapRefund(MessageContentForIAPRefundArgs e)
		{
			if (e.MessageBody != null)
			{
				var jObject = Newtonsoft.Json.Linq.JObject.Parse(e.MessageBody);
				float total = 0.0f;
				float totalEURValue = 0.0f;
				float.TryParse(jObject["price"]?.ToString(), out totalEURValue);

				float eur_diamond = 0.042f;
				float diamondToEURConv = eur_diamond;

				var crmCom = World.CRM?.GetUserComponent<GameCrmComponent>(e.FedId);
				if (crmCom != null)
				{
					diamondToEURConv = crmCom.GetEURPerAGems(eur_diamond);
				}

				var amountGold = (int)(totalEURValue / diamondToEURConv);

				var amountXP = 0;
				var currency = jObject["currency"]?.ToString();
				var contentType = jObject["content"]?.ToString();
				var countryCode = profile != null ? profile.MyUserDetails.CountryCode : "";
				var playerLevel = profile != null ? profile.GetPlayerLevel() : -1;

				var transactionId = jObject["transaction"]?.ToString();

				float.TryParse(jObject["local_price"]?.ToString(), out total);

				TrackIapRefund(currency, contentType, countryCode, amountGold, total, playerLevel, 
								Tracking.RefundReason.FRAUD, amountXP, transactionId);
			}
		}
	}
}
