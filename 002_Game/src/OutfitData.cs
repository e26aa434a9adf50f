using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// An outfit of the design tables: the hero family that wears it, its levels (each with its
	/// look), its name and rarity; a debug outfit is for developers only.
	/// </summary>
	public partial class OutfitData
	{
		public partial class OutfitUpData
		{
			public int OutfitUpLevel { get; set; }
			public string VisualTemplate { get; set; }
		}

		public string OutfitID { get; set; }

		public string HeroFamily { get; set; }

		public bool Debug { get; set; }

		public string NameLocID { get; set; }

		public Rarity.Type Rarity { get; set; }

		public bool HasChinaVersion { get; set; }

		public List<OutfitUpData> OutfitUps { get; set; } = new List<OutfitUpData>();
	}
}
