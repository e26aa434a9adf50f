/*
 * Checks how an event currency event reads its JSON template. The newer form lists currencies with
 * daily caps and boss reward conditions, plus the currencies to reset. A template holding only the
 * older single-name key yields one currency whose id is EventCurrency and whose name is that
 * value.
 */
using System;
using Game;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Game
{
	public class TimeLimitedEventTests
	{
		[Fact]
		public void AnEventCurrencyEventReadsItsCurrenciesOrFallsBackToTheOldTemplate()
		{
			var current = new TimeLimitedEventCurrencyEvent();
			// Initialize returns true for this template, and the event's id comes from the social
			// event passed in, not from the JSON.
			Assert.True(current.Initialize(new SocialEvent("e1", "Harvest", DateTime.UtcNow, DateTime.UtcNow.AddDays(1)), 1, JObject.Parse(@"{
				""event_currencies"": [{ ""id"": { ""value"": [{ ""label"": ""Pumpkin"" }] }, ""daily_cap"": 5,
					""reward_boss"": [{ ""condition_type"": ""win"", ""rate"": 0.5, ""min_amount"": 1, ""max_amount"": 3, ""_boss"": { ""value"": [{ ""label"": ""Golem"" }] }, ""_levelFrom"": 2, ""_levelTo"": 9 }] }],
				""reset_event_currencies"": [{ ""label"": ""Snowflake"" }] }")));
			var pumpkin = Assert.Single(current.EventCurrencies);
			Assert.Equal(("Pumpkin", 5), (pumpkin.Id, pumpkin.DailyCap));
			var boss = Assert.Single(pumpkin.Conditions);
			Assert.Equal(("Golem", 0.5f, 2, 9), (boss.DifficultyOrBoss, boss.Rate, boss.LevelFrom, boss.LevelTo));
			Assert.Equal(new[] { "Snowflake" }, current.ResetEventCurrencies);
			Assert.Equal("e1", current.Id);

			var old = new TimeLimitedEventCurrencyEvent();
			old.Initialize(new SocialEvent("e0", "Halloween"), 1, JObject.Parse(@"{ ""_eventCurrencyName"": ""Candy"" }"));
			Assert.Equal(("EventCurrency", "Candy"), (Assert.Single(old.EventCurrencies).Id, old.EventCurrencies[0].Name));
		}
	}
}
