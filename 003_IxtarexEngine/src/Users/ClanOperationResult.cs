namespace Ixtarex.Engine
{
	/// <summary>
	/// How a clan operation of the clan component ended.
	/// </summary>
	public enum ClanOperationResult
	{
		Valid,
		Success,
		OK,
		CachedClan,
		Cancelled,
		Error,
	}
}
