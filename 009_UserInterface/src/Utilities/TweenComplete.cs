namespace UserInterface.Utilities
{
	/// <summary>A callback told when a tween ends.</summary>
	public delegate void TweenComplete(ITween tween);
}
