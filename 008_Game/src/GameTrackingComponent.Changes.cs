/*
 * Fetches a tracking diff of currency spent and items earned, passes its non-empty parts to the
 * spend and earn trackers when a profile exists, then saves storage and reports success as a bool.
 * Any failure, including cancellation, yields false instead of throwing. Also holds the data
 * shapes for the diff and for a spend/receive pairing, plus numeric codes for match interactions
 * and server events.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.DeltaDNA;
using Ixtarex.UI.Achievement;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    public partial class GameTrackingComponent : Ixtarex.Engine.TrackingComponent
    {
        /// <summary>
        /// Returns true only when the request, the tracking calls and the save all finish without
        /// an exception.
        /// </summary>
        public async Task<bool> ComputeChanges(CancellationToken ct)
        {
            try
            {
                TrackingData diff = await TrackingDataRequest(ct, null);

                // Checked after the await, so a cancellation during the request stops before any
                // tracking or storage writes.
                ct.ThrowIfCancellationRequested();

                var trackedItems = storage?.Get(LAST_TRACKED_ITEMS, new List<string>())
                    ?? new List<string>();

                var newTrackedItems = new List<string>(10);

                // A null diff or null list makes the lifted comparison null > 0 false, so the
                // branch is skipped rather than throwing.
                if (diff?.Spent?.Count > 0 && profile != null)
                {
                    TrackSpentData(diff);
                }

                // Earned tracking runs if either level rewards or shop rewards are non-empty, e.g.
                // an empty Earned list with one EarnedShop item still tracks.
                if (diff?.Earned?.Count > 0 || diff?.EarnedShop?.Count > 0)
                {
                    if (profile != null)
                    {
                        TrackEarnedData(diff);
                    }
                }

                storage?.Set(LAST_TRACKED_ITEMS, JToken.FromObject(newTrackedItems));
                storage?.Save();

                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch
            {
                return false;
            }
        }
    }

    public class TrackingData
    {
        public List<LevelRewardData> Earned { get; set; }

        public List<CurrencySpentArgs> Spent { get; set; }

        public List<ShopItem> EarnedShop { get; set; }
    }

    internal class CurrencyConversion
    {
        public CurrencySpentArgs Spent { get; set; }

        public CurrencyReceivedArgs Received { get; set; }

        public bool HasValues
        {
            // Counts as complete only when both the spend half and the receive half are set.
            get { return Spent != null && Received != null; }
        }

        public void Reset()
        {
            Spent = null;
            Received = null;
        }
    }

    public partial class GameTrackingComponent
    {
        /// <summary>
        /// Each value is an explicit numeric code, so the number, not the declaration order,
        /// identifies each case.
        /// </summary>
        public enum MatchInteraction
        {
            INNER_TOWER_DESTROYED = 308072,
            INHIBITOR_DESTROYED = 308073,
            PLAYER_IDLE = 308070,
            OUTER_TOWER_DESTROYED = 308071,
            SCORPION_KILLED = 308074,
            SPIRIT_GUARDIAN_KILLED = 308075,
            PLAYER_LEFT = 308069,
            LEFT_IN_LOBBY = 311468
        }

        public enum ServerEvents
        {
            GS_MATCH_INTERACTION = 307795,
            GS_MATCH_PROGRESSION = 308068,
            GS_MATCH_SUMMARY = 307796,
            GS_MATCH_COMMENCE = 307794
        }
    }
}
