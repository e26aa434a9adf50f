using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A drop of gold thrown out with an impulse: how much gold it holds, and what runs once it is collected.
	/// </summary>
	[Component("Gameplay/Gold Drop", false)]
	public class GoldDropComponent : Component
	{
		public float ImpulseAmplitude { get; set; }

		public int NumberOfGold { get; set; }

		public Action WhenCollected { get; set; }
	}
}
