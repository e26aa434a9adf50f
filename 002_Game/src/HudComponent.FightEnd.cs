using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// The fight's end as the HUD shows it: the level's victory rule ends the fight, a mission under
	/// way ends on the server (energy spent, rewards given), and its answer goes to the result screen
	/// with the guild war's rounds as they ended.
	/// </summary>
	public partial class HudComponent
	{
		/// <summary>
		/// The guild war fight's rounds as they ended, in order: won or lost (a round ends when one
		/// side runs out of lives).
		/// </summary>
		public List<bool> GuildWarRoundResults { get; } = new List<bool>();

		public override void OnStart()
		{
			base.OnStart();
			World.AddHandler<GuildWarSpawnerComponent.AnyOutOfLivesEventArgs>(GuildWarSpawnerComponent.AnyOutOfLivesEvent, OnGuildWarRoundOver);
		}

		public override void OnStop()
		{
			World.RemoveHandler<GuildWarSpawnerComponent.AnyOutOfLivesEventArgs>(GuildWarSpawnerComponent.AnyOutOfLivesEvent, OnGuildWarRoundOver);
			base.OnStop();
		}

		void OnGuildWarRoundOver(IRoutedEventNode sender, GuildWarSpawnerComponent.AnyOutOfLivesEventArgs e)
		{
			// A fight after a shown result starts its rounds afresh.
			if (ShownResult != null)
			{
				GuildWarRoundResults.Clear();
				ShownResult = null;
			}
			// The side out of lives lost the round.
			GuildWarRoundResults.Add(!e.GuildWarSpawner.Faction.IsAllyWithPlayer());
		}

		/// <summary>
		/// The level's victory rule ended the fight (given up: lost). A mission under way ends on the
		/// server first; its answer (a timeout, an event that ended meanwhile) is what the HUD shows.
		/// </summary>
		internal void OnFightOver(bool won, bool playAnimation)
		{
			MissionResult.Status status = won ? MissionResult.Status.Success : MissionResult.Status.Fail;
			PlayerProfileComponent profile = World.GetProfile();
			if (profile?.PreMissionState == null || profile.PreMissionState.Cleared)
			{
				ShowResultScreen(status, playAnimation);
				return;
			}
			var args = new EndMissionArgs { Status = status, PlayAnimation = playAnimation, TutoFailId = string.Empty, GuildWarRoundResults = new List<bool>(GuildWarRoundResults) };
			MoreAsync.FireAndForgetTask(profile.EndMission(args, CancellationToken, result =>
				ShowResultScreen(result.StatusCode == MissionResult.Status.Success ? status : result.StatusCode, playAnimation)));
		}
	}
}
