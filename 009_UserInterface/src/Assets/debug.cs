namespace UserInterface.Assets
{
    /// <summary>
    /// This class holds one debug image and lives in its own "debug" folder.
    /// </summary>
    public class debug
    {
		public static string iphoneXloss = "debug/iphoneXloss.png";
    }
}
