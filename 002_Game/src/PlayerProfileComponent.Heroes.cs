/*
 * Handles a player's hero requests: voting on heroes, loading the saved votes, setting a hero's
 * lock, rep and lending flags, and unsummoning a hero for soft currency. Each request first asks
 * RemoteRequest or MakeRemote whether to forward the call. If so, it returns the remote result as
 * is; if not, it works on the profile's own hero and vote state. Local paths that change state end
 * with PostTransaction. Vote paths call CheckResetHeroVote before they read any vote, and the
 * callback overload of RefreshHeroesVoteRequest turns exceptions from the plain overload into a
 * status on the result.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Engine;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent
    {
        #region Heroes
        /// <summary>
        /// Records one vote per unawakened hero, clearing any earlier vote on that hero before
        /// writing the new one.
        /// </summary>
        public async Task<VoteResult> HeroVoteRequest(CancellationToken ct, string heroId, HeroVote vote)
        {
            var request = this.RemoteRequest("HeroVoteRequest", __FILE__, __METHOD__, __LINE__);
            VoteResult voteResult;
            if (request.ShouldInvoke)
            {
                return (VoteResult) await request.InvokeAsync(ct, heroId, vote);
            }
            else
            {
                // The result starts as Failure, so a swallowed exception, a vote refused by
                // CanVoteToday, or a repeat of the current vote all return Failure.
                voteResult = new VoteResult();
                voteResult.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            try
            {
                var session = World.Authentication.Session;
                // Runs before CanVoteToday and GetMyVote so both read the vote state after any
                // reset that CheckResetHeroVote applies.
                await CheckResetHeroVote(ct, session);

                if (CanVoteToday(heroId))
                {
                    // Votes are keyed by the unawakened hero id, so every awakened form of a hero
                    // shares one vote, while the result still echoes the heroId passed in.
                    var catHeroId = gameDatabase.GetUnawakenedHeroId(heroId);
                    // The category path is built from the unawakened id, and the vote path below
                    // adds the vote's enum name to it.
                    var currentHeroVotesOnOldCat = GetField(String.Empty, new List<string>{catHeroId});
                    var currenHeroVotesOnNewCat = GetField(currentHeroVotesOnOldCat, new List<string>{vote.ToString()});

                    var oldVote = GetMyVote(catHeroId);
                    if(oldVote != vote)
                    {
                        if(oldVote != HeroVote.None)
                        {
                            var currentHeroVotesOnOldVote = GetField(currentHeroVotesOnOldCat, new List<string>{oldVote.ToString()});
                            // The remote write starts before the local Unvote and is awaited after
                            // it, so the two overlap and the local change is made even if the
                            // awaited write throws.
                            var setOldFavoriteTask = SetHeroField(ct, session, currentHeroVotesOnOldVote, false);
                            Unvote(catHeroId, HeroVote.None);
                            await setOldFavoriteTask;
                        }
                        else
                        {
                            // With no earlier vote, the category field is initialised before the
                            // first vote is written under it.
                            await InitHeroField(ct, session, currentHeroVotesOnOldCat);
                        }

                        // This uses the same overlap as the old vote: the local Vote runs while
                        // the remote write is pending.
                        var setNewFavoriteTask = SetHeroField(ct, session, currenHeroVotesOnNewCat, true);    
                        Vote(catHeroId, vote);
                        await setNewFavoriteTask;                    

                        await PostTransaction(ct, false);

                        voteResult.HeroId = heroId;
                        voteResult.HeroVote = vote;
                        voteResult.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                    }
                }
            }
            catch (Exception)
            {
            }
            return voteResult;
        }

        public async Task<RefreshHeroesVoteResult> RefreshHeroesVoteRequest(CancellationToken ct)
        {
            var request = this.RemoteRequest("RefreshHeroesVoteRequest", __FILE__, __METHOD__, __LINE__);
            request.TimeoutMS = 30000; // 30 sec
            RefreshHeroesVoteResult voteResult;
            if (request.ShouldInvoke)
            {
                return (RefreshHeroesVoteResult) await request.InvokeAsync(ct);
            }
            else
            {
                voteResult = new RefreshHeroesVoteResult();
                voteResult.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }
            
            try
            {
                // Vote info loads once per profile, and the flag takes RefreshHeroesVote's return,
                // so a false return makes the next call fetch again.
                if(!IsVoteInfoInitialized)
                {
                    var session = World.Authentication.Session;
                    await CheckResetHeroVote(ct, session);
                    
                    
                    var vote = await RefreshHeroesField(ct, session);
                    IsVoteInfoInitialized = RefreshHeroesVote(vote);
                }

                // A call made after the votes are loaded skips the fetch and returns the cached
                // HeroVotes as Success.
                voteResult.HeroVotes = HeroVotes;
                voteResult.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            }
            catch (Exception)
            {
            }
            return voteResult;
        }

        /// <summary>
        /// Wraps the plain overload for callers that want a callback, and invokes the callback on
        /// every path that reaches its end.
        /// </summary>
        public async Task RefreshHeroesVoteRequest(CancellationToken ct, Action<RefreshHeroesVoteResult> callback)
        {
            var voteResult = new RefreshHeroesVoteResult();

            try
            {
                // When offline, the callback gets the freshly built result without any request.
                var offline = World.Client.Offline;
                if (!offline)
                {
                    voteResult = await RefreshHeroesVoteRequest(ct);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation from the remote invoke lands here, because that invoke sits outside
                // the plain overload's try, and the result is marked as a timeout.
                voteResult.SetTimeout(false);
            }
            catch (Exception)
            {
                voteResult.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
            }

            callback?.Invoke(voteResult);            
        }

        public async Task<SetHeroPropertiesResponse> SetHeroPropertiesRequest(CancellationToken ct, int heroId, bool isLocked, bool setHeroRep, bool setHeroLending)
        {
            var response = new SetHeroPropertiesResponse();

            // The second argument to MakeRemote is false here, as it is in UnsummonHeroRequest.
            var remoteRequest = MakeRemote(ct, false, "SetHeroPropertiesRequest", __FILE__, __METHOD__, __LINE__);

            if (remoteRequest.ShouldInvoke)
            {
                return (SetHeroPropertiesResponse) await remoteRequest.InvokeAsync(ct, heroId, isLocked, setHeroRep, setHeroLending);
            }
            else
            {
                var hero = GetHero(heroId);

                if (setHeroRep)
                {
                    // Rep and lending heroes must be combat capable, and missing hero data counts
                    // as not. A rejection sets IsMaterialHero but does not stop the other flags or
                    // the lock change.
                    if (GetHeroData(hero)?.CanBeUsedInCombat == true)
                    {
                        RepHeroInstance = hero.Instance;
                        IsRepHeroManuallySet = true;
                    }
                    else
                    {
                        response.SubStatus = SetHeroPropertiesStatus.IsMaterialHero;
                    }
                }
                
                if (setHeroLending)
                {
                    if (GetHeroData(hero)?.CanBeUsedInCombat == true)
                    {
                        HeroLendingInstance = hero.Instance;
                        IsLendingHeroManuallySet = true;
                    }
                    else
                    {
                        response.SubStatus = SetHeroPropertiesStatus.IsMaterialHero;
                    }
                }

                // SetLock is called only when the lock state actually changes.
                if (hero.IsLocked != isLocked)
                {
                    hero.SetLock(isLocked);
                }
                
                // The event carries the requested rep and lending flags, not whether they were
                // applied, along with the hero's lock state after any change.
                var eventArgs = new CharacterOptionsEventArgs(heroId, hero.IsLocked, setHeroLending, setHeroRep, fedId: FedId);
                CharacterOptionsEvent?.Invoke(this, eventArgs);
                await PostTransaction(ct, false);
            }

            return response;
        }

        public async Task<UnsummonRequestResponse> UnsummonHeroRequest(CancellationToken ct, int heroId)
        {
            var remoteRequest = MakeRemote(ct, false, "UnsummonHeroRequest", __FILE__, __METHOD__, __LINE__);
            UnsummonRequestResponse response;
                
            if (remoteRequest.ShouldInvoke)
            {
                return (UnsummonRequestResponse) await remoteRequest.InvokeAsync(ct, heroId);
            }
            else
            {
                response = new UnsummonRequestResponse();
                var hero = GetHero(heroId);
                // An unknown hero id ends the request with Unknown and changes nothing.
                if (hero == null)
                {
                    response.SubStatus = UnsummonStatus.Unknown;
                    return response;
                }
                else if (IsLocked(hero))
                {
                    // When IsLocked(hero) holds, the first matching reason in this order decides
                    // the status. A sole remaining hero is reported as IsLocked, and Unknown
                    // covers any other case.
                    if (hero.IsLocked)
                    {
                        response.SubStatus = UnsummonStatus.IsLocked;
                    }
                    else if (IsHeroRep(hero))
                    {
                        response.SubStatus = UnsummonStatus.IsRepHero;
                    }
                    else if (IsHeroLending(hero))
                    {
                        response.SubStatus = UnsummonStatus.IsRepLending;
                    }
                    else if (Heroes.Count == 1)
                    {
                        response.SubStatus = UnsummonStatus.IsLocked;
                    }
                    else if (IsInArenaDefense(hero))
                    {
                        response.SubStatus = UnsummonStatus.IsArenaDefense;
                    }
                    else
                    {
                        response.SubStatus = UnsummonStatus.Unknown;
                    }
                    return response;
                }

                // The refund is 100 soft currency per display star; a 5-star hero returns 500.
                var dnaReturnAmount = hero.DisplayStar * 100;
                AddCurrency(Currency.Type.Soft.ToString(), dnaReturnAmount, Game.Tracking.IncomeSource.UNSUMMON);
                RemoveHero(hero);

                // The event reads the hero's fields after RemoveHero, using the local reference
                // that still holds them.
                var eventArgs = new InteractionItemEventArgs(heroId, fedId: FedId) {
                    Currency = dnaReturnAmount,
                    TrSource = Game.Tracking.TransactionSource.UNSUMMON,
                    HeroLvl = hero.DisplayLevel,
                    HeroStar = hero.DisplayStar,
                    HeroName = hero.HeroID
                };
                InteractionItemEvent?.Invoke(this, eventArgs);

                await PostTransaction(ct, false);
            }

            return response;
        }

        #endregion
    }
}
