using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	// The player's score in each co-op boss event it takes part in.
	public partial class PlayerProfileComponent
	{
		public class CoopEventDataState
		{
			public string Id { get; set; }
			public int Score { get; set; }
		}

		[SyncReliable, TemplateIgnore(false)]
		public List<CoopEventDataState> CoopEventStates { get; set; } = new List<CoopEventDataState>();
	}
}
