/*
 * Maps the friends-menu images to relative paths. Each value is menuFriends/ followed by the field
 * name and .png. A field therefore names its file exactly, and renaming a field does not rename
 * the file it points to.
 */
namespace UserInterface.Assets{
    public class menuFriends{
        public static string friends_addFriends_separator = "menuFriends/friends_addFriends_separator.png";

        public static string friends_frame = "menuFriends/friends_frame.png";

        /// <summary>
        /// The friends_icon_ paths are separate files for each action, so adding an action needs
        /// both a new image under menuFriends and a new field here.
        /// </summary>
        public static string friends_icon_addFriends = "menuFriends/friends_icon_addFriends.png";

        public static string friends_icon_addGuild = "menuFriends/friends_icon_addGuild.png";

        public static string friends_icon_cancel = "menuFriends/friends_icon_cancel.png";

        public static string friends_icon_gift = "menuFriends/friends_icon_gift.png";

        public static string friends_icon_search = "menuFriends/friends_icon_search.png";

        public static string friends_icon_validate = "menuFriends/friends_icon_validate.png";

        /// <summary>
        /// The patronage_ entries share the menuFriends folder with the friends_ entries, so their
        /// file names must not clash with those.
        /// </summary>
        public static string patronage_bg = "menuFriends/patronage_bg.png";

        public static string patronage_bg_rewards = "menuFriends/patronage_bg_rewards.png";

        public static string patronage_bg_separator = "menuFriends/patronage_bg_separator.png";

        public static string patronage_frame = "menuFriends/patronage_frame.png";
    }
}
