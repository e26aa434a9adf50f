using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// The name tag over a player's hero in the social hub: touching it (when allowed) tells the world whose hero it is (OnClickCharacter).
	/// </summary>
	[Scriptable]
	public class SocialHUBCharacterComponent : Component, ISocialHUBInteraction
	{
		public class ClickCharacterEventArgs : RoutedEventArgs
		{
			public ClickCharacterEventArgs(string fedId)
			{
				FedId = fedId;
			}

			public string FedId { get; private set; }
		}

		public static readonly RoutedEvent<ClickCharacterEventArgs> OnClickCharacter = new RoutedEvent<ClickCharacterEventArgs>();

		public string FedId { get; set; }

		public string PlayerName { get; set; }

		public bool AllowInteraction { get; set; }

		public void Interact()
		{
			if (AllowInteraction)
				World.RaiseEvent(OnClickCharacter, new ClickCharacterEventArgs(FedId));
		}
	}
}
