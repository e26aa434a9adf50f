using System;
using System.Threading.Tasks;
using Ixtarex.Logs;

namespace Game
{
	// The profile's members that its pieces 6, 7, 8 and 10 call: the log of failed clean-ups, the
	// dungeon scenario of a boss, the PTR profile switch answered as a request.
	public partial class PlayerProfileComponent
	{
		// A message for the logs kept with the server's (it is not shown to the player).
		void CloudLog(string message)
		{
			this.LogWarning(message);
		}

		// The scenario that the missions give a boss's dungeon (its place among the dungeons);
		// null when the dungeon is not open.
		string BossToScenario(string boss)
		{
			return World.GetGlobalComponent<MissionComponent>()?.GetDungeonScenario(boss);
		}

		// The PTR profile with this alias and private alias is taken on at the client's next
		// start; fails when the server finds no such profile.
		async Task<UserInterfaceRequestResponse> SwitchPtrProfileRequest(string alias, string privateAlias)
		{
			var response = new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
			await PtruSwitchProfileOnClientRestart(alias, privateAlias, x => response = x);
			return response;
		}
	}
}
