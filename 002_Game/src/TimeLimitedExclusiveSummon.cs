using System.Collections.Generic;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// An exclusive summon offered while the event runs: either its own champion drops, or a summon
	/// table of the design with one champion put in place of another, and the texts, art, price
	/// and order it overrides.
	/// </summary>
	public class TimeLimitedExclusiveSummon : GameTimeLimitedEvent
	{
		/// <summary>
		/// A champion the summon drops: its rate, stars, awakened rate and amounts, and the
		/// elements and roles it may roll.
		/// </summary>
		public class ChampionDrop
		{
			public string Id { get; set; }
			public int Tier { get; set; }
			public float AwakenedRate { get; set; }
			public float Rate { get; set; }
			public bool Locked { get; set; }
			public int MinAmount { get; set; }
			public int MaxAmount { get; set; }
			public bool Fire { get; set; }
			public bool Water { get; set; }
			public bool Nature { get; set; }
			public bool Light { get; set; }
			public bool Dark { get; set; }
			public bool AvoidChampion { get; set; }
			public bool MobaCompatible { get; set; }
			public bool OtherCompatible { get; set; }
			public bool Tank { get; set; }
			public bool Support { get; set; }
			public bool Marksman { get; set; }
			public bool Assassin { get; set; }
			public bool Mage { get; set; }
			public bool Fighter { get; set; }
		}

		public List<ChampionDrop> TableInfo { get; set; }
		public string TableIDOverride { get; set; }
		public string ChampionIDOverride { get; set; }
		public string TitleOverride { get; set; }
		public string ShortDescOverride { get; set; }
		public string LongDescOverride { get; set; }
		public string DropRateDescOverride { get; set; }
		public string ArtAssetOverride { get; set; }
		public string ArtIrisAssetOverride { get; set; }
		public int CostOverride { get; set; }
		public int DisplayOrderOverride { get; set; }
		public List<TimeLimitedGachaEvent.Payment> Payments { get; set; }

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
				TableInfo = Field<List<ChampionDrop>>(template, nameof(TableInfo));
				TableIDOverride = Field<string>(template, nameof(TableIDOverride));
				ChampionIDOverride = Field<string>(template, nameof(ChampionIDOverride));
				TitleOverride = Field<string>(template, nameof(TitleOverride));
				ShortDescOverride = Field<string>(template, nameof(ShortDescOverride));
				LongDescOverride = Field<string>(template, nameof(LongDescOverride));
				DropRateDescOverride = Field<string>(template, nameof(DropRateDescOverride));
				ArtAssetOverride = Field<string>(template, nameof(ArtAssetOverride));
				ArtIrisAssetOverride = Field<string>(template, nameof(ArtIrisAssetOverride));
				CostOverride = Field<int>(template, nameof(CostOverride));
				DisplayOrderOverride = Field<int>(template, nameof(DisplayOrderOverride));
				Payments = Field<List<TimeLimitedGachaEvent.Payment>>(template, nameof(Payments));
			}
			return base.Initialize(osirisEvent, priority, template);
		}
	}
}
