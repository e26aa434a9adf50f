using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The speed the player picks for the game (1 normal); below 1 is slow motion, which it tells.
	/// </summary>
	public partial class GameSpeedComponent : Component
	{
		float baseSpeed = 1f;

		public float BaseSpeed
		{
			get { return baseSpeed; }
			set
			{
				baseSpeed = value;
				if (value < 1f)
					OnSlowMotion?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler OnSlowMotion;
	}
}
