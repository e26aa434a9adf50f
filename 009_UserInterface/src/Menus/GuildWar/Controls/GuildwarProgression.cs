using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.GuildWar.Controls
{
	/// <summary>
	/// The guild war hub's matchup bar: the opposing guild's health (HP, 0 to 1) as a bar with a
	/// mark at the threshold that defeats it (ThresholdHP), and the time left in the matchup.
	/// </summary>
	public class GuildwarProgression : Sprite
	{
		private BitmapBase mc_hpFull;
		private BitmapBase mc_limit;
		private float _hp = 1f;
		private float _thresholdHP;

		public TimerText RemainingTimeAssets { get; private set; }

		public float HP
		{
			get { return _hp; }
			set
			{
				_hp = value < 0f ? 0f : (value > 1f ? 1f : value);
				mc_hpFull.ScaleX = _hp;
			}
		}

		public float ThresholdHP
		{
			get { return _thresholdHP; }
			set
			{
				_thresholdHP = value;
				mc_limit.X = mc_hpFull.X + BarWidth * value;
			}
		}

		/// <summary>
		/// Sets the time left and starts counting it down.
		/// </summary>
		public Time RemainingTime
		{
			get { return RemainingTimeAssets.Timer; }
			set
			{
				RemainingTimeAssets.Timer = value;
				RemainingTimeAssets.StartTimer();
			}
		}

		private float BarWidth => mc_hpFull.Width / (mc_hpFull.ScaleX == 0f ? 1f : mc_hpFull.ScaleX);

		public GuildwarProgression()
		{
			AddChild(new BitmapBase(Assets.menuGuildwars.guildwars_hub_hpBar_empty) { Name = "mc_hpEmpty" });
			mc_hpFull = new BitmapBase(Assets.menuGuildwars.guildwars_hub_hpBar_full) { Name = "mc_hpFull" };
			AddChild(mc_hpFull);
			mc_limit = new BitmapBase(Assets.menuGuildwars.guildwars_hub_hpBar_icon_limit) { Name = "mc_limit" };
			AddChild(mc_limit);
			AddChild(new BitmapBase(Assets.menuGuildwars.guildwars_hub_frame_timer) { Name = "mc_timerFrame", Y = 70f });
			RemainingTimeAssets = new TimerText { Name = "mc_remainingTime", X = 30f, Y = 80f };
			AddChild(RemainingTimeAssets);
		}
	}
}
