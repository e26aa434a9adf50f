using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// A pedestal or table of the social hub that opens a menu: touching it tells the world which menu (OnClickPiedestal).
	/// </summary>
	[Scriptable]
	public class SocialHUBMenuTriggerComponent : Components.Online.UserPropertyTableComponent, ISocialHUBInteraction
	{
		public class ClickPiedestalEventArgs : RoutedEventArgs
		{
			public ClickPiedestalEventArgs(string menuID)
			{
				MenuID = menuID;
			}

			public string MenuID { get; private set; }
		}

		public static readonly RoutedEvent<ClickPiedestalEventArgs> OnClickPiedestal = new RoutedEvent<ClickPiedestalEventArgs>();

		public string MenuID { get; set; }

		public void Interact()
		{
			World.RaiseEvent(OnClickPiedestal, new ClickPiedestalEventArgs(MenuID));
		}
	}
}
