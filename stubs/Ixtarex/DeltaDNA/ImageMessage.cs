// Stand-in for the analytics SDK (DeltaDNA): an image message an engagement answered with (made only when the
// engagement carries an image); showing it reports the engagement's parameters (nothing is displayed).
using System;
using System.Collections.Generic;

namespace Ixtarex.DeltaDNA
{
	public class ImageMessage
	{
		readonly Engagement engagement;

		ImageMessage(Engagement engagement)
		{
			this.engagement = engagement;
		}

		public event Action<Dictionary<string, object>> OnShow;

		public event Action OnDidReceiveResources;

		public string ResourcesPath { get; private set; }

		public static ImageMessage Create(Engagement engagement)
		{
			return engagement != null && engagement.Parameters.ContainsKey("image") ? new ImageMessage(engagement) : null;
		}

		public void FetchResources(string path)
		{
			ResourcesPath = path;
			OnDidReceiveResources?.Invoke();
		}

		public void Show() => OnShow?.Invoke(engagement.Parameters);
	}
}
