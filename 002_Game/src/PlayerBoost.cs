using System;

namespace Game
{
	/// <summary>
	/// A boost that a player holds until it expires. The profile drops expired boosts, then lets
	/// the others act at login and on each update.
	/// </summary>
	public abstract class PlayerBoost
	{
		public DateTime Expiration { get; set; }

		/// <summary>
		/// The PlayerStats.Type name that the boost raises; empty when it raises none.
		/// </summary>
		public virtual string StatBoostType => string.Empty;

		public bool Expired(DateTime now)
		{
			return now >= Expiration;
		}

		public virtual void LoginCheck(PlayerProfileComponent profile)
		{
		}

		public virtual void Update(PlayerProfileComponent profile)
		{
		}
	}
}
