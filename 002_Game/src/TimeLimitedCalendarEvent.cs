/*
 * Reads a daily login calendar event's settings from its JSON template. Initialize copies the
 * texts, parses each entry of "days" and the "end_rewards" array into id and quantity pairs, and
 * then hands the template to the base event initialization. Missing keys leave empty strings and
 * empty lists, so Days and EndRewards can always be iterated.
 */
using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    /// <summary>
    /// Daily login calendar event: its texts, the currencies given on each day in order, and the
    /// ones given at the end.
    /// </summary>
    public class TimeLimitedCalendarEvent : GameTimeLimitedEvent
    {
        public class CalendarCurrency
        {
            public string Id { get; set; }
            public int Quantity { get; set; }
        }

        /// <summary>
        /// A CalendarType name.
        /// </summary>
        public string CalendarID { get; private set; } = "";
        public string CalendarTitle { get; private set; } = "";
        public string CalendarSubtile { get; private set; } = "";
        public string CalendarMessage { get; private set; } = "";

        /// <summary>
        /// One inner list per day, in the order of the template's "days" array, so index 0 holds
        /// the first entry's currencies.
        /// </summary>
        public List<List<CalendarCurrency>> Days { get; private set; } = new List<List<CalendarCurrency>>();
        public List<CalendarCurrency> EndRewards { get; private set; } = new List<CalendarCurrency>();

        /// <summary>
        /// Turns each element of a JSON array into a CalendarCurrency. When SafeGetString finds no
        /// "currency" string, the id comes from GetLabel for the same key. A missing quantity
        /// becomes 0.
        /// </summary>
        private static List<CalendarCurrency> ParseCurrencies(JToken currencies)
        {
            var result = new List<CalendarCurrency>();
            foreach (var currency in currencies)
            {
                result.Add(new CalendarCurrency()
                {
                    Id = currency.SafeGetString("currency", null) ?? GetLabel<string>(currency as JObject, "currency"),
                    Quantity = currency.SafeGet<int>("quantity", 0)
                });
            }
            return result;
        }

        /// <summary>
        /// The template fields are read only when a template is given. base.Initialize runs in both
        /// cases, and its result is what this method returns.
        /// </summary>
        public override bool Initialize(SocialEvent osirisEvent, int priority, JObject template)
        {
            if (template != null)
            {
                CalendarID = template.SafeGetString("calendar_id", null) ?? GetLabel<string>(template, "calendar_id", "");
                CalendarTitle = template.SafeGetString("title", "");
                CalendarSubtile = template.SafeGetString("subtitle", "");
                CalendarMessage = template.SafeGetString("message", "");

                JToken days;
                // Each element of "days" is itself an array of currencies and is parsed as one
                // day.
                if (template.TryGetValue("days", out days))
                {
                    foreach (var day in days)
                        Days.Add(ParseCurrencies(day));
                }

                JToken endRewards;
                // EndRewards is replaced by the parsed list. Without the key it keeps its empty
                // default.
                if (template.TryGetValue("end_rewards", out endRewards))
                    EndRewards = ParseCurrencies(endRewards);
            }

            return base.Initialize(osirisEvent, priority, template);
        }
    }
}
