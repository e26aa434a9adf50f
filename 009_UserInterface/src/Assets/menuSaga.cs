/*
 * Provides two saga screen image paths as static strings under the menuSaga folder.
 */
using Game;

using UserInterface;

namespace UserInterface.Assets
{
	public class menuSaga
	{
		public static string saga_frame_portrait = "menuSaga/saga_frame_portrait.png";

		public static string saga_logo = "menuSaga/saga_logo.png";

		public menuSaga()
		{
		}
	}
}
