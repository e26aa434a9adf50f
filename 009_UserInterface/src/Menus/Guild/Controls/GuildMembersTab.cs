/*
 * Lays out the guild members tab and exposes its label, scrolling list, gift and collect buttons
 * and rewards amount as read-only properties. The tab holds no data and handles no touches. The
 * owning menu fills the texts and the list and wires the buttons.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Menus.Guild.Controls
{
	/// <summary>
	/// GuildInfo's members tab: the member count, the scrolling list of members (GuildMemberItem),
	/// the daily gift button and the guild's rewards with their collect button. GuildInfo fills the
	/// list and handles the buttons.
	/// </summary>
	public class GuildMembersTab : Sprite
	{
		public TextBase GuildMembersLabel { get; private set; }
		public ScrollableListBase List_members { get; private set; }
		public RedDotButton GiftButton { get; private set; }
		public SimpleButton CollectButton { get; private set; }
		public TextBase GuildRewardsAmount { get; private set; }

		public GuildMembersTab()
		{
			GuildMembersLabel = GuildTabText.Create("tf_members", 60f, 0f, 600f, 45);
			AddChild(GuildMembersLabel);
			// Rows are built as GuildMemberItem, and the two rectangles passed here have the same
			// size.
			List_members = new ScrollableListBase(ListStrategies.DEFAULT, typeof(GuildMemberItem), new Rectangle(0f, 0f, 1400f, 780f), new Rectangle(0f, 0f, 1400f, 780f), 1f, 1, 0f, 10f)
			{
				Name = "list_members",
				X = 60f,
				Y = 70f
			};
			AddChild(List_members);
			AddChild(new BitmapBase(menuGuild.guild_member_frame_rewards) { Name = "mc_rewardsFrame", X = 1500f, Y = 70f });
			AddChild(new BitmapBase(menuGuild.guild_member_frame_rewards_currency) { Name = "mc_rewardsCurrency", X = 1530f, Y = 120f });
			GuildRewardsAmount = GuildTabText.Create("tf_rewardsAmount", 1640f, 130f, 250f, 50);
			AddChild(GuildRewardsAmount);
			// The collect button sits under the rewards amount inside the rewards frame. The gift
			// button below it is a RedDotButton, unlike the collect button.
			CollectButton = new SimpleButton(commonButton.btn_large_orange) { Name = "btn_collect", X = 1530f, Y = 260f };
			AddChild(CollectButton);
			GiftButton = new RedDotButton(commonButton.btn_large) { Name = "btn_gift", X = 1530f, Y = 700f };
			AddChild(GiftButton);
		}

		public void Animate()
		{
			// Fades only the member list in from alpha 0.
			TweenMax.From(List_members, 200, new { alpha = 0f });
		}
	}
}
