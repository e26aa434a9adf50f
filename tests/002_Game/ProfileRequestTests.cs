using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Game
{
	public class ProfileRequestTests
	{
		// Selling a piece on the server takes it out of the profile and pays its price, by its
		// star and rarity, from the gear tables; a piece the profile does not hold sells for nothing.
		[Fact]
		public async Task SellingGearOnTheServerPaysItsPriceAndTakesItAway()
		{
			new Database("Design/Gear.xlsx").AddTable("SellPrices", new[] { "Star", "Rarity", "Currency", "Amount" },
				new[] { new object[] { "3", "Rare", "Soft", "250" }, new object[] { "3", "Magic", "Soft", "90" } });
			using var online = new OnlineServer.Server().Start();
			World world = GameWorld.Create(online);
			world.IsServer = true;
			var profile = world.Root.AddGameObject("Profile").AddComponent<PlayerProfileComponent>();
			var gear = new GearInstance { Star = 2, RarityType = Rarity.Type.Rare, MainStats = new MainStats(GearStatsType.Attack_Flat, 10f) };
			profile.AddGear(gear);

			var done = new TaskCompletionSource<UserInterfaceRequestResponse>();
			profile.SellGear(gear.Instance, done.SetResult);
			Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, (await done.Task).Status);
			Assert.Null(profile.GetGear(gear.Instance));
			Assert.Equal(250, profile.GetCurrencyAmount("Soft"));

			var again = await profile.SellGear(CancellationToken.None, gear.Instance);
			Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, again.Status);
			Assert.Equal(250, profile.GetCurrencyAmount("Soft"));
		}
	}
}
