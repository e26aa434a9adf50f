using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// One row of the loading hints table: a hint's kind, title, images and its rows of subtitle,
	/// text and image.
	/// </summary>
	public class LoadingHintData
	{
		public string Id { get; set; }

		public LoadingHintType Type { get; set; }

		public string TitleStrId { get; set; }

		public string Image1 { get; set; }

		public string Image2 { get; set; }

		public string Image3 { get; set; }

		public List<string> SubTitles { get; set; } = new List<string>();

		public List<string> Texts { get; set; } = new List<string>();

		public List<string> ImagePaths { get; set; } = new List<string>();
	}
}
