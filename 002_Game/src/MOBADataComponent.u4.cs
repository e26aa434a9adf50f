using System.Collections.Generic;

namespace Game
{
	public partial class MOBADataComponent
	{
		/// <summary>
		/// A quick chat message of the MOBA: its string id is what is sent to the team.
		/// </summary>
		public class MobaQuickChat
		{
			public string StringId { get; set; }
		}

		/// <summary>
		/// The messages a MOBA player may send his team with one tap (the HUD's quick chat).
		/// </summary>
		public List<MobaQuickChat> MOBAQuickChat { get; set; } = new List<MobaQuickChat>();
	}
}
