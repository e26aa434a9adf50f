using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// Champion event: while it runs, the champion event it names (the Scenario of its levels'
	/// table) is open.
	/// </summary>
	public class TimeLimitedChampionEvent : GameTimeLimitedEvent
	{
		public DungeonEnabledData Data { get; private set; } = new DungeonEnabledData();

		public override bool Initialize(SocialEvent osirisEvent, int priority, JObject template)
		{
			if (template != null)
				Data.Scenario = Field<string>(template, "scenario");
			return base.Initialize(osirisEvent, priority, template);
		}
	}
}
