using System.Collections.Generic;
using System.Linq;

namespace Game
{
	// The live events' currencies: energies that an event brings for its time, with their own cap
	// and refill.
	public partial class PlayerProfileComponent
	{
		IEnumerable<TimeLimitedEventCurrencyEvent.EventCurrency> ActiveEventCurrencies
		{
			get { return GetActiveTLE<TimeLimitedEventCurrencyEvent>().SelectMany(x => x.EventCurrencies); }
		}

		TimeLimitedEventCurrencyEvent.EventCurrency GetEventCurrency(string id)
		{
			return string.IsNullOrEmpty(id) || CachedGameTimeLimitedEvents == null ? null : ActiveEventCurrencies.FirstOrDefault(x => x.Id == id);
		}

		public List<string> GetAllActiveEventCurrencies()
		{
			return ActiveEventCurrencies.Select(x => x.Id).Distinct().ToList();
		}

		public string GetEventCurrencyName(string id)
		{
			return GetEventCurrency(id)?.Name;
		}

		public int GetEventEnergyCap(string id)
		{
			return GetEventCurrency(id)?.EnergyCap ?? 0;
		}

		// An event's currency starts full when the event starts for the player.
		public void InitEventCurrency(string id)
		{
			if (!string.IsNullOrEmpty(id) && !Energies.ContainsKey(id))
				Energies[id] = new EnergyData(GetEventEnergyCap(id), GetServerTime());
		}

		public void ClearEventCurrency(string id)
		{
			if (!string.IsNullOrEmpty(id))
				Energies.Remove(id);
		}

		public string GetEventCurrencyRedirection(string id) => GetEventCurrency(id)?.DescriptionRedirect;

		public string GetEventCurrencyNotEnoughRedirection(string id) => GetEventCurrency(id)?.NotEnoughRedirect;

		public string GetEventCurrencyIconName(string id) => GetEventCurrency(id)?.Icon;

		/// <summary>
		/// The events' currencies that refill like an energy (those with a cap).
		/// </summary>
		public List<string> GetAllActiveEventEnergies()
		{
			return ActiveEventCurrencies.Where(x => x.EnergyCap > 0).Select(x => x.Id).Distinct().ToList();
		}
	}
}
