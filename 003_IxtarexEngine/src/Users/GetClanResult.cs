using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A clan that the clan component read, and whether it came from the service or the cache.
	/// </summary>
	public class GetClanResult
	{
		public Clan Clan { get; }

		public ClanOperationResult Result { get; }

		public GetClanResult(Clan clan, ClanOperationResult result)
		{
			Clan = clan;
			Result = result;
		}
	}
}
