// Stand-in for the engine runtime's localization: a string id, "table.string".
namespace Ixtarex.Engine
{
	public struct LocId
	{
		public LocId(string id)
		{
			Id = id;
			int dot = id?.IndexOf('.') ?? -1;
			TableId = dot > 0 ? id.Substring(0, dot) : null;
			StringId = dot > 0 ? id.Substring(dot + 1) : id;
		}

		// The flag of the engine's second constructor changes nothing in this stand-in.
		public LocId(string id, bool flag) : this(id)
		{
		}

		// The engine's own strings that the game names ("SAU_" + table + string, camel-cased).
		public static readonly LocId SAU_TechUpgradeRequiredTitle = new LocId("tech.upgrade_required_title");
		public static readonly LocId SAU_TechUpgradeRequired = new LocId("tech.upgrade_required");
		public static readonly LocId SAU_MenuCommonBtnOk = new LocId("menu.common_btn_ok");

		public string Id { get; private set; }

		public string TableId { get; private set; }

		public string StringId { get; private set; }

		public bool Valid => TableId != null && !string.IsNullOrEmpty(StringId);

		public static implicit operator LocId(string id)
		{
			return new LocId(id);
		}

		public static implicit operator string(LocId id)
		{
			return id.Id;
		}

		public override string ToString()
		{
			return Id;
		}
	}
}
