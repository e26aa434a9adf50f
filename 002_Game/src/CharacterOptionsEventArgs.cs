using System;
using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// A hero's options set for the tracking: the hero, whether it is locked, lent (shared) and
	/// shown as the player's avatar, and whose profile it was.
	/// </summary>
	public class CharacterOptionsEventArgs : EventArgs
	{
		public CharacterOptionsEventArgs(int heroUID, bool locked, bool shared, bool socialAvatar, Credential fedId = default(Credential))
		{
			HeroUID = heroUID;
			Locked = locked;
			Shared = shared;
			SocialAvatar = socialAvatar;
			FedID = (string)fedId;
		}

		public int HeroUID { get; set; }
		public bool Locked { get; set; }
		public bool Shared { get; set; }
		public bool SocialAvatar { get; set; }
		public string FedID { get; set; }
	}
}
