using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;

namespace UserInterface.Loading
{
	/// <summary>
	/// The loading screen of the game's first load. While it is the current load, IsLoading stays
	/// set until the hub takes over; it clears the cached flag, so the next loads show LoadingScreen.
	/// </summary>
	public class FirstLoading : MenuBase
	{
		public static bool IsLoading { get; set; }

		public FirstLoading()
		{
			Name = "menu_firstLoading";
			ShowFreemiumBar = false;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			IsLoading = true;
			Root.SetCachedData<bool>("UI_IsFirstLoading", false);
		}
	}
}
