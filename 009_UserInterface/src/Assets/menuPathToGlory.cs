/*
 * Lists thirty PNG images in the menuPathToGlory folder as public static string paths, each field
 * named after its file without the extension. Names fall into groups by prefix: two path_frame
 * images, six path_goals images, ten path_img images, four path_mission_frame images and eight
 * path_mission_img images. The fields are static and not readonly, so reassigning one changes it
 * for every later reader.
 */
namespace UserInterface.Assets
{
	public class menuPathToGlory
	{
		public menuPathToGlory()
		{
		}

		public static string path_frame_milestone = "menuPathToGlory/path_frame_milestone.png";

		public static string path_frame_reward = "menuPathToGlory/path_frame_reward.png";

		public static string path_goals_frame_drake = "menuPathToGlory/path_goals_frame_drake.png";

		public static string path_goals_frame_mission = "menuPathToGlory/path_goals_frame_mission.png";

		public static string path_goals_frame_reward = "menuPathToGlory/path_goals_frame_reward.png";

		/// <summary>
		/// Completed variant of path_goals_frame_reward; the separator that follows is a further
		/// separate file sharing the same prefix.
		/// </summary>
		public static string path_goals_frame_reward_completed = "menuPathToGlory/path_goals_frame_reward_completed.png";

		public static string path_goals_frame_reward_separator = "menuPathToGlory/path_goals_frame_reward_separator.png";

		public static string path_goals_icon_completed = "menuPathToGlory/path_goals_icon_completed.png";

		public static string path_img_archangel = "menuPathToGlory/path_img_archangel.png";

		public static string path_img_boonsister = "menuPathToGlory/path_img_boonsister.png";

		public static string path_img_crystalPriest = "menuPathToGlory/path_img_crystalPriest.png";

		public static string path_img_debuff = "menuPathToGlory/path_img_debuff.png";

		public static string path_img_drake = "menuPathToGlory/path_img_drake.png";

		public static string path_img_grublin = "menuPathToGlory/path_img_grublin.png";

		public static string path_img_levelup = "menuPathToGlory/path_img_levelup.png";

		public static string path_img_spearman = "menuPathToGlory/path_img_spearman.png";

		/// <summary>
		/// Fire variant of the spearman image; path_img_spearman without a suffix is a different
		/// file.
		/// </summary>
		public static string path_img_spearman_fire = "menuPathToGlory/path_img_spearman_fire.png";

		public static string path_img_timekeeper = "menuPathToGlory/path_img_timekeeper.png";

		/// <summary>
		/// Base mission frame; the background, empty and shadow fields below add a suffix to this
		/// same name.
		/// </summary>
		public static string path_mission_frame = "menuPathToGlory/path_mission_frame.png";

		public static string path_mission_frame_background = "menuPathToGlory/path_mission_frame_background.png";

		public static string path_mission_frame_empty = "menuPathToGlory/path_mission_frame_empty.png";

		public static string path_mission_frame_shadow = "menuPathToGlory/path_mission_frame_shadow.png";

		public static string path_mission_img_ascend = "menuPathToGlory/path_mission_img_ascend.png";

		/// <summary>
		/// path_mission_img_background and path_mission_frame_background are distinct files; the
		/// img and frame parts of the names are what tell them apart.
		/// </summary>
		public static string path_mission_img_background = "menuPathToGlory/path_mission_img_background.png";

		public static string path_mission_img_fusion = "menuPathToGlory/path_mission_img_fusion.png";

		public static string path_mission_img_gear = "menuPathToGlory/path_mission_img_gear.png";

		public static string path_mission_img_missions = "menuPathToGlory/path_mission_img_missions.png";

		public static string path_mission_img_pathToGlory = "menuPathToGlory/path_mission_img_pathToGlory.png";

		public static string path_mission_img_shop = "menuPathToGlory/path_mission_img_shop.png";

		public static string path_mission_img_train = "menuPathToGlory/path_mission_img_train.png";
	}
}
