using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Menus.Guild.Controls
{
	/// <summary>
	/// GuildInfo's upgrade tab: the guild's stat bonuses at its level and at the next one, the
	/// guild bank, and the upgrade button priced at the level's increase cost in guild bank money.
	/// GuildInfo fills the two lists and handles the buttons.
	/// </summary>
	public class GuildInfoTabStats : Sprite
	{
		private TextBase tf_level;
		private TextBase tf_nextLevel;
		private TextBase tf_bank;

		public ListBase GuildStatList { get; private set; }
		public ListBase GuildUpgradedStatList { get; private set; }
		public PurchaseButton UpgradeButton { get; private set; }
		public SimpleButton UpgradeHintButton { get; private set; }

		public GuildInfoTabStats()
		{
			AddChild(new BitmapBase(menuGuild.guild_upgrade_frame) { Name = "mc_frame", X = 60f, Y = 40f });
			tf_level = GuildTabText.Create("tf_level", 120f, 70f, 600f, 50);
			AddChild(tf_level);
			GuildStatList = StatList("list_stats", 120f);
			AddChild(new BitmapBase(menuGuild.guild_upgrade_arrow) { Name = "mc_arrow", X = 880f, Y = 350f });
			tf_nextLevel = GuildTabText.Create("tf_nextLevel", 1020f, 70f, 600f, 50);
			AddChild(tf_nextLevel);
			GuildUpgradedStatList = StatList("list_upgradedStats", 1020f);
			tf_bank = GuildTabText.Create("tf_bank", 120f, 760f, 700f, 45);
			AddChild(tf_bank);
			UpgradeButton = new PurchaseButton { Name = "btn_upgrade", X = 1300f, Y = 760f, CurrencyId = "GuildBankMoney" };
			AddChild(UpgradeButton);
			UpgradeHintButton = new SimpleButton(commonButton.btn_square_small) { Name = "btn_upgradeHint", X = 1750f, Y = 760f };
			AddChild(UpgradeHintButton);
		}

		private ListBase StatList(string name, float x)
		{
			ListBase list = new ListBase
			{
				Name = name,
				X = x,
				Y = 160f,
				CreateItemFunction = (index, args) => new GuildStatItem { Name = "item_" + index, Y = index * 70f }
			};
			AddChild(list);
			return list;
		}

		/// <summary>
		/// Shows the guild's level and the next, its bank, and the cost of the next level; the
		/// upgrade is offered only while a next level is defined.
		/// </summary>
		public void RefreshData(GameClanComponent guildComponent)
		{
			if (guildComponent?.Clan == null)
				return;
			int level = guildComponent.Clan.GetClanLevel();
			tf_level.Text = level.ToString();
			ClanStatsBonusData bonus = guildComponent.GetClanBonusData(level);
			bool canUpgrade = bonus != null && guildComponent.GetClanBonusData(level + 1) != null;
			tf_nextLevel.Text = canUpgrade ? (level + 1).ToString() : string.Empty;
			tf_bank.Text = guildComponent.Clan.GetClanGuildBankMoney().ToString();
			UpgradeButton.Visible = canUpgrade;
			if (canUpgrade)
				UpgradeButton.Cost = bonus.LevelIncreaseCost;
		}

		public void Animate()
		{
			TweenMax.From(this, 200, new { alpha = 0f });
		}
	}
}
