/*
 * Gives the relative image paths for the world map screen. It covers boss icons and portraits,
 * champion images, map frames, coloured paths and slot icons. Each value is menuWorldMap/, the
 * field name and .png, so fields and files match one to one. Element and state variants are stored
 * as separate fields and are not computed. A caller that builds a name from an element or a number
 * must follow the same suffixes exactly, or it will refer to a file with no field here.
 */
namespace UserInterface.Assets{
    public class menuWorldMap{
        public static string boss_bg_events = "menuWorldMap/boss_bg_events.png";

        public static string boss_event_separator = "menuWorldMap/boss_event_separator.png";

        /// <summary>
        /// The boss_icon_ paths cover five elements: dark, fire, light, nature and water. There is
        /// no neutral icon, so a neutral boss has no icon path in this class.
        /// </summary>
        public static string boss_icon_dark = "menuWorldMap/boss_icon_dark.png";

        public static string boss_icon_fire = "menuWorldMap/boss_icon_fire.png";

        public static string boss_icon_light = "menuWorldMap/boss_icon_light.png";

        public static string boss_icon_nature = "menuWorldMap/boss_icon_nature.png";

        public static string boss_icon_water = "menuWorldMap/boss_icon_water.png";

        /// <summary>
        /// The bulldemon images come in six versions: the same five elements as the icons plus
        /// neutral. Joining boss_img_bulldemon_ with the element gives the name, for example fire
        /// gives boss_img_bulldemon_fire.
        /// </summary>
        public static string boss_img_bulldemon_dark = "menuWorldMap/boss_img_bulldemon_dark.png";

        public static string boss_img_bulldemon_fire = "menuWorldMap/boss_img_bulldemon_fire.png";

        public static string boss_img_bulldemon_light = "menuWorldMap/boss_img_bulldemon_light.png";

        public static string boss_img_bulldemon_nature = "menuWorldMap/boss_img_bulldemon_nature.png";

        public static string boss_img_bulldemon_neutral = "menuWorldMap/boss_img_bulldemon_neutral.png";

        public static string boss_img_bulldemon_water = "menuWorldMap/boss_img_bulldemon_water.png";

        /// <summary>
        /// The boss_img_ entries after the bulldemon set carry no element suffix, so each of these
        /// bosses has one image only.
        /// </summary>
        public static string boss_img_dragon = "menuWorldMap/boss_img_dragon.png";

        public static string boss_img_maikyo = "menuWorldMap/boss_img_maikyo.png";

        /// <summary>
        /// The _chinese maikyo image is its own file next to the plain one. The caller has to
        /// choose which of the two to use.
        /// </summary>
        public static string boss_img_maikyo_chinese = "menuWorldMap/boss_img_maikyo_chinese.png";

        public static string boss_img_outer = "menuWorldMap/boss_img_outer.png";

        public static string boss_img_spider = "menuWorldMap/boss_img_spider.png";

        public static string boss_img_vampire = "menuWorldMap/boss_img_vampire.png";

        public static string champion_img_archerGirl_dark = "menuWorldMap/champion_img_archerGirl_dark.png";

        /// <summary>
        /// The archerGirl image has a _chinese copy, like maikyo. The other champion images have no
        /// such copy.
        /// </summary>
        public static string champion_img_archerGirl_dark_chinese = "menuWorldMap/champion_img_archerGirl_dark_chinese.png";

        /// <summary>
        /// Champion images are named champion_img_ followed by the champion, an underscore and one
        /// element, so each champion here has exactly one element variant.
        /// </summary>
        public static string champion_img_basilisk_fire = "menuWorldMap/champion_img_basilisk_fire.png";

        public static string champion_img_psychomancer_water = "menuWorldMap/champion_img_psychomancer_water.png";

        public static string champion_img_raptor_nature = "menuWorldMap/champion_img_raptor_nature.png";

        public static string frame_rewards = "menuWorldMap/frame_rewards.png";

        public static string worldMap_frame_border = "menuWorldMap/worldMap_frame_border.png";

        public static string worldMap_frame_boss = "menuWorldMap/worldMap_frame_boss.png";

        public static string worldMap_icon_lore = "menuWorldMap/worldMap_icon_lore.png";

        public static string worldMap_img_collectorsPit = "menuWorldMap/worldMap_img_collectorsPit.png";

        public static string worldMap_mission_frame = "menuWorldMap/worldMap_mission_frame.png";

        /// <summary>
        /// The blue path has three files: the plain path, a _boss variant and a _boss_locked
        /// variant.
        /// </summary>
        public static string worldMap_path_blue = "menuWorldMap/worldMap_path_blue.png";

        public static string worldMap_path_blue_boss = "menuWorldMap/worldMap_path_blue_boss.png";

        public static string worldMap_path_blue_boss_locked = "menuWorldMap/worldMap_path_blue_boss_locked.png";

        public static string worldMap_path_glow = "menuWorldMap/worldMap_path_glow.png";

        public static string worldMap_path_icon_lock = "menuWorldMap/worldMap_path_icon_lock.png";

        /// <summary>
        /// The slot icons are numbered 01 to 06 with two-digit zero padding. For example, slot 3
        /// gives worldMap_path_icon_slot_03, and slot 7 has no path here.
        /// </summary>
        public static string worldMap_path_icon_slot_01 = "menuWorldMap/worldMap_path_icon_slot_01.png";

        public static string worldMap_path_icon_slot_02 = "menuWorldMap/worldMap_path_icon_slot_02.png";

        public static string worldMap_path_icon_slot_03 = "menuWorldMap/worldMap_path_icon_slot_03.png";

        public static string worldMap_path_icon_slot_04 = "menuWorldMap/worldMap_path_icon_slot_04.png";

        public static string worldMap_path_icon_slot_05 = "menuWorldMap/worldMap_path_icon_slot_05.png";

        public static string worldMap_path_icon_slot_06 = "menuWorldMap/worldMap_path_icon_slot_06.png";

        /// <summary>
        /// The orange path has a plain and a _boss variant but no _boss_locked variant. Code that
        /// mirrors the blue set cannot ask for a locked orange boss path.
        /// </summary>
        public static string worldMap_path_orange = "menuWorldMap/worldMap_path_orange.png";

        public static string worldMap_path_orange_boss = "menuWorldMap/worldMap_path_orange_boss.png";

        /// <summary>
        /// The separator comes as a bare name and an _02 version. The bare name stands for the
        /// first one.
        /// </summary>
        public static string worldMap_separator = "menuWorldMap/worldMap_separator.png";

        public static string worldMap_separator_02 = "menuWorldMap/worldMap_separator_02.png";
    }
}
