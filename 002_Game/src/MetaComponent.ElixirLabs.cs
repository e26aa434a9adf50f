using System.Collections.Generic;
using System.Linq;

namespace Game
{
	/// <summary>
	/// The elixir labs: each lab groups recipe groups (one row of the labs' table per group, in
	/// the table's order); the lab's first group is the one it opens on.
	/// </summary>
	public partial class MetaComponent
	{
		// A row of the elixir labs' table.
		class ElixirLabRow
		{
			public string LabId { get; set; }
			public string NameLocID { get; set; }
			public string RecipeGroup { get; set; }
			public string Icon { get; set; }
		}

		List<ElixirLabRow> ElixirLabs { get; set; } = new List<ElixirLabRow>();

		public List<ElixirLabData> GetElixirLabs()
		{
			return ElixirLabs.Where(x => x.LabId != null && x.RecipeGroup != null)
				.GroupBy(x => x.LabId)
				.Select(g => new ElixirLabData
				{
					LabId = g.Key,
					NameLocID = g.First().NameLocID,
					RecipeGroups = g.Select(x => x.RecipeGroup).ToList(),
					Icons = g.Select(x => x.Icon).ToList(),
				})
				.ToList();
		}
	}

	/// <summary>
	/// An elixir lab: its name and its recipe groups (with each group's icon).
	/// </summary>
	public class ElixirLabData
	{
		public string LabId { get; set; }
		public string NameLocID { get; set; }
		public List<string> RecipeGroups { get; set; } = new List<string>();
		public List<string> Icons { get; set; } = new List<string>();

		public string PrimaryRecipeGroup => RecipeGroups.FirstOrDefault();
	}
}
