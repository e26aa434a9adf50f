/*
 * Turns a JSON template into a timed points or currency event with milestones and point action
 * rules, and keeps each player's progress record and leaderboard payouts in step with it.
 * Initialize reads one of two template layouts: if "IsActionEvent" is set it reads flat fields,
 * and if not it goes through InitializeOldTemplate, which parses a nested JSON string from the
 * event's "_template" field. Both paths fill Data, and base.Initialize runs afterwards in either
 * case. ApplyOnStart and UpdateOnce make sure the profile holds a state entry whose Id matches
 * this event, and CleanOnFinish pays out at the end. When a positive reset span is set, the
 * leaderboard is split into numbered periods counted from StartDate. Each period posts to its own
 * board and is paid once the period is over, and the next reset time is stored in the profile's
 * update schedule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.DeltaDNA;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// Event type whose parsed settings all live in Data; per-player progress lives in the
    /// profile's SpendingEventStates, matched to this event by Id.
    /// </summary>
    public class TimeLimitedSpendingEvent : GameTimeLimitedEvent
    {
        /// <summary>
        /// Starts as an empty instance, and Initialize only adds to its PointActionData and
        /// Milestones lists, so Initialize expects this fresh object.
        /// </summary>
        public PlayerProfileComponent.SpendingEventData Data { get; set; } = new PlayerProfileComponent.SpendingEventData();

        /// <summary>
        /// Reads the layout where osirisEvent.Fields["_template"] holds the milestone structure as
        /// JSON text, while titles, texts, images and point action rules still come from the
        /// template argument. Nothing at all is written to Data unless every link on the path to
        /// the currency label and to the milestone list is present. Any exception thrown inside is
        /// caught and dropped, so a malformed entry stops parsing partway and leaves Data holding
        /// whatever was filled before it.
        /// </summary>
        private void InitializeOldTemplate(SocialEvent osirisEvent, int priority, JObject template)
        {
            if (osirisEvent.Fields.ContainsKey("_template"))
            {
                try
                {
                    // The field value is turned into a string and parsed again as a JSON object.
                    var i18nTemplate = Json.LoadObject(osirisEvent.Fields["_template"].ToString());
                    // Checks each link in the chain
                    // milestones.spending_currency.value[0].value[0].label, plus
                    // milestones.spending_milestones.value. The currency is always the first entry
                    // of the first nested list.
                    if (i18nTemplate != null &&
                        i18nTemplate["milestones"] != null &&
                        i18nTemplate["milestones"]["spending_currency"] != null &&
                        i18nTemplate["milestones"]["spending_currency"]["value"] != null &&
                        i18nTemplate["milestones"]["spending_currency"]["value"].First != null &&
                        i18nTemplate["milestones"]["spending_currency"]["value"].First["value"] != null &&
                        i18nTemplate["milestones"]["spending_currency"]["value"].First["value"].First != null &&
                        i18nTemplate["milestones"]["spending_currency"]["value"].First["value"].First["label"] != null &&
                        i18nTemplate["milestones"]["spending_milestones"] != null &&
                        i18nTemplate["milestones"]["spending_milestones"]["value"] != null)
                    {
                        Data.Title = template.SafeGetString("_title");
                        Data.Text = template.SafeGetString("_text");
                        // Stored as the raw label text and then compared below with the name of
                        // Currency.Type.Point, so the label has to match that enum name exactly.
                        Data.SpendingCurrency = i18nTemplate["milestones"]["spending_currency"]["value"].First["value"].First["label"].ToString();
                        Data.LeaderboardRewardMessageTitle = template.SafeGetString("leaderboardRewardMessageTitle");
                        Data.LeaderboardRewardMessageSubitle = template.SafeGetString("leaderboardRewardMessageSubitle");
                        Data.LeaderboardRewardMessageDesc = template.SafeGetString("leaderboardRewardMessageDesc");
                        Data.Image = template.SafeGetString("_image");

                        // Load point actions overrides, labels
                        if (Data.SpendingCurrency == Currency.Type.Point.ToString())
                        {
                            // Point action labels and rules are read only when the event's
                            // currency is points; other currencies get milestones alone.
                            Data.PointActionLabel = template.SafeGetString("_PointActionLabel");
                            Data.PointActionDesc = template.SafeGetString("_PointActionDesc");

                            JToken array;
                            // Each PointActions value is looked up under its name with a leading
                            // underscore, for example "_LevelUp", and the value found is iterated
                            // as a list of action objects. Actions that are missing from the
                            // template add nothing.
                            foreach (PlayerProfileComponent.PointActions actionType in Enum.GetValues(typeof(PlayerProfileComponent.PointActions)).Cast<PlayerProfileComponent.PointActions>())
                                if (template.TryGetValue(string.Format("_{0}", actionType.ToString()), out array) == true)
                                {
                                    // One template key can hold several entries, and each one adds
                                    // its own PointActionInfo for the same action type.
                                    foreach (var action in array)
                                    {
                                        // The range test depends on the enum's declaration order,
                                        // so every value declared between LevelUp and ApexLevelUp,
                                        // both included, takes this branch. ExtraInfo is the
                                        // currency label.
                                        if (actionType >= PlayerProfileComponent.PointActions.LevelUp && actionType <= PlayerProfileComponent.PointActions.ApexLevelUp)
                                        {
                                            JToken currencyObj;
                                            // If an entry is not a JSON object, the cast gives
                                            // null and the call throws. The outer catch then ends
                                            // all parsing, milestones included.
                                            if ((action as JObject).TryGetValue("_currency_type", out currencyObj) == true)
                                            {
                                                Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                                {
                                                    Action = actionType,
                                                    ExtraInfo = currencyObj.SafeGetString("label"),
                                                    Loc = action.SafeGetString("_text"),
                                                    Points = action.SafeGetInt("_points")
                                                });
                                            }
                                        }
                                        else if (actionType == PlayerProfileComponent.PointActions.ChampionLevelUp)
                                        {
                                            JToken rarity;
                                            JToken element;
                                            if ((action as JObject).TryGetValue("_stars", out rarity) == true &&
                                                (action as JObject).TryGetValue("_element", out element) == true)
                                            {
                                                // ExtraInfo becomes the raw "_stars" token, the
                                                // element label and a max-level flag, joined with
                                                // underscores. For example, stars 5, element label
                                                // "Fire" and a "_maxLevel" label of "True" give
                                                // "5_Fire_true".
                                                string extraInfo = string.Format("{0}_{1}", rarity, element.SafeGetString("label"));

                                                JToken maxLevel;
                                                // The label is lowercased before the comparison, so
                                                // "TRUE" counts as true. A missing key, a missing
                                                // label or any other text all give "_false".
                                                if ((action as JObject).TryGetValue("_maxLevel", out maxLevel) == true &&
                                                    maxLevel.SafeGetString("label") != null &&
                                                    maxLevel.SafeGetString("label").ToLower() == "true")
                                                {
                                                    extraInfo += "_true";
                                                }
                                                else
                                                {
                                                    extraInfo += "_false";
                                                }

                                                Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                                {
                                                    Action = actionType,
                                                    ExtraInfo = extraInfo,
                                                    Loc = action.SafeGetString("_text"),
                                                    Points = action.SafeGetInt("_points")
                                                });
                                            }
                                        }
                                        else if (actionType >= PlayerProfileComponent.PointActions.SummoningSourceRock && actionType <= PlayerProfileComponent.PointActions.SummoningSourceCorrupted)
                                        {
                                            // The summoning source actions form a range in enum
                                            // declaration order. This layout always ends ExtraInfo
                                            // with "_all", so 4 stars and element label "Water"
                                            // give "4_Water_all".
                                            JToken countToken;
                                            JToken elementToken;
                                            if ((action as JObject).TryGetValue("_stars", out countToken) == true &&
                                                (action as JObject).TryGetValue("_element", out elementToken) == true)
                                            {
                                                Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                                {
                                                    Action = actionType,
                                                    ExtraInfo = string.Format("{0}_{1}_all", countToken, elementToken.SafeGetString("label")),
                                                    Loc = action.SafeGetString("_text"),
                                                    Points = action.SafeGetInt("_points")
                                                });
                                            }
                                        }
                                        else if (actionType == PlayerProfileComponent.PointActions.SpecificSummonning)
                                        {
                                            // ExtraInfo is only the "_source" label; entries
                                            // without "_source" are skipped.
                                            JToken sourceToken;
                                            if ((action as JObject).TryGetValue("_source", out sourceToken) == true)
                                            {
                                                Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                                {
                                                    Action = actionType,
                                                    ExtraInfo = sourceToken.SafeGetString("label"),
                                                    Loc = action.SafeGetString("_text"),
                                                    Points = action.SafeGetInt("_points")
                                                });
                                            }
                                        }
                                        else if (actionType >= PlayerProfileComponent.PointActions.PlayingArenaDuel && actionType <= PlayerProfileComponent.PointActions.PlayingArenaTeamRoulette)
                                        {
                                            // Every arena action between PlayingArenaDuel and
                                            // PlayingArenaTeamRoulette takes the "_win" label as
                                            // ExtraInfo.
                                            JToken winToken;
                                            if ((action as JObject).TryGetValue("_win", out winToken) == true)
                                            {
                                                Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                                {
                                                    Action = actionType,
                                                    ExtraInfo = winToken.SafeGetString("label"),
                                                    Loc = action.SafeGetString("_text"),
                                                    Points = action.SafeGetInt("_points")
                                                });
                                            }
                                        }
                                        else if (actionType == PlayerProfileComponent.PointActions.PlayingBossBattle)
                                        {
                                            // All four keys are required. ExtraInfo has the form
                                            // win_from-to_boss: win label "true", levels 1 and 10
                                            // and boss label "Golem" give "true_1-10_Golem".
                                            JToken win;
                                            JToken levelFrom;
                                            JToken levelTo;
                                            JToken boss;
                                            if ((action as JObject).TryGetValue("_win", out win) == true &&
                                                (action as JObject).TryGetValue("_levelFrom", out levelFrom) == true &&
                                                (action as JObject).TryGetValue("_levelTo", out levelTo) == true &&
                                                (action as JObject).TryGetValue("_boss", out boss) == true)
                                            {
                                                Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                                {
                                                    Action = actionType,
                                                    ExtraInfo = string.Format("{0}_{1}-{2}_{3}",
                                                                win.SafeGetString("label"), levelFrom.ToString(), levelTo.ToString(), boss.SafeGetString("label")),
                                                    Loc = action.SafeGetString("_text"),
                                                    Points = action.SafeGetInt("_points")
                                                });
                                            }
                                        }
                                        else if (actionType == PlayerProfileComponent.PointActions.PlayingSoloCampaignMission)
                                        {
                                            // Both "_win" and "_difficulty" are required, and
                                            // their labels are joined as "win_difficulty".
                                            JToken win;
                                            JToken difficulty;
                                            if ((action as JObject).TryGetValue("_win", out win) == true &&
                                                (action as JObject).TryGetValue("_difficulty", out difficulty) == true)
                                            {
                                                Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                                {
                                                    Action = actionType,
                                                    ExtraInfo = string.Format("{0}_{1}",
                                                                win.SafeGetString("label"), difficulty.SafeGetString("label")),
                                                    Loc = action.SafeGetString("_text"),
                                                    Points = action.SafeGetInt("_points")
                                                });
                                            }
                                        }
                                        else
                                        {
                                            // Every other action keeps no ExtraInfo. This layout
                                            // never sets Per, DailyLimit or EventLimit on any
                                            // action, so they keep whatever PointActionInfo starts
                                            // with.
                                            Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                            {
                                                Action = actionType,
                                                Loc = action.SafeGetString("_text"),
                                                Points = action.SafeGetInt("_points")
                                            });
                                        }
                                    }
                                }
                        }

                        // Milestones are read for every currency, not only points.
                        foreach (var milestone in i18nTemplate["milestones"]["spending_milestones"]["value"])
                        {
                            // A milestone with no rewards list or no condition_qty value is
                            // skipped without error.
                            if (milestone != null &&
                                milestone["rewards"] != null &&
                                milestone["rewards"]["value"] != null &&
                                milestone["condition_qty"] != null &&
                                milestone["condition_qty"]["value"] != null)
                            {
                                // condition_qty must parse as an int. Text that does not parse
                                // throws, and the outer catch then drops this milestone and every
                                // later one.
                                var newMilestone = new PlayerProfileComponent.SpendingEventData.Milestone()
                                {
                                    Objective = int.Parse(milestone["condition_qty"]["value"].ToString())
                                };

                                // Showcased is set only when the label exists, and the comparison
                                // ignores case; otherwise the milestone keeps its default.
                                if (milestone["showcased"] != null &&
                                    milestone["showcased"]["value"] != null &&
                                    milestone["showcased"]["value"].First != null &&
                                    milestone["showcased"]["value"].First["label"] != null)
                                {
                                    newMilestone.Showcased = milestone["showcased"]["value"].First["label"].ToString().ToLower() == "true";
                                }

                                foreach (var reward in milestone["rewards"]["value"])
                                {
                                    // This path is not null-checked. A reward with no item or
                                    // quantity throws, and parsing ends in the outer catch.
                                    string item = reward["item"]["value"].First["value"].First["label"].ToString();
                                    int quantity = int.Parse(reward["quantity"]["value"].ToString());

                                    // Repeated items are merged into one reward. Two "Gem" rewards
                                    // of 50 and 30 become one "Gem" reward of 80, and the merged
                                    // entry is removed and added again, so it moves to the end of
                                    // the list.
                                    if (newMilestone.Rewards.Exists(x => x.Item == item))
                                    {
                                        var prevValue = newMilestone.Rewards.Find(x => x.Item == item);
                                        quantity += prevValue.Quantity;
                                        newMilestone.Rewards.Remove(prevValue);
                                    }

                                    newMilestone.Rewards.Add(new Reward()
                                    {
                                        Item = item,
                                        Quantity = quantity
                                    });
                                }

                                // Milestones are added in template order, and the state record
                                // later copies them in that order.
                                Data.Milestones.Add(newMilestone);
                            }
                        }
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Chooses the template layout from "IsActionEvent". The new layout fills Data only when a
        /// "milestones" key exists; if it is missing, Data stays empty. In every case the result is
        /// whatever base.Initialize returns.
        /// </summary>
        public override bool Initialize(SocialEvent osirisEvent, int priority, JObject template)
        {
            if (template.SafeGetBool("IsActionEvent"))
            {
                JToken milestones;
                if (template.TryGetValue("milestones", out milestones))
                {
                    // The new layout is always a points event; it never reads a currency from the
                    // template.
                    Data.SpendingCurrency = Currency.Type.Point.ToString();

                    Data.Title = template.SafeGetString("_title");
                    Data.Text = template.SafeGetString("_text");
                    Data.LeaderboardRewardMessageTitle = template.SafeGetString("leaderboardRewardMessageTitle");
                    Data.LeaderboardRewardMessageSubitle = template.SafeGetString("leaderboardRewardMessageSubitle");
                    Data.LeaderboardRewardMessageDesc = template.SafeGetString("leaderboardRewardMessageDesc");
                    Data.PointActionLabel = template.SafeGetString("_PointActionLabel");
                    Data.PointActionDesc = template.SafeGetString("_PointActionDesc");
                    Data.Image = template.SafeGetString("_image");

                    // Builds the leaderboard period from days, hours and minutes, with seconds set
                    // to 0. For example, 1 day and 12 hours make a 36 hour period. If all three
                    // are zero, IsLeaderboardResettable is false and a single leaderboard is used.
                    Data.LeaderboardResetTimeSpan = new TimeSpan(
                        template.SafeGetInt("leaderboardResetDays"),
                        template.SafeGetInt("leaderboardResetHours"),
                        template.SafeGetInt("leaderboardResetMinutes"),
                        0);
                    Data.DisplayScore = GetLabel<bool>(template, "leaderboardDisplayScores", true);
                    Data.RewardExpiration = template.SafeGetInt("rewardExpiration", 7);

                    // Load point actions overrides, labels
                    foreach (PlayerProfileComponent.PointActions actionType in Enum.GetValues(typeof(PlayerProfileComponent.PointActions)).Cast<PlayerProfileComponent.PointActions>())
                    {
                        // Uses the same "_" + action name keys as the old layout. This layout also
                        // reads Per, DailyLimit and EventLimit for every entry.
                        JToken array;
                        if (template.TryGetValue(string.Format("_{0}", actionType.ToString()), out array) == true)
                        {
                            foreach (var action in array)
                            {
                                // This range branch matches the one in the old layout, with the
                                // same currency label as ExtraInfo.
                                if (actionType >= PlayerProfileComponent.PointActions.LevelUp && actionType <= PlayerProfileComponent.PointActions.ApexLevelUp)
                                {
                                    JToken currencyObj;
                                    if ((action as JObject).TryGetValue("_currency_type", out currencyObj) == true)
                                    {
                                        Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                        {
                                            Action = actionType,
                                            ExtraInfo = currencyObj.SafeGetString("label"),
                                            Loc = action.SafeGetString("_text"),
                                            Points = action.SafeGetInt("_points"),
                                            Per = action.SafeGetInt("_per"),
                                            DailyLimit = action.SafeGetInt("_dailyLimit"),
                                            EventLimit = action.SafeGetInt("_eventLimit")
                                        });
                                    }
                                }
                                else if (actionType == PlayerProfileComponent.PointActions.ChampionLevelUp)
                                {
                                    JToken rarity;
                                    JToken element;
                                    if ((action as JObject).TryGetValue("_stars", out rarity) == true &&
                                        (action as JObject).TryGetValue("_element", out element) == true)
                                    {
                                        // Uses the same stars_element_true or stars_element_false
                                        // key as the old layout.
                                        string extraInfo = string.Format("{0}_{1}", rarity, element.SafeGetString("label"));

                                        JToken maxLevel;
                                        if ((action as JObject).TryGetValue("_maxLevel", out maxLevel) == true &&
                                            maxLevel.SafeGetString("label") != null &&
                                            maxLevel.SafeGetString("label").ToLower() == "true")
                                        {
                                            extraInfo += "_true";
                                        }
                                        else
                                        {
                                            extraInfo += "_false";
                                        }

                                        Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                        {
                                            Action = actionType,
                                            ExtraInfo = extraInfo,
                                            Loc = action.SafeGetString("_text"),
                                            Points = action.SafeGetInt("_points"),
                                            Per = action.SafeGetInt("_per"),
                                            DailyLimit = action.SafeGetInt("_dailyLimit"),
                                            EventLimit = action.SafeGetInt("_eventLimit")
                                        });
                                    }
                                }
                                else if (actionType >= PlayerProfileComponent.PointActions.SummoningSourceRock && actionType <= PlayerProfileComponent.PointActions.SummoningSourceCorrupted)
                                {
                                    // The summoning key gains a third part, which lists specific
                                    // targets instead of always being "all".
                                    JToken countToken;
                                    JToken elementToken;
                                    if ((action as JObject).TryGetValue("_stars", out countToken) == true &&
                                        (action as JObject).TryGetValue("_element", out elementToken) == true)
                                    {
                                        // Each "_specifics" label has its underscores turned into
                                        // hyphens and is followed by "|", so underscores in
                                        // ExtraInfo only separate its three parts. Labels "a_b"
                                        // and "c" with 3 stars and element label "Fire" give
                                        // "3_Fire_a-b|c|". A missing or empty list gives
                                        // "3_Fire_all".
                                        string specifics = "";
                                        JToken specificsToken;
                                        if ((action as JObject).TryGetValue("_specifics", out specificsToken) == true &&
                                            specificsToken.Count() > 0)
                                        {
                                            foreach (var specificToken in specificsToken)
                                            {
                                                specifics += string.Format("{0}|", (specificToken as JObject).SafeGet<string>("label").Replace('_', '-'));
                                            }
                                        }
                                        else
                                        {
                                            specifics = "all";
                                        }

                                        Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                        {
                                            Action = actionType,
                                            ExtraInfo = string.Format("{0}_{1}_{2}", countToken, elementToken.SafeGetString("label"), specifics),
                                            Loc = action.SafeGetString("_text"),
                                            Points = action.SafeGetInt("_points"),
                                            Per = action.SafeGetInt("_per"),
                                            DailyLimit = action.SafeGetInt("_dailyLimit"),
                                            EventLimit = action.SafeGetInt("_eventLimit")
                                        });
                                    }
                                }
                                else if (actionType == PlayerProfileComponent.PointActions.SpecificSummonning)
                                {
                                    // Same as the old layout: the "_source" label is the key, and
                                    // an entry without it is skipped.
                                    JToken sourceToken;
                                    if ((action as JObject).TryGetValue("_source", out sourceToken) == true)
                                    {
                                        Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                        {
                                            Action = actionType,
                                            ExtraInfo = sourceToken.SafeGetString("label"),
                                            Loc = action.SafeGetString("_text"),
                                            Points = action.SafeGetInt("_points"),
                                            Per = action.SafeGetInt("_per"),
                                            DailyLimit = action.SafeGetInt("_dailyLimit"),
                                            EventLimit = action.SafeGetInt("_eventLimit")
                                        });
                                    }
                                }
                                else if (actionType >= PlayerProfileComponent.PointActions.PlayingArenaDuel && actionType <= PlayerProfileComponent.PointActions.PlayingArenaTeamRoulette)
                                {
                                    // The arena range reads only the "_win" label here, as the old
                                    // layout does.
                                    JToken winToken;
                                    if ((action as JObject).TryGetValue("_win", out winToken) == true)
                                    {
                                        Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                        {
                                            Action = actionType,
                                            ExtraInfo = winToken.SafeGetString("label"),
                                            Loc = action.SafeGetString("_text"),
                                            Points = action.SafeGetInt("_points"),
                                            Per = action.SafeGetInt("_per"),
                                            DailyLimit = action.SafeGetInt("_dailyLimit"),
                                            EventLimit = action.SafeGetInt("_eventLimit")
                                        });
                                    }
                                }
                                else if (actionType == PlayerProfileComponent.PointActions.PlayingBossBattle)
                                {
                                    // Uses the same win_from-to_boss key as the old layout, and
                                    // all four keys are still required.
                                    JToken win;
                                    JToken levelFrom;
                                    JToken levelTo;
                                    JToken boss;
                                    if ((action as JObject).TryGetValue("_win", out win) == true &&
                                        (action as JObject).TryGetValue("_levelFrom", out levelFrom) == true &&
                                        (action as JObject).TryGetValue("_levelTo", out levelTo) == true &&
                                        (action as JObject).TryGetValue("_boss", out boss) == true)
                                    {
                                        Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                        {
                                            Action = actionType,
                                            ExtraInfo = string.Format("{0}_{1}-{2}_{3}",
                                                        win.SafeGetString("label"), levelFrom.ToString(), levelTo.ToString(), boss.SafeGetString("label")),
                                            Loc = action.SafeGetString("_text"),
                                            Points = action.SafeGetInt("_points"),
                                            Per = action.SafeGetInt("_per"),
                                            DailyLimit = action.SafeGetInt("_dailyLimit"),
                                            EventLimit = action.SafeGetInt("_eventLimit")
                                        });
                                    }
                                }
                                else if (actionType == PlayerProfileComponent.PointActions.PlayingSoloCampaignMission)
                                {
                                    // Uses the same win_difficulty key as the old layout.
                                    JToken win;
                                    JToken difficulty;
                                    if ((action as JObject).TryGetValue("_win", out win) == true &&
                                        (action as JObject).TryGetValue("_difficulty", out difficulty) == true)
                                    {
                                        Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                        {
                                            Action = actionType,
                                            ExtraInfo = string.Format("{0}_{1}",
                                                        win.SafeGetString("label"), difficulty.SafeGetString("label")),
                                            Loc = action.SafeGetString("_text"),
                                            Points = action.SafeGetInt("_points"),
                                            Per = action.SafeGetInt("_per"),
                                            DailyLimit = action.SafeGetInt("_dailyLimit"),
                                            EventLimit = action.SafeGetInt("_eventLimit")
                                        });
                                    }
                                }
                                else if (actionType == PlayerProfileComponent.PointActions.UpgradeGear)
                                {
                                    // Exists only in this layout. ExtraInfo is the raw "_toLevel"
                                    // and "_stars" tokens joined by an underscore, so level 10
                                    // with 5 stars gives "10_5". Entries missing either key are
                                    // skipped.
                                    JToken upgradeToLevelTemp;
                                    JToken gearStarsTemp;
                                    if ((action as JObject).TryGetValue("_toLevel", out upgradeToLevelTemp) &&
                                        (action as JObject).TryGetValue("_stars", out gearStarsTemp))
                                    {
                                        Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                        {
                                            Action = actionType,
                                            ExtraInfo = string.Format("{0}_{1}", upgradeToLevelTemp.ToString(), gearStarsTemp.ToString()),
                                            Loc = action.SafeGetString("_text"),
                                            Points = action.SafeGetInt("_points"),
                                            Per = action.SafeGetInt("_per"),
                                            DailyLimit = action.SafeGetInt("_dailyLimit"),
                                            EventLimit = action.SafeGetInt("_eventLimit")
                                        });
                                    }
                                }
                                else if (actionType == PlayerProfileComponent.PointActions.SellGear)
                                {
                                    // SellGear takes no qualifier, so it fills the same fields as
                                    // the default branch below.
                                    Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                    {
                                        Action = actionType,
                                        Loc = action.SafeGetString("_text"),
                                        Points = action.SafeGetInt("_points"),
                                        Per = action.SafeGetInt("_per"),
                                        DailyLimit = action.SafeGetInt("_dailyLimit"),
                                        EventLimit = action.SafeGetInt("_eventLimit")
                                    });
                                }
                                else
                                {
                                    // Every action without its own branch gets only text, points
                                    // and the three limits.
                                    Data.PointActionData.Add(new PlayerProfileComponent.SpendingEventData.PointActionInfo()
                                    {
                                        Action = actionType,
                                        Loc = action.SafeGetString("_text"),
                                        Points = action.SafeGetInt("_points"),
                                        Per = action.SafeGetInt("_per"),
                                        DailyLimit = action.SafeGetInt("_dailyLimit"),
                                        EventLimit = action.SafeGetInt("_eventLimit")
                                    });
                                }
                            }
                        }
                    }

                    // Entries that are not JSON objects are skipped rather than thrown on.
                    foreach (var mileStoneTemp in milestones)
                    {
                        JObject milestone = mileStoneTemp as JObject;
                        if (milestone != null)
                        {
                            // The showcased label is lowercased, so the comparison ignores case.
                            var newMilestone = new PlayerProfileComponent.SpendingEventData.Milestone()
                            {
                                Objective = milestone.SafeGetInt("condition_qty"),
                                Showcased = GetLabel<string>(milestone, "showcased").ToLower() == "true"
                            };

                            JToken rewards;
                            if (milestone.TryGetValue("rewards", out rewards) == true)
                            {
                                foreach (var rewardToken in rewards)
                                {
                                    // GetReward yields a pair whose Key is the item and whose
                                    // Value is the quantity. Unlike the old layout, repeated items
                                    // are not merged here.
                                    var reward = GetReward(rewardToken);
                                    newMilestone.Rewards.Add(new Reward()
                                    {
                                        Item = reward.Key,
                                        Quantity = reward.Value
                                    });
                                }
                            }

                            // A recurrence above 1 makes this milestone the event's only one.
                            // Milestones added before it are cleared, and later ones are never
                            // read because of the break. With entries A (recurrence 0), B
                            // (recurrence 3) and C, Milestones ends as [B] and Recurrence is 3.
                            // Values of 0 or 1 are treated as a normal milestone.
                            int recurrenceTemp = milestone.SafeGetInt("recurrence");
                            if (recurrenceTemp > 1)
                            {
                                Data.Recurrence = recurrenceTemp;
                                Data.Milestones.Clear();
                                Data.Milestones.Add(newMilestone);
                                break;
                            }
                            else
                            {
                                Data.Milestones.Add(newMilestone);
                            }
                        }
                    }
                }
            }
            else
            {
                // Without the "IsActionEvent" flag, the older nested template is read instead.
                InitializeOldTemplate(osirisEvent, priority, template);
            }

            // Both layouts reach this call, so base setup runs even when Data was left empty.
            return base.Initialize(osirisEvent, priority, template);
        }

        /// <summary>
        /// Creates the player's state only if none has this Id yet, so starting twice keeps
        /// existing progress. It then schedules the next leaderboard period check.
        /// </summary>
        public override void ApplyOnStart(PlayerProfileComponent profile)
        {
            if (profile.SpendingEventStates.Where(s => s.Id == Id).FirstOrDefault() == null)
            {
                // The state is seeded from the currency and milestones parsed in Initialize, so
                // Initialize must have run first.
                profile.AddSpendingEventDataState(Id, Data.SpendingCurrency, Data.Milestones);
            }

            SetNextLeaderboardUpdate(profile);
        }

        /// <summary>
        /// Runs the state upkeep: it creates a missing state, upgrades an outdated one, and pays
        /// any leaderboard periods that have ended.
        /// </summary>
        public override void UpdateOnce(PlayerProfileComponent profile)
        {
            var currentState = profile.SpendingEventStates.Where(s => s.Id == Id).FirstOrDefault();
            if (currentState == null)
            {
                profile.AddSpendingEventDataState(Id, Data.SpendingCurrency, Data.Milestones);
            }
            else if (currentState.Version < PlayerProfileComponent.SpendingEventDataStateVersion)
            {
                foreach (var milestone in currentState.Milestones)
                {
                    if (milestone.Completed == true)
                    {
                        milestone.Claimed = true;
                    }
                }

                currentState.Version = PlayerProfileComponent.SpendingEventDataStateVersion;
            }

            // Intermediate payouts only apply when the leaderboard has rewards and a positive
            // reset span.
            if (HasLeaderboard && LeaderboardRewards.Count > 0 && IsLeaderboardResettable)
            {
                // The payout task is passed to FireAndForgetTask rather than awaited, so
                // UpdateOnce does not wait for the rewards to be given.
                GiftAndResetIntermediateLeaderboards(profile).FireAndForgetTask();
                SetNextLeaderboardUpdate(profile);
            }
        }

        /// <summary>
        /// Final rewards are given asynchronously; the base cleanup happens inside
        /// GiveEventRewards, and only after a successful payout.
        /// </summary>
        public override void CleanOnFinish(PlayerProfileComponent profile)
        {
            GiveEventRewards(profile).FireAndForgetTask();
        }

        /// <summary>
        /// Pays the final leaderboard rewards, marks the player's state expired, and runs base
        /// cleanup only if every payout succeeded. success starts as true, so an event with no
        /// leaderboard rewards always reaches base cleanup. Any exception is dropped, and in that
        /// case base cleanup does not run.
        /// </summary>
        public async Task GiveEventRewards(PlayerProfileComponent profile)
        {
            try
            {
                bool success = true;

                if (HasLeaderboard && LeaderboardRewards.Count > 0)
                {
                    // A resettable leaderboard pays every period still listed, including the
                    // current one, because isEnd is true. A single leaderboard is paid once under
                    // GetLeaderboardId.
                    success = IsLeaderboardResettable ?
                        await GiftAndResetIntermediateLeaderboards(profile, true) :
                        (await profile.GiveSpendingEventLeaderboardRewards(Id, GetLeaderboardId(profile), LeaderboardRewards, Data, EndDate));
                }

                // The state is marked expired whether or not the payout succeeded.
                var currentState = profile.SpendingEventStates.Where(s => s.Id == Id).FirstOrDefault();
                if (currentState != null)
                {
                    currentState.Expired = true;
                }

                // After a failed payout, base.CleanOnFinish is skipped here.
                if (success)
                {
                    base.CleanOnFinish(profile);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// True only when the reset span is positive; a span of zero means one leaderboard for the
        /// whole event.
        /// </summary>
        public bool IsLeaderboardResettable
        {
            get { return Data.LeaderboardResetTimeSpan.TotalSeconds > 0; }
        }

        /// <summary>
        /// Writes the next reset time into the profile's schedule under this event's Id, replacing
        /// any earlier entry.
        /// </summary>
        public void SetNextLeaderboardUpdate(PlayerProfileComponent profile)
        {
            if (HasLeaderboard && LeaderboardRewards.Count > 0 && IsLeaderboardResettable)
            {
                var nextTimespan = GetLeaderboardNextResetTime(profile);
                profile.GameTimeLimitedEventsToUpdate[Id] = nextTimespan;
            }
        }

        /// <summary>
        /// Numbers leaderboard periods by rounding up the elapsed time divided by the span. With a
        /// one day span, 36 hours after StartDate gives 1.5, which rounds to 2, and exactly 48
        /// hours gives 2. It returns null when the leaderboard does not reset, so callers that read
        /// .Value must check IsLeaderboardResettable first, or Nullable throws
        /// InvalidOperationException.
        /// </summary>
        public int? GetLeaderboardResetIndex(PlayerProfileComponent profile)
        {
            if (IsLeaderboardResettable)
            {
                return (int)Math.Ceiling((profile.GetServerTime() - StartDate).TotalSeconds / Data.LeaderboardResetTimeSpan.TotalSeconds);
            }

            return null;
        }

        /// <summary>
        /// When the period number has moved past the one stored, the last posted score is added to
        /// AmountAtLeaderboardReset and cleared, and the new number is stored. For example, 300
        /// carried and 120 posted become 420 carried and 0 posted. The stored number stops the same
        /// change from being applied twice in one period.
        /// </summary>
        public void UpdateLeaderboardResetIndex(PlayerProfileComponent profile)
        {
            if (IsLeaderboardResettable)
            {
                var currentState = profile.SpendingEventStates.Where(s => s.Id == Id).FirstOrDefault();
                if (currentState != null)
                {
                    int index = GetLeaderboardResetIndex(profile).Value;

                    if (index > currentState.LeaderboardResetIndex)
                    {
                        currentState.AmountAtLeaderboardReset += currentState.LastLeaderboardPostScore;
                        currentState.LastLeaderboardPostScore = 0;
                        currentState.LeaderboardResetIndex = index;
                    }
                }
            }
        }

        /// <summary>
        /// The next reset is StartDate plus the period number times the span, capped at EndDate.
        /// With a one day span and index 2 it is StartDate plus 2 days; if the event ends after 1.5
        /// days, EndDate is returned instead. Not resettable means .Value throws, so call it only
        /// on resettable leaderboards.
        /// </summary>
        public DateTime GetLeaderboardNextResetTime(PlayerProfileComponent profile)
        {
            var resetIndex = GetLeaderboardResetIndex(profile).Value;
            var resetTimestamp = StartDate.AddSeconds(resetIndex * Data.LeaderboardResetTimeSpan.TotalSeconds);
            if (resetTimestamp > EndDate)
            {
                resetTimestamp = EndDate;
            }

            return resetTimestamp;
        }

        /// <summary>
        /// interval is in minutes. The result is true when the next reset, or EndDate for a single
        /// leaderboard, is at most interval minutes away; a time already past also counts. For
        /// example, 25 minutes left with an interval of 30 gives true.
        /// </summary>
        public bool IsLeaderboardExpiringSoon(PlayerProfileComponent profile, DateTime now, uint interval)
        {
            var lastReset = EndDate;
            if (IsLeaderboardResettable)
            {
                lastReset = GetLeaderboardNextResetTime(profile);
            }

            return (lastReset - now).TotalMinutes <= interval;
        }

        /// <summary>
        /// Returns the base LeaderboardId; boards for separate periods add "_" and the period
        /// number to it in GiftAndResetIntermediateLeaderboards.
        /// </summary>
        public string GetLeaderboardId(PlayerProfileComponent profile)
        {
            return LeaderboardId;
        }

        /// <summary>
        /// Pays every posted period whose number is below the current one, or every posted period
        /// when isEnd is true, from the board named LeaderboardId plus "_" plus that number. With
        /// current index 3 and posted [1, 2, 3], it pays 1 and 2 and keeps 3. It returns false if
        /// any payout fails or throws, and true when there is no state or nothing is due.
        /// </summary>
        private async Task<bool> GiftAndResetIntermediateLeaderboards(PlayerProfileComponent profile, bool isEnd = false)
        {
            try
            {
                var currentState = profile.SpendingEventStates.Where(s => s.Id == Id).FirstOrDefault();
                if (currentState != null)
                {
                    // The current period is worked out once, so every check in the loop uses the
                    // same boundary.
                    int index = GetLeaderboardResetIndex(profile).Value;
                    bool allPaid = true;
                    var paidIndexes = new List<int>();
                    foreach (int postedIndex in currentState.PostedLeaderboardIndexes)
                    {
                        if (isEnd == true || postedIndex < index)
                        {
                            // Payouts run one at a time, each awaited before the next starts.
                            if (await profile.GiveSpendingEventLeaderboardRewards(Id, LeaderboardId + string.Format("_{0}", postedIndex), LeaderboardRewards, Data, EndDate))
                            {
                                paidIndexes.Add(postedIndex);
                            }
                            else
                            {
                                allPaid = false;
                            }
                        }
                    }

                    // Paid indexes are removed only after the loop, because removing items from
                    // the list while the foreach walks it would throw. Only the indexes whose
                    // payout succeeded are removed, so the others are tried again later.
                    currentState.PostedLeaderboardIndexes.RemoveAll(x => paidIndexes.Contains(x));

                    // A partial failure reports false even though the paid indexes were already
                    // removed, which keeps base cleanup from running in GiveEventRewards.
                    if (!allPaid)
                    {
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception is reported as a failed payout.
                return false;
            }

            return true;
        }
    }
}
