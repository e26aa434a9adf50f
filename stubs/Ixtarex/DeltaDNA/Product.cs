// Stand-in for the analytics SDK (DeltaDNA): the products of a transaction (items, virtual and real currency).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ixtarex.DeltaDNA
{
	public class Product
	{
		public List<Dictionary<string, object>> Items { get; } = new List<Dictionary<string, object>>();

		public List<Dictionary<string, object>> VirtualCurrencies { get; } = new List<Dictionary<string, object>>();

		public Dictionary<string, object> RealCurrency { get; private set; }

		public Product AddItem(string name, string type, long amount)
		{
			Items.Add(new Dictionary<string, object> { { "itemName", name }, { "itemType", type }, { "itemAmount", amount } });
			return this;
		}

		public Product AddVirtualCurrency(string name, string type, long amount)
		{
			VirtualCurrencies.Add(new Dictionary<string, object> { { "virtualCurrencyName", name }, { "virtualCurrencyType", type }, { "virtualCurrencyAmount", amount } });
			return this;
		}

		public Product SetRealCurrency(string type, long amount)
		{
			RealCurrency = new Dictionary<string, object> { { "realCurrencyType", type }, { "realCurrencyAmount", amount } };
			return this;
		}

		/// <summary>
		/// The amount in the currency's smallest unit (cents for EUR, yen for JPY).
		/// </summary>
		public static int ConvertCurrency(string code, decimal value)
		{
			int digits = CultureInfo.GetCultures(CultureTypes.SpecificCultures)
				.Where(c => IsoCurrency(c) == code)
				.Select(c => c.NumberFormat.CurrencyDecimalDigits)
				.DefaultIfEmpty(2)
				.First();
			for (int i = 0; i < digits; i++)
				value *= 10;
			return (int)decimal.Round(value);
		}

		static string IsoCurrency(CultureInfo culture)
		{
			try
			{
				return new RegionInfo(culture.Name).ISOCurrencySymbol;
			}
			catch (System.ArgumentException)
			{
				return null;
			}
		}
	}
}
