/*
 * Maps each chat-menu image to its relative path as a public static string. Every value is the
 * folder name menuChat, a slash, the field name and .png. These are static fields, not const, so
 * any code that reassigns one changes the path for every later reader.
 */
namespace UserInterface.Assets{
    public class menuChat{
        public static string chat_background = "menuChat/chat_background.png";

        public static string chat_banner = "menuChat/chat_banner.png";

        public static string chat_bottom = "menuChat/chat_bottom.png";

        public static string chat_icon_notice = "menuChat/chat_icon_notice.png";

        public static string chat_icon_war = "menuChat/chat_icon_war.png";

        public static string chat_separator = "menuChat/chat_separator.png";

        /// <summary>
        /// The private_chat_ paths are kept in the same menuChat folder as the chat_ paths, so the
        /// prefix is the only thing that tells the two sets apart.
        /// </summary>
        public static string private_chat_background = "menuChat/private_chat_background.png";

        public static string private_chat_player_frame = "menuChat/private_chat_player_frame.png";

        public static string private_chat_selected = "menuChat/private_chat_selected.png";
    }
}
