/*
 * Builds a bingo board from an event template and keeps each player's board state in step with the
 * event's lifetime. Initialize fills Data with the title, reward expiry, a list of task rows (each
 * task with its own rewards), per-row rewards, per-column rewards and whole-grid rewards. Validate
 * checks that the parsed board is rectangular. ApplyOnStart and UpdateOnce create the profile's
 * bingo state for this event Id if it is missing and update achievement tracking. CleanOnFinish
 * marks that state expired rather than removing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class TimeLimitedBingoEvent : GameTimeLimitedEvent
    {
        public BingoEventData Data { get; set; } = new BingoEventData();

        public override bool Initialize(SocialEvent osirisEvent, int priority, JObject template)
        {
            Data.Title = template.SafeGetString("title", "");
            Data.RewardExpiration = template.SafeGetInt("rewardExpiration", 0);

            if (template.TryGetValue("rows", out var rows))
            {
                foreach (var row in rows)
                {
                    // A new, possibly empty row is added for every entry in "rows", and each task
                    // below goes into Data.Tasks.Last(). Rows therefore keep their template order.
                    Data.Tasks.Add(new List<BingoEventData.BingoTask>());
                    var rowObject = row as JObject;
                    if (rowObject.TryGetValue("tasks", out var tasks))
                    {
                        foreach (var task in tasks)
                        {
                            List<Reward> rewards = new List<Reward>();
                            if ((task as JObject).TryGetValue("task_rewards", out var taskRewards))
                            {
                                foreach (var taskReward in taskRewards)
                                {
                                    var reward = GetReward(taskReward);
                                    rewards.Add(new Reward() { Item = reward.Key, Quantity = reward.Value });
                                }
                            }

                            // Each task keeps its "task" label as TaskId. A missing "amount"
                            // becomes 0.
                            Data.Tasks.Last().Add(new BingoEventData.BingoTask()
                            {
                                TaskId = GetLabel<string>(task as JObject, "task"),
                                Amount = task.SafeGetInt("amount", 0),
                                TaskRewards = rewards
                            });
                        }
                    }

                    // A row reward list is added only when the row has "row_rewards". A row
                    // without it makes RowRewards shorter than Tasks, which Validate rejects once
                    // column rewards exist.
                    if (rowObject.TryGetValue("row_rewards", out var rowRewards))
                    {
                        Data.RowRewards.Add(new List<Reward>());
                        foreach (var reward in rowRewards)
                        {
                            var r = GetReward(reward);
                            Data.RowRewards.Last().Add(new Reward() { Item = r.Key, Quantity = r.Value });
                        }
                    }
                }
            }

            // Each "column_rewards" entry is itself an array of rewards and becomes one column's
            // list, in template order.
            if (template.TryGetValue("column_rewards", out var column_rewards))
            {
                foreach (var column in column_rewards)
                {
                    Data.ColumnRewards.Add(new List<Reward>());
                    foreach (var reward in column)
                    {
                        var r = GetReward(reward);
                        Data.ColumnRewards.Last().Add(new Reward() { Item = r.Key, Quantity = r.Value });
                    }
                }
            }

            if (template.TryGetValue("grid_rewards", out var gridRewards))
            {
                foreach (var reward in gridRewards)
                {
                    var r = GetReward(reward);
                    Data.GridRewards.Add(new Reward() { Item = r.Key, Quantity = r.Value });
                }
            }

            return base.Initialize(osirisEvent, priority, template);
        }

        /// <summary>
        /// The shape is checked only when both column rewards and task rows exist; otherwise the
        /// board passes unchecked. Example: 3 rows of 4 tasks pass only with 4 column reward lists
        /// and 3 row reward lists.
        /// </summary>
        public override bool Validate(PlayerProfileComponent profile)
        {
            // board must be rectangular
            if (Data.ColumnRewards.Count > 0 && Data.Tasks.Count > 0)
            {
                // The first row's task count sets the width that the column reward count and every
                // other row must match.
                var expectedRowsCount = Data.Tasks[0].Count;
                if (expectedRowsCount != Data.ColumnRewards.Count)
                {
                    return false;
                }

                if (Data.RowRewards.Count != Data.Tasks.Count)
                {
                    return false;
                }

                foreach (var task in Data.Tasks)
                {
                    if (task.Count != expectedRowsCount)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Both the profile state and the achievement reset happen only when no state exists yet
        /// for this Id. Calling this again does not wipe a player's progress.
        /// </summary>
        public override void ApplyOnStart(PlayerProfileComponent profile)
        {
            if (profile.GetBingoEventDataState(Id) == null)
            {
                profile.AddBingoEventDataState(Id, Data, StartDate, EndDate);
                profile.World.GetGlobalComponent<AchievementComponent>().ResetBingoEvent(profile, Data);
            }
        }

        /// <summary>
        /// Unlike ApplyOnStart, this does not reset achievements. It does push the required amounts
        /// to AchievementComponent on every call, whether or not the state already existed.
        /// </summary>
        public override void UpdateOnce(PlayerProfileComponent profile)
        {
            if (profile.GetBingoEventDataState(Id) == null)
            {
                profile.AddBingoEventDataState(Id, Data, StartDate, EndDate);
            }

            profile.World.GetGlobalComponent<AchievementComponent>().SetBingoEventRequiredAmount(profile, Data);
        }

        /// <summary>
        /// The state stays on the profile with Expired set, so later reads of it still find it.
        /// </summary>
        public override void CleanOnFinish(PlayerProfileComponent profile)
        {
            var dataState = profile.GetBingoEventDataState(Id);
            if (dataState != null)
            {
                dataState.Expired = true;
            }
        }
    }
}
