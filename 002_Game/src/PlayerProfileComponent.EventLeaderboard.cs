/*
 * Handles gear sub-stat rerolls and posting player and clan scores to event leaderboards,
 * including mailing leaderboard rewards. Each reroll request runs locally when MakeRemote says not
 * to invoke, and otherwise forwards the same arguments remotely and casts the reply. A reroll
 * spends currency and stores the old and preview gear in RerollGearSubStats. The later selection
 * call reads that pending pair, optionally copies its sub-stats onto the gear, then clears it.
 * Both calls persist through PostTransaction, while the leaderboard helpers catch exceptions and
 * continue.
 */
#region Using
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Collections;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Engine.Math;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using OnlinePlatform = Ixtarex.OnlinePlatform;
using Game.Tracking;
#endregion
namespace Game
{
	public partial class PlayerProfileComponent : MainProfileComponent, ISynchronizable, ICrmStandardDataProvider, IRequestResponseHandler, Ixtarex.Aspects.IFastAccess
	{
		#region Fields and Properties
		#endregion	
		
		#region Fields and Properties
		#endregion

		#region Methods
		#region Gear

		public async Task<GearSubStatsRerollResponse> RerollGearSubStatsRequest( int gearToRerollSubStatsUID, int costIndex )
		{
			RemoteRequestContext remoteRequestContext = MakeRemote( CancellationToken );
			if( !remoteRequestContext.ShouldInvoke )
			{
				GearSubStatsRerollResponse response = new GearSubStatsRerollResponse();
				MetaComponent metaCmp = World.GetGlobalComponent<MetaComponent>();
				var chaosOrbs = metaCmp.GetGearReRollCostValue();
				int minGearLvl = metaCmp.GetGearReRollMinLevel();
				GearInstance gear;
				// On any non-success status the response carries only SubStatus; no currency is
				// spent and no preview is made.
				response.SubStatus = ValidateRerollGearSubStats( chaosOrbs, minGearLvl, gearToRerollSubStatsUID, costIndex, out gear );
				if( response.SubStatus != GearSubStatsRerollStatus.Success )
					return response;


				var gearDataCmp = World.GetGlobalComponent<GearDataComponent>();
				// The preview is a fresh gear with the same set, main stat, slot, star and rarity,
				// levelled once per original level (level 5 gives five LevelUpGear calls), so its
				// rolled sub-stats match the original's progression.
				GearInstance gearPreview = gearDataCmp.GenerateGear( gear.GearSetType, gear.MainStats.Type, gear.SlotIndex, gear.Star, gear.RarityType );
				for( int i = 0; i < gear.Level; i++ )
					LevelUpGear( gearPreview );

				// costIndex picks one cost tier, and both its primary and secondary currencies are
				// spent; gearData joins slot, set, star and rarity with dashes as spend context.
				var currenciesToSpend = chaosOrbs[costIndex];
				string gearData = gear.DisplaySlot + "-" + gear.GearSetType + "-" + gear.DisplayStar + "-" + gear.RarityType;
				SpendCurrency( currenciesToSpend.PrimaryCurrencyId, currenciesToSpend.PrimaryCurrencyQty, SpendAction.ROLL_GEAR_STATS, Screen.GEAR_POWERUP_REROLL_STATS, gearData );
				SpendCurrency( currenciesToSpend.SecondaryCurrencyId, currenciesToSpend.SecondaryCurrencyQty, SpendAction.ROLL_GEAR_STATS, Screen.GEAR_POWERUP_REROLL_STATS, gearData );

				// Pending reroll that SelectRerolledGearSubStatsRequest consumes later.
				RerollGearSubStats = new GearSubStats( gear, gearPreview );

				await PostTransaction( CancellationToken, true );

				response.SubStatus = GearSubStatsRerollStatus.Success;
				response.GearUID = gearToRerollSubStatsUID;
				// OldSubStats is the gear's own list, while NewSubStats is a separate copy of the
				// preview's list.
				response.OldSubStats = gear.SubStats;
				response.NewSubStats = new List<SubStats>( gearPreview.SubStats );
				return response;
			}
			else
			{
				return ( GearSubStatsRerollResponse )await remoteRequestContext.InvokeAsync(gearToRerollSubStatsUID, costIndex);
			}
		}

		public async Task<RerolledGearSubStatsSelectionResponse> SelectRerolledGearSubStatsRequest( int gearToRerollSubStatsUID, bool selectsNewSubStats )
		{
			RemoteRequestContext remoteRequestContext = MakeRemote( CancellationToken );
			if( !remoteRequestContext.ShouldInvoke )
			{
				RerolledGearSubStatsSelectionResponse response = new RerolledGearSubStatsSelectionResponse();
				GearInstance gear;
				response.SubStatus = ValidateSelectRerolledGearSubStats( gearToRerollSubStatsUID, out gear );
				if( response.SubStatus != RerolledGearSubStatsSelectionStatus.Success )
					return response;

				if( selectsNewSubStats )
				{
					// Replaces the contents in place, so the gear keeps the same list instance.
					gear.SubStats.Clear();
					gear.SubStats.AddRange( RerollGearSubStats.SubStats );

					// Equipped gear changes its hero's stats, so the hero is written back to the
					// database.
					if( gear.Equipped )
						gameDatabase.SetHeroStats( GetHero( gear.HeroUniqueID ) );
				}

				// The tracking event fires for both acceptance and rejection.
				ClientTrackingReRollStatcAccepted?.Invoke( this, new ClientTrackingReRollStatcAcceptedArgs {
					FedID = ( string )FedId,
					Accepted = selectsNewSubStats
				} );

				// Cleared on either choice, so each reroll can be resolved once.
				RerollGearSubStats = null;

				await PostTransaction( CancellationToken, true );

				return response;
			}
			else
			{
				return ( RerolledGearSubStatsSelectionResponse )await remoteRequestContext.InvokeAsync(gearToRerollSubStatsUID, selectsNewSubStats);
			}
		}

		#endregion

		#region Event Leaderboard

		/// <summary>
		/// Runs only on the server with a clan component and a non-empty clan id; it adds points,
		/// reads the clan's updated total and posts that total to the clan leaderboard.
		/// Cancellation is checked before the try, but any exception inside it, including
		/// cancellation, is caught and ignored.
		/// </summary>
		private async Task ModifyClanEventScore( CancellationToken ct, GameClanComponent clanCmp, string clanId, EventType eventType, int points, string forUser )
		{
			if( World.IsServer() && clanCmp != null && !string.IsNullOrEmpty( clanId ) )
			{
				ct.ThrowIfCancellationRequested();

				try
				{
					var result = await clanCmp.GetClan( ct, clanId );
					if( result.Clan != null )
					{
						await clanCmp.ClanAddEventScore( ct, result.Clan, eventType, points );
						int clanScore = result.Clan.GetClanEventScore( eventType );
						await PostClanEvent( ct, clanCmp, eventType, result.Clan, clanScore, forUser );
					}
				}
				catch( Exception )
				{
				}
			}
		}

		private async Task PostClanEvent( CancellationToken ct, GameClanComponent clanCmp, EventType eventType, OnlinePlatform.Clan clan, int score, string forUser )
		{
			if( World.IsServer() && clan != null )
			{
				ct.ThrowIfCancellationRequested();

				try
				{
					string leaderboardId = GetCurrentClanLeaderboardId( eventType );
					var leaderboard = Session.GetService<LeaderboardService>().GetLeaderboard( leaderboardId );
					var customProperties = GameClanComponent.GetClanLeaderboardCustomProperties( clan, true );

					// The clan id is the entry key and the clan name its display name.
					await leaderboard.PostArbitraryScore(
						clan.Id,
						score,
						clan.Name,
						customProperties );

					ct.ThrowIfCancellationRequested();

					// Drops the cached Top listing so the next read fetches the new score.
					World.GetGlobalComponent<LeaderboardsComponent>().RemoveFromCache( leaderboardId,
						LeaderboardsComponent.RequestMethod.Top,
						IsDeveloper );
				}
				catch( Exception )
				{
				}
			}
		}

		private async Task<bool> PostSpendingEventRewards( DateTime endDate, SpendingEventData data, string leaderboardId, List<OnlinePlatform.SocialEvent.TournamentRewards> leaderboardRewards, string eventId )
		{
			string mailTitle = "";
			string mailSubtitle = "";
			string mailBody = "";

			// Days are truncated: 36 hours left gives 1 day, while 20 hours gives 0 and returns
			// true without sending mail.
			TimeSpan timeToDeleteReward = endDate.AddDays( data.RewardExpiration ) - GetServerTime();
			int timeToDeleteRewardDays = timeToDeleteReward.Days;

			if( timeToDeleteRewardDays > 0 )
			{
				mailTitle = data.LeaderboardRewardMessageTitle;
				mailSubtitle = data.LeaderboardRewardMessageSubitle;
				mailBody = data.LeaderboardRewardMessageDesc;
				leaderboardId = leaderboardId + ( IsDeveloper ? "_dev" : "" );
			}
			else
			{
				return true;
			}

			try
			{
				var leaderData = await Session.GetService<LeaderboardService>()?.GetLeaderboard( leaderboardId )?.SelfData( CancellationToken );

				if( leaderData != null && leaderData.myEntry != null && leaderData.myEntry.Rank >= 0 )
				{
					// The long cast avoids overflow before dividing; rank 15 of 200 entries gives
					// 7. Zero entries throws and the method returns false.
					int percentile = ( int )( ( long )leaderData.myEntry.Rank * 100 / leaderData.totalEntries );

					List<Reward> rewards = null;

					// The first matching tier in list order wins.
					foreach( var reward in leaderboardRewards )
					{
						if( reward is OnlinePlatform.SocialEvent.RankedRewards )
						{
							// The rank interval is inclusive on both ends.
							if( leaderData.myEntry.Rank >= ( ( OnlinePlatform.SocialEvent.RankedRewards )reward ).RankInterval[0] &&
								leaderData.myEntry.Rank <= ( ( OnlinePlatform.SocialEvent.RankedRewards )reward ).RankInterval[1] )
							{
								rewards = ( ( OnlinePlatform.SocialEvent.RankedRewards )reward ).Rewards;
								break;
							}
						}
						else if( reward is OnlinePlatform.SocialEvent.PercentileRewards )
						{
							// The percentile must be strictly below the tier's threshold.
							if( percentile < ( ( OnlinePlatform.SocialEvent.PercentileRewards )reward ).Percentile )
							{
								rewards = ( ( OnlinePlatform.SocialEvent.PercentileRewards )reward ).Rewards;
								break;
							}
						}
					}

					if( rewards != null )
					{
						InboxMessage message = new InboxMessage( InboxMessage.Category.Inbox, new InboxMessage.LocInfo( mailTitle ), new InboxMessage.LocInfo( mailSubtitle ),
							new InboxMessage.LocInfo( mailBody ),
							InboxMessage.Sender.SpendingEventMilestone.ToString(), timeToDeleteRewardDays )
						{ IapContentId = eventId };

						foreach( var reward in rewards )
						{
							ProcessReward( message, new KeyValuePair<string, int>( reward.Item, reward.Quantity ), IncomeSource.LEADERBOARD_REWARD_RECEIVED );
						}

						// The message is added only when ProcessReward attached at least one
						// reward.
						if( message != null && message.Rewards.Count > 0 )
						{
							AddMessage( message );
						}
					}
				}
			}
			catch( Exception )
			{
				// False only when an exception occurs; no qualifying entry or tier still returns
				// true.
				return false;
			}
			return true;
		}

		private async Task LeaderboardPostSpendingEvent( DateTime endDate, SpendingEventData data, SpendingEventDataState state, string leaderboardId, List<OnlinePlatform.SocialEvent.TournamentRewards> leaderboardRewards, int? index = null )
		{
			try
			{
				// Suffixes build in order: id "x", index 2, developer gives "x_2_dev".
				if( index != null )
				{
					leaderboardId += string.Format( "_{0}", index.Value );
				}

				if( IsDeveloper )
				{
					leaderboardId = string.Format( "{0}_dev", leaderboardId );
				}

				// The posted score is progress since the last reset, e.g. amount 500 minus 300 at
				// reset posts 200.
				await Session.GetService<LeaderboardService>()?.GetLeaderboard( leaderboardId )?.
						PostScore( state.Amount - state.AmountAtLeaderboardReset, SocialPlayerName, World.GetGlobalComponent<LeaderboardsComponent>()?.GetCustomPostData( FedId ), ct: CancellationToken );

				// Recorded only after the post completes without throwing.
				state.LastLeaderboardPostScore = state.Amount - state.AmountAtLeaderboardReset;
				// Each index is stored once even if posted repeatedly.
				if( index != null )
					state.PostedLeaderboardIndexes.AddIf( !state.PostedLeaderboardIndexes.Contains( index.Value ), index.Value );
			}
			catch( Exception )
			{

			}
		}

		#endregion

		#endregion
	}

}
