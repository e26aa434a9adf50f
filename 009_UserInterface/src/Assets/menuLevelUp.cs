/*
 * Holds the relative paths of three PNG images from the menuLevelUp folder as static string fields
 * named after their files.
 */
namespace UserInterface.Assets
{
	public class menuLevelUp
	{
		public menuLevelUp()
		{
		}

		public static string levelup_rewardsBg = "menuLevelUp/levelup_rewardsBg.png";

		public static string levelup_spark_01 = "menuLevelUp/levelup_spark_01.png";

		public static string levelup_spark_02 = "menuLevelUp/levelup_spark_02.png";
	}
}
