namespace Game
{
	/// <summary>
	/// A row of the outfits' "RenderData" table: the offset, turn and scale of an outfit's 3D
	/// preview in the shop's bundle and in the outfit pop-up (scales in percent).
	/// </summary>
	public class OutfitRenderData
	{
		public string OutfitID { get; set; }

		public float PositionX { get; set; }

		public float PositionY { get; set; }

		public float Scale { get; set; } = 100f;

		public float RotationY { get; set; }

		public float PopupPositionX { get; set; }

		public float PopupPositionY { get; set; }

		public float PopupScale { get; set; } = 100f;

		public float PopupRotationY { get; set; }
	}
}
