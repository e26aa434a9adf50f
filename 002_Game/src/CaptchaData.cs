/*
 * Holds one id's captcha record: play time, correct and failed answer counts, ban count, ban start
 * and length, and interval tracking values. Counters start at zero and the ban time starts at
 * DateTime.MinValue.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using Newtonsoft.Json;

namespace Game
{
    public class CaptchaData
    {
        public string Id { get; set; }
        public double PlayTime { get; set; } = 0.0;
        public int LifetimeCorrectAnswers { get; set; } = 0;
        public int NumberOfTimesBanned { get; set; } = 0;
        public DateTime BannedTime { get; set; } = DateTime.MinValue;
        public long BannedPeriod { get; set; } = 0L;
        public int FailedAnswers { get; set; } = 0;
        public long LastTimeInterval { get; set; } = 0L;
        public int LastTimeIntervalTotalShown { get; set; } = 0;
    }
}
