/*
 * Tracks a player's progress in time-limited spending events, pays out milestone rewards and
 * builds the event data the UI shows. Game actions enter through UpdateActionPoints, which checks
 * each action against the event's configured rules with IsMatching and turns accumulated actions
 * into points. UpdateSpentCurrencies then adds those points to the event's Amount. The raised
 * Amount marks milestones reached and can post a leaderboard score. The claim methods consume the
 * reached-but-unclaimed milestone state to grant or mail rewards, and GetSpendingEventInfo reads
 * the same state into a snapshot. All of them look events up in CachedGameTimeLimitedEvents and
 * pair each with its SpendingEventStates entry by Id; events without a state entry are skipped.
 */
using Game.Components;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Game.Tracking;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent, ICrmStandardDataProvider
    {
        /// <summary>
        /// Compares an event rule's ExtraInfo (targetInfo) with the id reported by the action
        /// (actionInfo), both split on '_', using per-action wildcard rules. Any case whose field
        /// counts or parses don't fit falls through to the plain string equality at the end.
        /// </summary>
        bool IsMatching(string targetInfo, PointActions action, string actionInfo, DateTime startDate, DateTime endDate)
        {
            // The null-conditional only protects the Split calls; the branches below call Count()
            // on these arrays for the action kinds that need them.
            string[] actionInfoTab = actionInfo?.Split('_');
            string[] targetInfoTab = targetInfo?.Split('_');
            // Three fields: "0" in the first, "all" in the second and "false" (any case) in the
            // third act as wildcards. Otherwise each must equal the action's field, and the third
            // is compared case-insensitively. Example: target "0_all_true" matches action
            // "7_b_True".
            if (action == PointActions.ChampionLevelUp)
            {
                if (actionInfoTab.Count() == 3 && targetInfoTab.Count() == 3)
                {
                    return (targetInfoTab[0] == "0" || targetInfoTab[0] == actionInfoTab[0])
                        && (targetInfoTab[1] == "all" || targetInfoTab[1] == actionInfoTab[1])
                        && (targetInfoTab[2].ToLower() == "false" || targetInfoTab[2].ToLower() == actionInfoTab[2].ToLower());
                }
            }
            else if (action >= PointActions.ChampionLevelUpAtMorale && action <= PointActions.ChampionLevelUpAnyoneAtMorale)
            {
                if (actionInfoTab.Count() == 3 && targetInfoTab.Count() == 3)
                {
                    // Same as above, except the third target field is "all" or a '|'-separated
                    // list. Example: target "5_all_2|3" matches action "5_b_3" but not "5_b_4".
                    return (targetInfoTab[0] == "0" || targetInfoTab[0] == actionInfoTab[0])
                        && (targetInfoTab[1] == "all" || targetInfoTab[1] == actionInfoTab[1])
                        && (targetInfoTab[2] == "all" || targetInfoTab[2].Split('|').Contains(actionInfoTab[2]));
                }
            }
            else
            {
                if (action == PointActions.SpecificSummonning)
                {
                    // Only this action compares the unsplit strings, so an id containing '_' is
                    // still matched whole.
                    return targetInfo == "all" || targetInfo == actionInfo;
                }
                else if (action == PointActions.PlayingBossBattle)
                {
                    if (actionInfoTab.Count() == 3 && targetInfoTab.Count() == 3)
                    {
                        // The second target field is a "min-max" level range. A value without '-'
                        // yields one element, which skips this branch and leaves only exact
                        // equality.
                        var levelsTab = targetInfoTab[1].Split('-');
                        int minimumLevel;
                        int maximumLevel;
                        int actionLevel;
                        if (levelsTab.Length > 1 && int.TryParse(levelsTab[0], out minimumLevel) && int.TryParse(levelsTab[1], out maximumLevel) && int.TryParse(actionInfoTab[1], out actionLevel))
                        {
                            // A maximum of 0 widens the range up to 10. Example: target range
                            // "2-0" with action level 7 checks 2 <= 7 <= 10 and matches.
                            if (maximumLevel == 0) maximumLevel = 10;
                            // A minimum of 0 disables the level check entirely. The first field
                            // has no wildcard here. The third target field is converted through
                            // BossToScenario before it is compared with the action's third field.
                            return (targetInfoTab[0] == actionInfoTab[0])
                                    && (minimumLevel == 0 || (actionLevel >= minimumLevel && actionLevel <= maximumLevel))
                                    && (targetInfoTab[2] == "all" || BossToScenario(targetInfoTab[2]) == actionInfoTab[2]);
                        }
                    }
                }
                else if (action == PointActions.PlayingSoloCampaignMission)
                {
                    if (actionInfoTab.Count() == 2 && targetInfoTab.Count() == 2)
                    {
                        // The first field must match exactly, and only the second accepts "all".
                        return (targetInfoTab[0] == actionInfoTab[0])
                            && (targetInfoTab[1] == "all" || targetInfoTab[1] == actionInfoTab[1]);
                    }
                }
                else if (action == PointActions.UpgradeGear)
                {
                    if (actionInfoTab.Count() == 2 && targetInfoTab.Count() == 2)
                    {
                        // Both fields accept "0" as a wildcard. Example: target "0_3" matches
                        // actions "9_3" and "1_3" but not "9_4".
                        return (targetInfoTab[0] == "0" || targetInfoTab[0] == actionInfoTab[0])
                            && (targetInfoTab[1] == "0" || targetInfoTab[1] == actionInfoTab[1]);
                    }
                }
                else if (action == PointActions.SellGear)
                {
                    // Any ExtraInfo matches, so selling any gear scores for this rule.
                    return true;
                }
                else if (action == PointActions.WinGuildWar)
                {
                    DateTime playTime;
                    // targetInfo is not used here. The action id is parsed as a date, and it
                    // matches when it falls inside the event's start and end dates, both ends
                    // inclusive.
                    return DateTime.TryParse(actionInfo, out playTime) && playTime >= startDate && playTime <= endDate;
                }
            }
            // This is the default for unlisted actions and for listed ones whose field counts or
            // number parsing don't fit.
            return targetInfo == actionInfo;
        }

        /// <summary>
        /// Turns one occurrence of a game action into event points for every in-progress spending
        /// event whose currency is Point. id is the action detail checked against each rule's
        /// ExtraInfo, and quantity is the amount of the action, always counted as positive. Any
        /// exception is caught and ignored, and the remaining events are not processed.
        /// </summary>
        public void UpdateActionPoints(PointActions action, string id = null, int quantity = 1)
        {
            try
            {
                foreach (var evt in CachedGameTimeLimitedEvents.Where(x => x.Event is TimeLimitedSpendingEvent && x.Event.IsInProgress(World)))
                {
                    var e = evt.Event as TimeLimitedSpendingEvent;
                    if (e != null)
                    {
                        // Only events whose spending currency is points earn from actions. Other
                        // currencies are raised directly through UpdateSpentCurrencies.
                        if (e.Data.SpendingCurrency == Currency.Type.Point.ToString())
                        {
                            var state = SpendingEventStates.Where(x => x.Id == e.Id).FirstOrDefault();
                            if (state != null)
                            {
                                foreach (var actionInfo in e.Data.PointActionData)
                                {
                                    if (actionInfo != null)
                                    {
                                        if (actionInfo.Action == action)
                                        {
                                            // A rule with an empty ExtraInfo accepts every
                                            // occurrence of its action, whatever id was passed.
                                            if (string.IsNullOrEmpty(actionInfo.ExtraInfo) || IsMatching(actionInfo.ExtraInfo, action, id, e.StartDate, e.EndDate))
                                            {
                                                // Only the date part of server time is kept, so the
                                                // daily limit resets at the server's midnight.
                                                DateTime now = GetServerTime().Date;
                                                // Progress is stored per rule under its position in
                                                // PointActionData as a string. This lets one action
                                                // type have several rules with separate counters.
                                                var actionKey = e.Data.PointActionData.IndexOf(actionInfo).ToString();
                                                if (!state.Actions.ContainsKey(actionKey))
                                                {
                                                    // A new entry starts with LastAction set to today,
                                                    // so the daily count check below treats it as
                                                    // today's with zero uses.
                                                    state.Actions.Add(actionKey, new SpendingEventDataState.Action { Per = 0, DailyCount = 0, EventCount = 0, LastAction = now });
                                                }
                                                var data = state.Actions[actionKey];
                                                // A limit of 0 means unlimited. Both limits are
                                                // checked before adding, and EventCount grows by one
                                                // per payout, not per unit.
                                                if (actionInfo.EventLimit == 0 || data.EventCount < actionInfo.EventLimit)
                                                {
                                                    // The daily limit applies only when the last payout
                                                    // was today; if it was on an earlier day, the stored
                                                    // DailyCount is stale and ignored.
                                                    if (actionInfo.DailyLimit == 0 || data.LastAction != now || data.DailyCount < actionInfo.DailyLimit)
                                                    {
                                                        data.Per += Math.Abs(quantity);
                                                        if (data.Per >= actionInfo.Per)
                                                        {
                                                            // Whole batches are paid at once and the remainder
                                                            // is carried over. Example: Per 3, Points 10,
                                                            // carried 2 plus quantity 5 gives 7. 7 / 3 = 2
                                                            // batches = 20 points, and 7 % 3 = 1 is kept.
                                                            int pointsEarned = actionInfo.Points * (data.Per / actionInfo.Per);
                                                            // Passing the event id confines the points to this
                                                            // event, even if other events also use the point
                                                            // currency.
                                                            UpdateSpentCurrencies(Currency.Type.Point.ToString(), pointsEarned, e.Id);
                                                            data.Per = data.Per % actionInfo.Per;
                                                            data.EventCount++;
                                                            // The count is reset on the first payout of a new
                                                            // day before it is incremented, so it becomes 1.
                                                            if (data.LastAction != now)
                                                            {
                                                                data.DailyCount = 0;
                                                            }
                                                            data.LastAction = now;
                                                            data.DailyCount++;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds quantity of currency id to spending events using that currency, then updates
        /// milestone state and the leaderboard. A null eventId applies the amount to every matching
        /// event. When an eventId is given, only that event is affected. Unlike UpdateActionPoints,
        /// this method does not filter by IsInProgress.
        /// </summary>
        public void UpdateSpentCurrencies(string id, int quantity, string eventId = null)
        {
            foreach (var evt in CachedGameTimeLimitedEvents.Where(x => x.Event is TimeLimitedSpendingEvent))
            {
                if (evt != null)
                {
                    var state = SpendingEventStates.Where(x => x.Id == evt.Id).FirstOrDefault();
                    if (state != null)
                    {
                        var eventData = evt.Event as TimeLimitedSpendingEvent;
                        if (eventData.Data.SpendingCurrency == id)
                        {
                            if (eventId == null || eventId == evt.Id)
                            {
                                // The amount is added only when it makes the total larger, so zero
                                // and negative quantities are ignored, as is an addition that
                                // would overflow int. Milestone checks still run either way.
                                if (state.Amount + quantity > state.Amount)
                                {
                                    state.Amount += quantity;
                                }
                                foreach (var milestone in eventData.Data.Milestones)
                                {
                                    var i = eventData.Data.Milestones.IndexOf(milestone);
                                    // Milestone state is matched to configuration by index.
                                    // Configured milestones beyond the state list's length are
                                    // skipped.
                                    if (i < state.Milestones.Count)
                                    {
                                        if (eventData.Data.IsRecurring)
                                        {
                                            // Integer division gives how many times the objective
                                            // has been reached, capped at the event's Recurrence.
                                            // Example: objective 100, Amount 250, cap 5 gives 2.
                                            // If the stored value is 1, it becomes 2.
                                            int recurrence = state.Amount / milestone.Objective;
                                            if (recurrence > eventData.Data.Recurrence)
                                            {
                                                recurrence = eventData.Data.Recurrence;
                                            }
                                            if (state.Milestones[i].Recurrence < eventData.Data.Recurrence && recurrence > state.Milestones[i].Recurrence)
                                            {
                                                // The total is stored rather than the increase;
                                                // claiming later pays the difference against
                                                // ClaimedRecurrence. Clearing Displayed lets
                                                // GetSpendingEventInfo report the milestone as not
                                                // yet displayed again.
                                                state.Milestones[i].Recurrence = recurrence;
                                                state.Milestones[i].Displayed = false;
                                                MilestoneCompleted?.Invoke(new MilestoneEventArgs(eventId));
                                            }
                                        }
                                        else if (!state.Milestones[i].Completed && state.Amount >= milestone.Objective)
                                        {
                                            state.Milestones[i].Completed = true;
                                            MilestoneCompleted?.Invoke(new MilestoneEventArgs(eventId));
                                        }
                                    }
                                }
                                if (eventData.HasLeaderboard)
                                {
                                    // The reset index is refreshed before the expiry check and the
                                    // id lookups below use it.
                                    eventData.UpdateLeaderboardResetIndex(this);
                                    // An immediate post is made only when the leaderboard is due
                                    // to expire within the autosave interval.
                                    // UpdateSpendingLeaderboards posts any state whose score has
                                    // changed.
                                    if (eventData.IsLeaderboardExpiringSoon(this, GetServerTime(), AutoSaveIntervalMinutes))
                                    {
                                        MoreAsync.FireAndForgetTask(PostInSpendingLeaderboard(state, eventData.GetLeaderboardId(this), eventData.GetLeaderboardResetIndex(this)));
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Posts the current score of every spending event with a leaderboard, one at a time and
        /// awaited in order. An exception stops the loop silently.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateSpendingLeaderboards()
        {
            try
            {
                foreach (var evt in CachedGameTimeLimitedEvents.Where(x => x.Event is TimeLimitedSpendingEvent))
                {
                    if (evt != null && evt.Event.HasLeaderboard)
                    {
                        var state = SpendingEventStates.Where(x => x.Id == evt.Id).FirstOrDefault();
                        // The posted score counts only what was earned since the last leaderboard
                        // reset. Posting is skipped when it equals the last posted value.
                        if (state != null && state.LastLeaderboardPostScore != (state.Amount - state.AmountAtLeaderboardReset))
                        {
                            var e = evt.Event as TimeLimitedSpendingEvent;
                            await PostInSpendingLeaderboard(state, e.GetLeaderboardId(this), e.GetLeaderboardResetIndex(this));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the ids of all cached spending events in cache order. This includes events with
        /// no state entry and events not in progress.
        /// </summary>
        public List<string> GetAllSpendingEventIds()
        {
            var ids = new List<string>();
            foreach (var evt in CachedGameTimeLimitedEvents.Where(x => x.Event is TimeLimitedSpendingEvent))
            {
                if (evt != null)
                {
                    ids.Add(evt.Id);
                }
            }
            return ids;
        }

        /// <summary>
        /// Maps each event id with a state entry to the pair (state currency id, amount).
        /// Dictionary.Add throws if two cached events share an id.
        /// </summary>
        public Dictionary<string, KeyValuePair<string, int>> GetAllSpendingEventScores()
        {
            var eventScores = new Dictionary<string, KeyValuePair<string, int>>();
            foreach (var evt in CachedGameTimeLimitedEvents.Where(x => x.Event is TimeLimitedSpendingEvent))
            {
                if (evt != null)
                {
                    var state = SpendingEventStates.Where(x => x.Id == evt.Id).FirstOrDefault();
                    if (state != null)
                    {
                        eventScores.Add(evt.Id, new KeyValuePair<string, int>(state.CurrencyId, state.Amount));
                    }
                }
            }
            return eventScores;
        }

        /// <summary>
        /// Through RemoteRequest, a caller that should forward the call sends eventId to the other
        /// side and returns its result; otherwise the code below performs the claim locally.
        /// </summary>
        [Remote(client: true)]
        async Task<ClaimedSpendingEventMilestoneRewards> ClaimSpendingEventMilestoneRewardsRequest(CancellationToken ct, string eventId)
        {
            var request = this.RemoteRequest();
            if (request.ShouldInvoke)
            {
                return (ClaimedSpendingEventMilestoneRewards)await request.InvokeAsync(ct, eventId);
            }

            var response = new ClaimedSpendingEventMilestoneRewards();
            // This is set as soon as any milestone of a recurring event is visited. It then routes
            // all non-auto-claimable rewards to direct grants instead of mail.
            var hasRecurring = false;
            var evt = CachedGameTimeLimitedEvents.Where(x => x.Event is TimeLimitedSpendingEvent && x.Id == eventId).FirstOrDefault();
            if (evt != null)
            {
                var state = SpendingEventStates.Where(x => x.Id == evt.Id).FirstOrDefault();
                if (state != null)
                {
                    var eventData = evt.Event as TimeLimitedSpendingEvent;
                    var paidRewardObjects = new List<KeyValuePair<string, int>>();
                    var rewardObjects = new List<KeyValuePair<string, int>>();
                    foreach (var milestone in eventData.Data.Milestones)
                    {
                        var i = eventData.Data.Milestones.IndexOf(milestone);
                        if (i < state.Milestones.Count)
                        {
                            var totalCount = 0;
                            if (eventData.Data.IsRecurring)
                            {
                                hasRecurring = true;
                                // A recurring milestone pays once for every reached recurrence not
                                // yet claimed. Example: Recurrence 3, ClaimedRecurrence 1 gives 2
                                // payouts, and ClaimedRecurrence becomes 3.
                                if (state.Milestones[i].ClaimedRecurrence < state.Milestones[i].Recurrence)
                                {
                                    totalCount = state.Milestones[i].Recurrence - state.Milestones[i].ClaimedRecurrence;
                                    // The claim is recorded in state before any reward is
                                    // processed.
                                    state.Milestones[i].ClaimedRecurrence = state.Milestones[i].Recurrence;
                                }
                            }
                            else if (state.Milestones[i].Completed && !state.Milestones[i].Claimed)
                            {
                                totalCount = 1;
                                state.Milestones[i].Claimed = true;
                            }
                            // Each payout repeats the milestone's whole reward list. Rewards are
                            // only sorted here and are granted after all milestones are processed.
                            for (int count = 0; count < totalCount; ++count)
                            {
                                foreach (var reward in eventData.Data.Milestones[i].Rewards)
                                {
                                    var rewardObject = new KeyValuePair<string, int>(reward.Item, reward.Quantity);
                                    var rewardData = GetReward(rewardObject, IncomeSource.TRACKING_TODO);
                                    // Auto-claimable rewards are granted at once, and the others
                                    // go to the inbox.
                                    if (rewardData.IsAutoClaimable)
                                    {
                                        paidRewardObjects.Add(rewardObject);
                                    }
                                    else
                                    {
                                        rewardObjects.Add(rewardObject);
                                    }
                                }

                            }

                        }
                    }
                    if (rewardObjects.Count > 0)
                    {
                        // The mail lasts until the event end plus RewardExpiration days.
                        // TimeSpan.Days truncates. Example: expiration 7 days, 2.5 days after the
                        // end gives 4. At 0 or below, no mail is built.
                        var daysLeft = (eventData.EndDate.AddDays(eventData.Data.RewardExpiration) - GetServerTime()).Days;
                        if (daysLeft > 0)
                        {
                            var title = new InboxMessage.LocInfo("menu.spending_event_milestone_title");
                            var subTitle = new InboxMessage.LocInfo("menu.spending_event_milestone_subtitle");
                            var message = new InboxMessage.LocInfo("menu.spending_event_milestone_msg");
                            var mail = new InboxMessage(InboxMessage.Category.eventInbox, title, subTitle, message, InboxMessage.Sender.SpendingEventMilestone.ToString(), daysLeft);
                            mail.IapContentId = evt.Id;
                            foreach (var rewardObject in rewardObjects)
                            {
                                if (hasRecurring)
                                {
                                    // For recurring events these rewards are granted directly with
                                    // a null mail. The mail then stays empty and the check below
                                    // does not add it.
                                    response.GivenRewards.Add(ProcessReward(null, rewardObject, IncomeSource.WHEEL));
                                }
                                else
                                {
                                    response.MailedRewards.Add(ProcessReward(mail, rewardObject, IncomeSource.EVENT_ENERGY));
                                }
                            }
                            // A message is added only if ProcessReward attached at least one
                            // reward to it.
                            if (mail != null && mail.Rewards.Count > 0)
                            {
                                AddMessage(mail);
                            }
                        }
                    }
                    // Auto-claimable rewards are granted directly in both cases. The income source
                    // passed differs for recurring and one-time events.
                    if (paidRewardObjects.Count > 0) // auto claim rewards
                    {
                        foreach (var rewardObject in paidRewardObjects)
                        {
                            if (hasRecurring)
                            {
                                response.GivenRewards.Add(ProcessReward(null, rewardObject, IncomeSource.WHEEL));
                            }
                            else
                            {
                                response.GivenRewards.Add(ProcessReward(null, rewardObject, IncomeSource.EVENT_ENERGY));
                            }
                        }
                    }
                }
            }
            return response;
        }

        /// <summary>
        /// Runs the claim request and always reports through the callback, marking success or, on
        /// cancellation, a timeout. Any other exception leaves the task without calling the
        /// callback.
        /// </summary>
        async Task ClaimSpendingEventMilestoneRewardsTask(CancellationToken ct, string eventId, System.Action<ClaimedSpendingEventMilestoneRewards> callback = null)
        {
            var response = new ClaimedSpendingEventMilestoneRewards();

            try
            {
                response = await ClaimSpendingEventMilestoneRewardsRequest(ct, eventId);
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            }
            catch(OperationCanceledException)
            {
                response.SetTimeout(true);
            }

            callback?.Invoke(response);
        }

        /// <summary>
        /// Starts the claim without waiting, cancelled together with the World's token. Results
        /// arrive only through the callback.
        /// </summary>
        public void ClaimSpendingEventMilestoneRewards(string eventId, System.Action<ClaimedSpendingEventMilestoneRewards> callback = null)
        {
            MoreAsync.FireAndForgetTask(ClaimSpendingEventMilestoneRewardsTask(World.CancellationToken, eventId, callback));
        }

        /// <summary>
        /// Builds a UI snapshot of one spending event, or returns null when the event or its state
        /// is not found. With setDisplayed, reading also marks milestones as displayed and notifies
        /// the server for each milestone that has state.
        /// </summary>
        public SpendingEventInfo GetSpendingEventInfo(string id = null, bool setDisplayed = true)
        {
            if (id == null)
            {
                // With no id, the first spending event id from the application's current profile
                // is used, which may be a different object from this one.
                id = GameApplication.Instance.World.GetProfile().GetAllSpendingEventIds().FirstOrDefault();
            }
            var evt = CachedGameTimeLimitedEvents.Where(x => x.Event is TimeLimitedSpendingEvent && x.Id == id).FirstOrDefault();
            if (evt != null)
            {
                var state = SpendingEventStates.Where(x => x.Id == evt.Id).FirstOrDefault();
                if (state != null)
                {
                    var eventData = evt.Event as TimeLimitedSpendingEvent;
                    var eventInfo = new SpendingEventInfo();
                    eventInfo.Id = eventData.Id;
                    eventInfo.Title = eventData.Data.Title;
                    eventInfo.Text = eventData.Data.Text;
                    eventInfo.PointActionLabel = eventData.Data.PointActionLabel;
                    eventInfo.PointActionDesc = eventData.Data.PointActionDesc;
                    eventInfo.Currency = eventData.Data.SpendingCurrency;
                    eventInfo.Amount = state.Amount;
                    eventInfo.StartDate = evt.Event.StartDate;
                    eventInfo.EndDate = evt.Event.EndDate;
                    eventInfo.Image = eventData.Data.Image;
                    // This is set to true below if any milestone has something to claim.
                    eventInfo.CanClaim = false;
                    eventInfo.Milestones = new List<SpendingEventInfo.Milestone>();
                    foreach (var milestone in eventData.Data.Milestones)
                    {
                        var m = new SpendingEventInfo.Milestone();
                        m.Objective = milestone.Objective;
                        m.Showcased = milestone.Showcased;
                        m.Rewards = new List<LevelRewardData>();
                        foreach (var reward in milestone.Rewards)
                        {
                            var rewardData = GetReward(new KeyValuePair<string, int>(reward.Item, reward.Quantity), IncomeSource.TRACKING_TODO);
                            m.Rewards.Add(rewardData);
                        }
                        var i = eventData.Data.Milestones.IndexOf(milestone);
                        if (i < state.Milestones.Count)
                        {
                            // This is copied before the flag is updated below, so the snapshot
                            // shows whether the milestone was already seen before this call.
                            m.Displayed = state.Milestones[i].Displayed;
                            if (eventData.Data.IsRecurring)
                            {
                                // A recurring milestone counts as claimed only after at least one
                                // claim has caught up with every reached recurrence.
                                m.Claimed = (state.Milestones[i].ClaimedRecurrence > 0 && state.Milestones[i].ClaimedRecurrence >= state.Milestones[i].Recurrence);
                            }
                            else
                            {
                                m.Claimed = state.Milestones[i].Claimed;
                            }
                            if (setDisplayed)
                            {
                                // Recurring milestones are always marked displayed. One-time
                                // milestones are marked only when completed, yet the server call
                                // below is made for both.
                                if (eventData.Data.IsRecurring || state.Milestones[i].Completed)
                                {
                                    state.Milestones[i].Displayed = true;
                                }
                                SetSpendingEventDisplayedServer(id, i, eventData.Data.IsRecurring);
                            }
                            if (eventData.Data.IsRecurring && state.Milestones[i].ClaimedRecurrence < state.Milestones[i].Recurrence)
                            {
                                eventInfo.CanClaim = true;
                            }
                            else if (state.Milestones[i].Completed && !state.Milestones[i].Claimed)
                            {
                                eventInfo.CanClaim = true;
                            }
                        }
                        eventInfo.Milestones.Add(m);
                        // Each in-range milestone overwrites this value, so the snapshot keeps the
                        // last one's count.
                        if (eventData.Data.IsRecurring && i < state.Milestones.Count)
                        {
                            eventInfo.Recurrence = state.Milestones[i].Recurrence;
                        }
                    }
                    eventInfo.PointActionData = new List<SpendingEventInfo.PointActionInfo>();
                    foreach (var actionInfo in eventData.Data.PointActionData)
                    {
                        eventInfo.PointActionData.Add(new SpendingEventInfo.PointActionInfo { Action = actionInfo.Action, Loc = actionInfo.Loc, Points = actionInfo.Points, Per = actionInfo.Per, DailyLimit = actionInfo.DailyLimit, EventLimit = actionInfo.EventLimit });
                    }
                    eventInfo.LeaderboardRewards = new List<RankedRewards>();
                    if (eventData.HasLeaderboard)
                    {
                        foreach (var leaderboardReward in eventData.LeaderboardRewards)
                        {
                            int[] rankInterval = null;
                            // Ranked rewards pass their rank interval through. Percentile rewards
                            // become a one-element array holding the percentile truncated to int.
                            // Other reward kinds are left out.
                            if (leaderboardReward is SocialEvent.RankedRewards)
                            {
                                rankInterval = (leaderboardReward as SocialEvent.RankedRewards).RankInterval;
                            }
                            else if (leaderboardReward is SocialEvent.PercentileRewards)
                            {
                                rankInterval = new int[1] { (int)(leaderboardReward as SocialEvent.PercentileRewards).Percentile };
                            }

                            if (rankInterval != null)
                            {
                                var r = new RankedRewards();
                                r.RankInterval = rankInterval;
                                r.Rewards = new List<LevelRewardData>();
                                foreach (var reward in leaderboardReward.Rewards)
                                {
                                    var rewardData = GetReward(new KeyValuePair<string, int>(reward.Item, reward.Quantity), IncomeSource.TRACKING_TODO);
                                    r.Rewards.Add(rewardData);
                                }
                                eventInfo.LeaderboardRewards.Add(r);
                            }
                        }
                        eventInfo.LeaderboardId = eventData.GetLeaderboardId(this);
                        eventInfo.IsLeaderboardResettable = eventData.IsLeaderboardResettable;
                        if (eventData.IsLeaderboardResettable)
                        {
                            // The current leaderboard period starts at StartDate plus one reset
                            // span per completed reset. Example: span 1 day, index 3 gives
                            // StartDate plus 3 days, and the id gets the suffix "_3".
                            eventInfo.LeaderboardReset = eventData.StartDate.AddSeconds(eventData.Data.LeaderboardResetTimeSpan.TotalSeconds * eventData.GetLeaderboardResetIndex(this).Value);
                            eventInfo.LeaderboardId += string.Format("_{0}", eventData.GetLeaderboardResetIndex(this));
                        }
                    }
                    eventInfo.DisplayScore = eventData.Data.DisplayScore;
                    eventInfo.Recurrences = eventData.Data.Recurrence;
                    return eventInfo;
                }
            }
            return null;
        }
    }
}
