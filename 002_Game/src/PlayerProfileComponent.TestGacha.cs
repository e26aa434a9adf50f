using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Util;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The gachas the debug's gacha simulation lists: the ones the player sees, which
		/// TestGachaRequest rolls.
		/// </summary>
		public List<GachaData> GeAllGachas()
		{
			return VisibleGachas.ToList();
		}

		/// <summary>
		/// Rolls the gacha this many times without giving anything (TestGachaRequest) and hands the
		/// heroes it would have given to the callback.
		/// </summary>
		public void TestGacha(string gachaId, int count, Action<GachaTest> callback)
		{
			MoreAsync.FireAndForgetTask(TestGachaTask(gachaId, count, callback));
		}

		async Task TestGachaTask(string gachaId, int count, Action<GachaTest> callback)
		{
			GachaTest result = await TestGachaRequest(World.CancellationToken, gachaId, count);
			callback?.Invoke(result);
		}
	}
}
