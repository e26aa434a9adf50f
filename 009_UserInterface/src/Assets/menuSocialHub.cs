/*
 * Lists the relative image paths for the social hub screen in one class of public static strings.
 * Each path is the folder menuSocialHub, the field name and .png. Variants of one image, such as
 * on and off states or numbered copies, are separate fields, so callers pick the variant
 * themselves. Nothing here loads or checks the files.
 */
namespace UserInterface.Assets{
    public class menuSocialHub{
        /// <summary>
        /// The socialHub_btn_ group holds one path per hub button. Adding a button means adding an
        /// image and a matching field with the same name.
        /// </summary>
        public static string socialHub_btn_activityJournal = "menuSocialHub/socialHub_btn_activityJournal.png";

        public static string socialHub_btn_center = "menuSocialHub/socialHub_btn_center.png";

        public static string socialHub_btn_champions = "menuSocialHub/socialHub_btn_champions.png";

        public static string socialHub_btn_gacha = "menuSocialHub/socialHub_btn_gacha.png";

        /// <summary>
        /// The mission button has two paths, _off and _on. The caller has to choose between them
        /// from its own state, because this class holds no state.
        /// </summary>
        public static string socialHub_btn_mission_off = "menuSocialHub/socialHub_btn_mission_off.png";

        public static string socialHub_btn_mission_on = "menuSocialHub/socialHub_btn_mission_on.png";

        public static string socialHub_btn_multi = "menuSocialHub/socialHub_btn_multi.png";

        public static string socialHub_btn_shop = "menuSocialHub/socialHub_btn_shop.png";

        public static string socialHub_btn_solo = "menuSocialHub/socialHub_btn_solo.png";

        /// <summary>
        /// The buff frame follows the same _off and _on pattern as the mission button, with one
        /// file per state.
        /// </summary>
        public static string socialHub_frame_buff_off = "menuSocialHub/socialHub_frame_buff_off.png";

        public static string socialHub_frame_buff_on = "menuSocialHub/socialHub_frame_buff_on.png";

        public static string socialHub_frame_chat = "menuSocialHub/socialHub_frame_chat.png";

        public static string socialHub_frame_goto_center = "menuSocialHub/socialHub_frame_goto_center.png";

        public static string socialHub_frame_hall = "menuSocialHub/socialHub_frame_hall.png";

        public static string socialHub_frame_missions = "menuSocialHub/socialHub_frame_missions.png";

        /// <summary>
        /// The _02 file is a second missions frame stored beside the unnumbered one. The unnumbered
        /// name has no _01 suffix, so a numbered lookup cannot reach it.
        /// </summary>
        public static string socialHub_frame_missions_02 = "menuSocialHub/socialHub_frame_missions_02.png";

        public static string socialHub_frame_offers = "menuSocialHub/socialHub_frame_offers.png";

        /// <summary>
        /// The pack frames end in 01. The numbering lives in the file names, so a second pack would
        /// need its own file and field.
        /// </summary>
        public static string socialHub_frame_offers_intermediatePack01 = "menuSocialHub/socialHub_frame_offers_intermediatePack01.png";

        public static string socialHub_frame_offers_starterPack01 = "menuSocialHub/socialHub_frame_offers_starterPack01.png";

        public static string socialHub_frame_promo = "menuSocialHub/socialHub_frame_promo.png";

        public static string socialHub_frame_socialBar = "menuSocialHub/socialHub_frame_socialBar.png";

        public static string socialHub_frame_soloPvp = "menuSocialHub/socialHub_frame_soloPvp.png";

        public static string socialHub_frame_text = "menuSocialHub/socialHub_frame_text.png";

        public static string socialHub_frame_title_promo = "menuSocialHub/socialHub_frame_title_promo.png";

        /// <summary>
        /// The socialHub_icon_ paths run from here to the end. Some of them share a subject with a
        /// frame or button path, but each one is a separate file.
        /// </summary>
        public static string socialHub_icon_activityJournal = "menuSocialHub/socialHub_icon_activityJournal.png";

        public static string socialHub_icon_chat = "menuSocialHub/socialHub_icon_chat.png";

        /// <summary>
        /// The chat icon has a bare version and an _02 version. Code that builds names from an
        /// index treats index 1 as the bare name.
        /// </summary>
        public static string socialHub_icon_chat_02 = "menuSocialHub/socialHub_icon_chat_02.png";

        public static string socialHub_icon_friends = "menuSocialHub/socialHub_icon_friends.png";

        public static string socialHub_icon_guild = "menuSocialHub/socialHub_icon_guild.png";

        public static string socialHub_icon_mailbox = "menuSocialHub/socialHub_icon_mailbox.png";

        /// <summary>
        /// Five npc icons follow: friends, gacha, multiplayer, ranking and solo. Each one sits
        /// beside a non-npc path for the same subject.
        /// </summary>
        public static string socialHub_icon_npc_friends = "menuSocialHub/socialHub_icon_npc_friends.png";

        public static string socialHub_icon_npc_gacha = "menuSocialHub/socialHub_icon_npc_gacha.png";

        public static string socialHub_icon_npc_multiplayer = "menuSocialHub/socialHub_icon_npc_multiplayer.png";

        public static string socialHub_icon_npc_ranking = "menuSocialHub/socialHub_icon_npc_ranking.png";

        public static string socialHub_icon_npc_solo = "menuSocialHub/socialHub_icon_npc_solo.png";

        /// <summary>
        /// The ranking icon is a different file from socialHub_icon_npc_ranking. Swapping one field
        /// for the other changes the image that is shown.
        /// </summary>
        public static string socialHub_icon_ranking = "menuSocialHub/socialHub_icon_ranking.png";

        public static string socialHub_icon_registration = "menuSocialHub/socialHub_icon_registration.png";
    }
}
