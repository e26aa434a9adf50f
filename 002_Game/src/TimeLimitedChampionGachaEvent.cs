namespace Game
{
	/// <summary>
	/// A summon of the week's champions, offered while the event runs.
	/// </summary>
	public class TimeLimitedChampionGachaEvent : TimeLimitedGachaEvent
	{
	}
}
