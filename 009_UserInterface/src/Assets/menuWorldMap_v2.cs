/*
 * Lists the relative image paths for the second world map screen under the folder menuWorldMap_v2.
 * The folder name is different from menuWorldMap, so images with the same name in the two classes
 * are still separate files. Each value is the folder, the field name and .png. Numbered series,
 * element-free node states and popup images are all stored as separate fields. Code that builds a
 * name from an index must use the same zero padding and suffixes. These are public static strings,
 * not const, so a reassignment anywhere changes the path for every later reader.
 */
namespace UserInterface.Assets{
    public class menuWorldMap_v2{
        /// <summary>
        /// The boost button has only one image, with no on or off variant, unlike the premium
        /// button below.
        /// </summary>
        public static string boostButton = "menuWorldMap_v2/boostButton.png";

        /// <summary>
        /// There are seven chapter maps, numbered 01 to 07 with two-digit padding. For example,
        /// chapter 4 gives map_chapter_04, and chapter 8 has no path here.
        /// </summary>
        public static string map_chapter_01 = "menuWorldMap_v2/map_chapter_01.png";

        public static string map_chapter_02 = "menuWorldMap_v2/map_chapter_02.png";

        public static string map_chapter_03 = "menuWorldMap_v2/map_chapter_03.png";

        public static string map_chapter_04 = "menuWorldMap_v2/map_chapter_04.png";

        public static string map_chapter_05 = "menuWorldMap_v2/map_chapter_05.png";

        public static string map_chapter_06 = "menuWorldMap_v2/map_chapter_06.png";

        public static string map_chapter_07 = "menuWorldMap_v2/map_chapter_07.png";

        /// <summary>
        /// The premium button has a bare name for the active state and an _off variant for the
        /// inactive one. The caller chooses between them.
        /// </summary>
        public static string mobaPremiumButton = "menuWorldMap_v2/mobaPremiumButton.png";

        public static string mobaPremiumButton_off = "menuWorldMap_v2/mobaPremiumButton_off.png";

        /// <summary>
        /// The node base has three states: the bare name, _completed and _off. Each state is a
        /// separate file.
        /// </summary>
        public static string node_base = "menuWorldMap_v2/node_base.png";

        public static string node_base_completed = "menuWorldMap_v2/node_base_completed.png";

        public static string node_base_off = "menuWorldMap_v2/node_base_off.png";

        /// <summary>
        /// The blue node has a bare name and an _off variant. The purple node further down has only
        /// a bare name.
        /// </summary>
        public static string node_blue = "menuWorldMap_v2/node_blue.png";

        public static string node_blue_off = "menuWorldMap_v2/node_blue_off.png";

        public static string node_boss = "menuWorldMap_v2/node_boss.png";

        /// <summary>
        /// The mission nodes run from 01 to 14 with two-digit zero padding. For example, index 9
        /// gives node_mission_09 and index 10 gives node_mission_10. Index 15 has no file, so code
        /// that builds names must stay within this range.
        /// </summary>
        public static string node_mission_01 = "menuWorldMap_v2/node_mission_01.png";

        public static string node_mission_02 = "menuWorldMap_v2/node_mission_02.png";

        public static string node_mission_03 = "menuWorldMap_v2/node_mission_03.png";

        public static string node_mission_04 = "menuWorldMap_v2/node_mission_04.png";

        public static string node_mission_05 = "menuWorldMap_v2/node_mission_05.png";

        public static string node_mission_06 = "menuWorldMap_v2/node_mission_06.png";

        public static string node_mission_07 = "menuWorldMap_v2/node_mission_07.png";

        public static string node_mission_08 = "menuWorldMap_v2/node_mission_08.png";

        public static string node_mission_09 = "menuWorldMap_v2/node_mission_09.png";

        public static string node_mission_10 = "menuWorldMap_v2/node_mission_10.png";

        public static string node_mission_11 = "menuWorldMap_v2/node_mission_11.png";

        public static string node_mission_12 = "menuWorldMap_v2/node_mission_12.png";

        public static string node_mission_13 = "menuWorldMap_v2/node_mission_13.png";

        public static string node_mission_14 = "menuWorldMap_v2/node_mission_14.png";

        public static string node_purple = "menuWorldMap_v2/node_purple.png";

        /// <summary>
        /// The pathOff and pathOn sets each have three images: the bare name, _02 and _03. The bare
        /// name stands for the first, so index 1 gives pathOff, 2 gives pathOff_02 and 3 gives
        /// pathOff_03.
        /// </summary>
        public static string pathOff = "menuWorldMap_v2/pathOff.png";

        public static string pathOff_02 = "menuWorldMap_v2/pathOff_02.png";

        public static string pathOff_03 = "menuWorldMap_v2/pathOff_03.png";

        /// <summary>
        /// The pathOn names use the same bare, _02 and _03 pattern as pathOff. An on and off pair
        /// shares the same index.
        /// </summary>
        public static string pathOn = "menuWorldMap_v2/pathOn.png";

        public static string pathOn_02 = "menuWorldMap_v2/pathOn_02.png";

        public static string pathOn_03 = "menuWorldMap_v2/pathOn_03.png";

        /// <summary>
        /// The champion background has a second file for its separators, which sits beside it with
        /// a longer name.
        /// </summary>
        public static string worldmap_bg_champion = "menuWorldMap_v2/worldmap_bg_champion.png";

        public static string worldmap_bg_champion_separators = "menuWorldMap_v2/worldmap_bg_champion_separators.png";

        /// <summary>
        /// The popup has a base background and an _extended version. Both are full files rather
        /// than parts of one image.
        /// </summary>
        public static string worldmap_bg_popup = "menuWorldMap_v2/worldmap_bg_popup.png";

        public static string worldmap_bg_popup_extended = "menuWorldMap_v2/worldmap_bg_popup_extended.png";

        /// <summary>
        /// Every popup illustration is named worldmap_bg_popup_img_ followed by one subject. The
        /// subject part is spelled exactly as the file is, so a name built from a subject must
        /// match that spelling.
        /// </summary>
        public static string worldmap_bg_popup_img_ancientTemple = "menuWorldMap_v2/worldmap_bg_popup_img_ancientTemple.png";

        public static string worldmap_bg_popup_img_asynch = "menuWorldMap_v2/worldmap_bg_popup_img_asynch.png";

        public static string worldmap_bg_popup_img_blitzColeseum = "menuWorldMap_v2/worldmap_bg_popup_img_blitzColeseum.png";

        public static string worldmap_bg_popup_img_bullDemon = "menuWorldMap_v2/worldmap_bg_popup_img_bullDemon.png";

        public static string worldmap_bg_popup_img_championEvent = "menuWorldMap_v2/worldmap_bg_popup_img_championEvent.png";

        public static string worldmap_bg_popup_img_coralKingdom = "menuWorldMap_v2/worldmap_bg_popup_img_coralKingdom.png";

        public static string worldmap_bg_popup_img_cyberSpider = "menuWorldMap_v2/worldmap_bg_popup_img_cyberSpider.png";

        public static string worldmap_bg_popup_img_dragonSanctuary = "menuWorldMap_v2/worldmap_bg_popup_img_dragonSanctuary.png";

        public static string worldmap_bg_popup_img_elderDrake = "menuWorldMap_v2/worldmap_bg_popup_img_elderDrake.png";

        public static string worldmap_bg_popup_img_junkYard = "menuWorldMap_v2/worldmap_bg_popup_img_junkYard.png";

        public static string worldmap_bg_popup_img_leviathanHunt = "menuWorldMap_v2/worldmap_bg_popup_img_leviathanHunt.png";

        public static string worldmap_bg_popup_img_mobaMission = "menuWorldMap_v2/worldmap_bg_popup_img_mobaMission.png";

        public static string worldmap_bg_popup_img_xinkashiSkyway = "menuWorldMap_v2/worldmap_bg_popup_img_xinkashiSkyway.png";

        /// <summary>
        /// The popup title background is separate from worldmap_title_bg further down. The two
        /// names differ only by popup_, so they are easy to mix up.
        /// </summary>
        public static string worldmap_bg_popup_titleBg = "menuWorldMap_v2/worldmap_bg_popup_titleBg.png";

        public static string worldmap_btn_blitz = "menuWorldMap_v2/worldmap_btn_blitz.png";

        public static string worldmap_btn_close = "menuWorldMap_v2/worldmap_btn_close.png";

        /// <summary>
        /// The difficulty buttons are easy, hard, nightmare and normal, in alphabetical order here
        /// rather than by difficulty. Code must look them up by name, not by position.
        /// </summary>
        public static string worldmap_btn_difficulty_easy = "menuWorldMap_v2/worldmap_btn_difficulty_easy.png";

        public static string worldmap_btn_difficulty_hard = "menuWorldMap_v2/worldmap_btn_difficulty_hard.png";

        public static string worldmap_btn_difficulty_nightmare = "menuWorldMap_v2/worldmap_btn_difficulty_nightmare.png";

        public static string worldmap_btn_difficulty_normal = "menuWorldMap_v2/worldmap_btn_difficulty_normal.png";

        /// <summary>
        /// The empty button is a separate file from the labelled worldmap_btn_ images.
        /// </summary>
        public static string worldmap_btn_empty = "menuWorldMap_v2/worldmap_btn_empty.png";

        public static string worldmap_btn_raid = "menuWorldMap_v2/worldmap_btn_raid.png";

        public static string worldmap_icon_boss_portrait = "menuWorldMap_v2/worldmap_icon_boss_portrait.png";

        public static string worldmap_icon_gameModes_locked = "menuWorldMap_v2/worldmap_icon_gameModes_locked.png";

        /// <summary>
        /// The node icons are named worldmap_icon_nodes_ followed by one subject. Bracer, chest,
        /// hands, head, neck and shoulder each have a bare name.
        /// </summary>
        public static string worldmap_icon_nodes_bracer = "menuWorldMap_v2/worldmap_icon_nodes_bracer.png";

        public static string worldmap_icon_nodes_chest = "menuWorldMap_v2/worldmap_icon_nodes_chest.png";

        /// <summary>
        /// The locked and unlocked chests each have three images: the bare name, _02 and _03. For
        /// example, the third unlocked chest is worldmap_icon_nodes_chest_unlocked_03.
        /// </summary>
        public static string worldmap_icon_nodes_chest_locked = "menuWorldMap_v2/worldmap_icon_nodes_chest_locked.png";

        public static string worldmap_icon_nodes_chest_locked_02 = "menuWorldMap_v2/worldmap_icon_nodes_chest_locked_02.png";

        public static string worldmap_icon_nodes_chest_locked_03 = "menuWorldMap_v2/worldmap_icon_nodes_chest_locked_03.png";

        public static string worldmap_icon_nodes_chest_unlocked = "menuWorldMap_v2/worldmap_icon_nodes_chest_unlocked.png";

        public static string worldmap_icon_nodes_chest_unlocked_02 = "menuWorldMap_v2/worldmap_icon_nodes_chest_unlocked_02.png";

        public static string worldmap_icon_nodes_chest_unlocked_03 = "menuWorldMap_v2/worldmap_icon_nodes_chest_unlocked_03.png";

        /// <summary>
        /// Hands, head, neck and shoulder each have one image only, unlike the chest set.
        /// </summary>
        public static string worldmap_icon_nodes_hands = "menuWorldMap_v2/worldmap_icon_nodes_hands.png";

        public static string worldmap_icon_nodes_head = "menuWorldMap_v2/worldmap_icon_nodes_head.png";

        public static string worldmap_icon_nodes_neck = "menuWorldMap_v2/worldmap_icon_nodes_neck.png";

        public static string worldmap_icon_nodes_shoulder = "menuWorldMap_v2/worldmap_icon_nodes_shoulder.png";

        /// <summary>
        /// The locked tab icon is a different file from worldmap_icon_gameModes_locked above, even
        /// though both show a locked state.
        /// </summary>
        public static string worldmap_icon_tabs_locked = "menuWorldMap_v2/worldmap_icon_tabs_locked.png";

        public static string worldmap_set_separator_button = "menuWorldMap_v2/worldmap_set_separator_button.png";

        /// <summary>
        /// The title background and the title decoration are two separate files that are used for
        /// the title area.
        /// </summary>
        public static string worldmap_title_bg = "menuWorldMap_v2/worldmap_title_bg.png";

        public static string worldmap_title_decoration = "menuWorldMap_v2/worldmap_title_decoration.png";
    }
}
