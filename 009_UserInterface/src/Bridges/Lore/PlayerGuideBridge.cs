/*
 * Reads the guide topics by index from the world's PlayerGuideComponent on every call, so no copy
 * is held; a missing component or topic list gives a count of 0 and null topics.
 */
using Game;
using System;
using System.Linq;
using UserInterface.Managers;

namespace UserInterface.Bridges.Lore
{
	/// <summary>
	/// The player guide's topics, from the world's PlayerGuideComponent.
	/// </summary>
	public class PlayerGuideBridge : Bridge
	{
		public PlayerGuideBridge(RootManager root) : base(root)
		{
		}

		public int GetGuideTopicsCount()
		{
			return Stage.World.GetGlobalComponent<PlayerGuideComponent>()?.Topics?.Count ?? 0;
		}

		public PlayerGuideComponent.PlayerGuideTopic GetGuideTopicByIndex(int index)
		{
			return Stage.World.GetGlobalComponent<PlayerGuideComponent>()?.Topics?.ElementAtOrDefault(index);
		}
	}
}
