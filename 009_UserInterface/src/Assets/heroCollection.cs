/*
 * Three heroCollection image paths; being internal, only this assembly reads them.
 */
namespace UserInterface.Assets
{
    internal class heroCollection
    {
		public static string frame01 = "heroCollection/frame01.png";

		public static string xpBarBackground = "heroCollection/xpBarBackground.png";

		public static string xpBarFill = "heroCollection/xpBarFill.png";
    }
}
