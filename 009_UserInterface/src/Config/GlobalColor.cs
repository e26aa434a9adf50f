namespace UserInterface.Config
{
	/// <summary>The plain colours the screens draw and write with (RGB; the art's exact tints are not in this build).</summary>
	public enum GlobalColor : uint
	{
		White = 0xFFFFFF,
		Grey = 0x8C8C8C,
		Red = 0xFF0000
	}
}
