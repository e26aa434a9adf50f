/*
 * Reads event currency definitions from an event template and applies them to a player's profile
 * when the event starts. The current template format gives an "event_currencies" array, where each
 * entry has energy and cap settings, display strings, and reward conditions from four sources. It
 * can also give a "reset_event_currencies" list of ids to clear. When neither key is present,
 * InitializeOldTemplate builds a single currency with the fixed id "EventCurrency" from the older
 * flat fields. ApplyOnStart initializes every parsed currency on the profile and then clears the
 * listed ones.
 */
using System;
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class TimeLimitedEventCurrencyEvent : GameTimeLimitedEvent
    {
        /// <summary>
        /// Filled by Initialize in template order. In the old format it holds exactly one entry.
        /// </summary>
        public List<EventCurrency> EventCurrencies = new List<EventCurrency>();

        /// <summary>
        /// Ids of currencies that ApplyOnStart clears on the profile.
        /// </summary>
        public List<string> ResetEventCurrencies = new List<string>();

        /// <summary>
        /// Only the icon, name and description come from the old format. Energy settings, caps and
        /// conditions keep their type defaults.
        /// </summary>
        private void InitializeOldTemplate(SocialEvent osirisEvent, int priority, JObject template)
        {
            EventCurrencies.Add(new EventCurrency()
            {
                Id = "EventCurrency",
                Icon = template.SafeGetString("_eventCurrencyIcon", ""),
                Name = template.SafeGetString("_eventCurrencyName", ""),
                Description = template.SafeGetString("_eventCurrencyDescription", "")
            });
        }

        public override bool Initialize(SocialEvent osirisEvent, int priority, JObject template)
        {
            // Still null after TryGetValue when the key is missing. The fallback check at the end
            // depends on that.
            JToken eventCurrencies = null;
            if (template.TryGetValue("event_currencies", out eventCurrencies))
            {
                foreach (var eventCurrency in eventCurrencies)
                {
                    // Entries that are not JSON objects are skipped without error.
                    JObject eventCurrencyObject = eventCurrency as JObject;
                    if (eventCurrencyObject != null)
                    {
                        // "id" and "can_be_doubled" go through GetLabel. Missing numeric settings
                        // become 0 and missing strings become "".
                        var e = new EventCurrency()
                        {
                            Id = GetLabel<string>(eventCurrencyObject, "id"),
                            EnergyCap = eventCurrencyObject.SafeGetInt("energy_cap", 0),
                            EnergyRefillInterval = eventCurrencyObject.SafeGetInt("energy_refill_interval", 0),
                            EnergyRefillAmount = eventCurrencyObject.SafeGetInt("energy_refill_amount", 0),
                            CanBeDoubled = GetLabel<bool>(eventCurrencyObject, "can_be_doubled"),
                            Icon = eventCurrencyObject.SafeGetString("icon", ""),
                            Name = eventCurrencyObject.SafeGetString("name", ""),
                            Description = eventCurrencyObject.SafeGetString("description", ""),
                            NotEnough = eventCurrencyObject.SafeGetString("not_enough", ""),
                            DescriptionRedirect = eventCurrencyObject.SafeGetString("description_redirect", ""),
                            NotEnoughRedirect = eventCurrencyObject.SafeGetString("not_enough_redirect", ""),
                            DailyCap = eventCurrencyObject.SafeGetInt("daily_cap", 0)
                        };

                        // Conditions from all four reward sources go into one Conditions list, in
                        // the order pvp, champion, pve, boss. They are told apart only by their
                        // "condition_type" string.
                        JToken pvpRewards;
                        if (eventCurrencyObject.TryGetValue("reward_pvp", out pvpRewards))
                        {
                            foreach (var reward in pvpRewards)
                            {

                                e.Conditions.Add(new EventCurrency.Condition()
                                {
                                    Type = reward.SafeGetString("condition_type", ""),
                                    Rate = reward.SafeGet<float>("rate", 0),
                                    MinAmount = reward.SafeGetInt("min_amount", 0),
                                    MaxAmount = reward.SafeGetInt("max_amount", 0)
                                });

                            }
                        }

                        JToken championRewards;
                        if (eventCurrencyObject.TryGetValue("reward_champion", out championRewards))
                        {
                            foreach (var reward in championRewards)
                            {

                                e.Conditions.Add(new EventCurrency.Condition()
                                {
                                    Type = reward.SafeGetString("condition_type", ""),
                                    Rate = reward.SafeGet<float>("rate", 0),
                                    MinAmount = reward.SafeGetInt("min_amount", 0),
                                    MaxAmount = reward.SafeGetInt("max_amount", 0)
                                });

                            }
                        }

                        // PvE conditions also carry the "_difficulty" label in DifficultyOrBoss.
                        JToken pveRewards;
                        if (eventCurrencyObject.TryGetValue("reward_pve", out pveRewards))
                        {
                            foreach (var reward in pveRewards)
                            {

                                e.Conditions.Add(new EventCurrency.Condition()
                                {
                                    Type = reward.SafeGetString("condition_type", ""),
                                    Rate = reward.SafeGet<float>("rate", 0),
                                    MinAmount = reward.SafeGetInt("min_amount", 0),
                                    MaxAmount = reward.SafeGetInt("max_amount", 0),
                                    DifficultyOrBoss = GetLabel<string>(reward as JObject, "_difficulty")
                                });

                            }
                        }

                        // Boss conditions put the "_boss" label in DifficultyOrBoss and add a
                        // level range from "_levelFrom" and "_levelTo", each defaulting to 0.
                        JToken bossRewards;
                        if (eventCurrencyObject.TryGetValue("reward_boss", out bossRewards))
                        {
                            foreach (var reward in bossRewards)
                            {

                                e.Conditions.Add(new EventCurrency.Condition()
                                {
                                    Type = reward.SafeGetString("condition_type", ""),
                                    Rate = reward.SafeGet<float>("rate", 0),
                                    MinAmount = reward.SafeGetInt("min_amount", 0),
                                    MaxAmount = reward.SafeGetInt("max_amount", 0),
                                    DifficultyOrBoss = GetLabel<string>(reward as JObject, "_boss"),
                                    LevelFrom = reward.SafeGetInt("_levelFrom", 0),
                                    LevelTo = reward.SafeGetInt("_levelTo", 0)
                                });

                            }
                        }

                        EventCurrencies.Add(e);

                    }
                }
            }

            JToken resetEventCurrencies = null;
            if (template.TryGetValue("reset_event_currencies", out resetEventCurrencies))
            {
                foreach (var resetEventCurrency in resetEventCurrencies)
                {
                    // Each entry is read as an object and its "label" string is stored.
                    ResetEventCurrencies.Add((resetEventCurrency as JObject).SafeGet<string>("label"));
                }
            }

            // The old format is used only when both keys are missing. A present but empty
            // "event_currencies" array counts as the new format and yields no currencies.
            if (eventCurrencies == null && resetEventCurrencies == null)
            {
                InitializeOldTemplate(osirisEvent, priority, template);
            }

            return base.Initialize(osirisEvent, priority, template);
        }

        /// <summary>
        /// Clearing runs after initializing every currency, so the reset list is applied last.
        /// </summary>
        public override void ApplyOnStart(PlayerProfileComponent profile)
        {
            foreach (var eventCurrency in EventCurrencies)
            {
                profile.InitEventCurrency(eventCurrency.Id);
            }

            foreach (var id in ResetEventCurrencies)
            {
                profile.ClearEventCurrency(id);
            }
        }

        /// <summary>
        /// One event currency's settings as parsed from the template.
        /// </summary>
        public class EventCurrency
        {
            public string Id { get; set; }
            public int EnergyCap { get; set; }
            public int EnergyRefillInterval { get; set; }
            public int EnergyRefillAmount { get; set; }
            public bool CanBeDoubled { get; set; }
            public string Icon { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public string NotEnough { get; set; }
            public string DescriptionRedirect { get; set; }
            public string NotEnoughRedirect { get; set; }
            public int DailyCap { get; set; }
            public List<Condition> Conditions = new List<Condition>();
            /// <summary>
            /// One reward rule. DifficultyOrBoss, LevelFrom and LevelTo are filled only for PvE and
            /// boss conditions and keep their defaults otherwise.
            /// </summary>
            public class Condition
            {
                public string Type;
                public float Rate;
                public int MinAmount;
                public int MaxAmount;
                public string DifficultyOrBoss;
                public int LevelFrom;
                public int LevelTo;
            }
        }
    }
}
