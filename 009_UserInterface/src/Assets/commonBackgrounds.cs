/*
 * Holds the relative image paths of the shared notification backgrounds and the notification arrow
 * icon as static strings, so callers name each texture by field instead of repeating its path.
 */
namespace UserInterface.Assets 
{
	public class commonBackgrounds
	{
		public commonBackgrounds(){}
				
		public static string background_notification = "commonBackgrounds/background_notification.png";
		public static string background_notification_attack = "commonBackgrounds/background_notification_attack.png";
		public static string background_notification_attack_empty = "commonBackgrounds/background_notification_attack_empty.png";
		public static string background_notification_attack_separated = "commonBackgrounds/background_notification_attack_separated.png";
		public static string background_notification_big = "commonBackgrounds/background_notification_big.png";
		public static string icon_notification_arrow = "commonBackgrounds/icon_notification_arrow.png";
	}
}
