/*
 * Holds strength display settings: whether to use an adjective and a minimum quality to show.
 */
namespace Game
{
	public class StrengthData
	{
		public bool UseAdjective { get; set; }

		/// <summary>
		/// Write-only: values below 6 are cast straight to QualityType and 6 or more become 0. So 3
		/// gives (QualityType)3 and 7 gives 0, while negatives pass through the cast unchanged.
		/// </summary>
		public int MinShownQuality {
			set { MinShownQualityType = (QualityType)(value < 6 ? value : 0); }
		}

		public QualityType MinShownQualityType { get; set; }
	}
}
