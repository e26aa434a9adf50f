using System.Collections.Generic;
using Game;

namespace UserInterface.Bridges.Mission.VO
{
	/// <summary>
	/// One mission's node on the adventure map: its place, its disc colour and images, its number and
	/// the decorations shown around it.
	/// </summary>
	public class AdventureMapNodeVO : VariableObject
	{
		public float X { get; set; }

		public float Y { get; set; }

		/// <summary>The disc's colour name ("blue", "red", "yellow", "purple", ...).</summary>
		public string NodeColor { get; set; }

		public string NodeOnImg { get; set; }

		public string NodeOffImg { get; set; }

		/// <summary>The image over the disc; null when the node has none.</summary>
		public string NodeUpperImg { get; set; }

		public int NodeNum { get; set; }

		/// <summary>The mission pop-up's texts and picture.</summary>
		public string NodeNameStrID { get; set; }

		public string NodeDescStrID { get; set; }

		public string MissionImg { get; set; }

		public List<AdventureMapNodeAssetData> NodeAssets { get; set; } = new List<AdventureMapNodeAssetData>();
	}
}
