/*
 * Reads the game database's LoadingHints table for the loading screens, giving its count and a
 * single hint by index, wrapped as a view object.
 */
using Game;
using System;
using UserInterface.Bridges.Lore.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Lore
{
	/// <summary>
	/// The loading screens' hints, read from the game database's LoadingHints table.
	/// </summary>
	public class LoadingHintsBridge : Bridge
	{
		public LoadingHintsBridge(RootManager root) : base(root)
		{
		}

		public int DebugGetLoadingHintCount()
		{
			// A missing table counts as zero hints.
			return Stage.World.GetGameDatabase().LoadingHints?.Count ?? 0;
		}

		public LoadingHintVO DebugGetLoadingHintFromIndex(int index)
		{
			var hints = Stage.World.GetGameDatabase().LoadingHints;
			// A missing table or an index outside 0 to Count-1 gives null instead of throwing:
			// with 5 hints, index 5 returns null.
			if (hints == null || index < 0 || index >= hints.Count)
				return null;
			return new LoadingHintVO(hints[index]);
		}
	}
}
