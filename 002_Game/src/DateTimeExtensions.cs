/*
 * Adds an extension that returns a date's ISO 8601 week number using the invariant calendar.
 */
using System;
using System.Globalization;

namespace Game
{
    static class DateTimeExtensions
    {
        public static int GetIso8601WeekOfYear(this DateTime time)
        {
            DayOfWeek day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(time);
            // Moving Monday to Wednesday forward three days keeps each date in its ISO week but on
            // a Thursday or later, which decides the week's year. Without this, a Monday on the
            // last day of a year whose next year starts on Tuesday gets week 53 instead of week 1.
            if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
            {
                time = time.AddDays(3);
            }

            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(
                time,
                CalendarWeekRule.FirstFourDayWeek,
                DayOfWeek.Monday);
        }
    }
}
