namespace Ixtarex.Engine
{
	/// <summary>
	/// How a clan operation of the clan component ended. Success is 0, as the game's results
	/// (the game casts one into the other).
	/// </summary>
	public enum ClanOperationResult
	{
		Success,
		Valid,
		OK,
		CachedClan,
		Cancelled,
		Error,
	}
}
