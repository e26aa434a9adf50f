namespace Game
{
	/// <summary>
	/// One row of the censored loading hint images: the image shown in place of OriginalPath.
	/// </summary>
	public class LoadingHintCensoredData
	{
		public string OriginalPath { get; set; }

		public string CensoredPath { get; set; }
	}
}
