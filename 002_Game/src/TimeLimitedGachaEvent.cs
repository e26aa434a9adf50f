using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// A summon offered while the event runs: its texts, art, tab and order in the summon menu,
	/// its prices and what it drops. The template names each field as the member it fills.
	/// </summary>
	public class TimeLimitedGachaEvent : GameTimeLimitedEvent
	{
		/// <summary>
		/// A price of the summon: the currencies it costs and how many summons it buys.
		/// </summary>
		public class Payment
		{
			public string PrimaryCurrency { get; set; }
			public int PrimaryCurrencyQuantity { get; set; }
			public string SecondaryCurrency { get; set; }
			public int SecondaryCurrencyQuantity { get; set; }
			public int SummonQuantity { get; set; } = 1;
		}

		/// <summary>
		/// An item the summon drops, its rate and how many, and its text in the drop list (a plain
		/// description or a localization id).
		/// </summary>
		public class Drop
		{
			public string Id { get; set; }
			public string Description { get; set; }
			public string LocId { get; set; }
			public float Rate { get; set; }
			public int Quantity { get; set; } = 1;
		}

		public string GachaTitle { get; set; }
		public string Title { get; set; }
		public string ShortDesc { get; set; }
		public string LongDesc { get; set; }
		public string DropRateDesc { get; set; }
		public string ArtAsset { get; set; }
		public string ArtIrisAsset { get; set; }
		public string GameObject { get; set; }
		public string TabId { get; set; }
		public int DisplayOrder { get; set; }
		public List<Payment> Payments { get; set; }
		public List<Drop> TableInfo { get; set; }

		/// <summary>
		/// The summon menu has taken the event in.
		/// </summary>
		public bool IsProcessed { get; private set; }

		public void SetIsProcessed(bool processed)
		{
			IsProcessed = processed;
		}

		public override bool Initialize(SocialEvent osirisEvent, int priority, JObject template)
		{
			if (template != null)
			{
				GachaTitle = Field<string>(template, nameof(GachaTitle));
				Title = Field<string>(template, nameof(Title));
				ShortDesc = Field<string>(template, nameof(ShortDesc));
				LongDesc = Field<string>(template, nameof(LongDesc));
				DropRateDesc = Field<string>(template, nameof(DropRateDesc));
				ArtAsset = Field<string>(template, nameof(ArtAsset));
				ArtIrisAsset = Field<string>(template, nameof(ArtIrisAsset));
				GameObject = Field<string>(template, nameof(GameObject));
				TabId = Field<string>(template, nameof(TabId));
				DisplayOrder = Field<int>(template, nameof(DisplayOrder));
				Payments = Field<List<Payment>>(template, nameof(Payments));
				TableInfo = Field<List<Drop>>(template, nameof(TableInfo));
			}
			return base.Initialize(osirisEvent, priority, template);
		}
	}
}
