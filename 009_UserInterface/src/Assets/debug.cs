namespace UserInterface.Assets
{
    /// <summary>
    /// This class holds the debug images and lives in its own "debug" folder.
    /// </summary>
    public class debug
    {
		public static string iphoneXloss = "debug/iphoneXloss.png";
		public static string MultiplayerMapBoss = "debug/MultiplayerMapBoss.png";
		public static string MultiplayerMapOpponentCastle = "debug/MultiplayerMapOpponentCastle.png";
		public static string MultiplayerMapYourCastle = "debug/MultiplayerMapYourCastle.png";
		public static string MultiplayerMapYourLine = "debug/MultiplayerMapYourLine.png";
		public static string TileSet = "debug/TileSet.png";
    }
}
