/*
 * Lays out the guild home tab in its constructor. It exposes the check-in list, the timer and
 * every button as read-only properties, so the owning menu can fill and wire them. RefreshData
 * writes the banner and message text from the clan component's Clan and shows or hides the two
 * edit buttons. Animate fades the whole tab in. The tab holds no clan state of its own, so each
 * refresh reads everything anew.
 */
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Guild.Controls
{
	/// <summary>
	/// GuildInfo's home tab: the guild's banner (name, tag, level, members) and message, the daily
	/// check-in cards with their button and the time to the next check-in, and the buttons to the
	/// guild shop, guild war, guild chat, leaving, and editing the guild or its message. GuildInfo
	/// handles the buttons.
	/// </summary>
	public class GuildInfoTabMain : Sprite
	{
		private TextBase tf_name;
		private TextBase tf_level;
		private TextBase tf_members;
		private TextBase tf_message;

		public ListBase List_checkIn { get; private set; }
		public RedDotButton CheckinButton { get; private set; }
		public TimerText CheckinTimer { get; private set; }
		public SimpleButton ShopButton { get; private set; }
		public SimpleButton GuildwarButton { get; private set; }
		public SimpleButton ChatButton { get; private set; }
		public SimpleButton LeaveButton { get; private set; }
		public SimpleButton EditGuildButton { get; private set; }
		public SimpleButton EditMessageButton { get; private set; }

		public GuildInfoTabMain()
		{
			AddChild(new BitmapBase(menuGuild.guild_home_frame_banner) { Name = "mc_banner", X = 60f, Y = 40f });
			tf_name = GuildTabText.Create("tf_name", 100f, 70f, 800f, 60);
			AddChild(tf_name);
			tf_level = GuildTabText.Create("tf_level", 100f, 150f, 400f, 40);
			AddChild(tf_level);
			tf_members = GuildTabText.Create("tf_members", 500f, 150f, 400f, 40);
			AddChild(tf_members);
			AddChild(new BitmapBase(menuGuild.guild_home_frame_message) { Name = "mc_messageFrame", X = 60f, Y = 260f });
			tf_message = GuildTabText.Create("tf_message", 100f, 290f, 820f, 32);
			tf_message.Multiline = true;
			AddChild(tf_message);
			EditMessageButton = new SimpleButton(commonButton.btn_square_small) { Name = "btn_editMessage", X = 880f, Y = 270f };
			AddChild(EditMessageButton);
			EditGuildButton = new SimpleButton(commonButton.btn_square_small) { Name = "btn_editGuild", X = 880f, Y = 60f };
			AddChild(EditGuildButton);

			AddChild(new BitmapBase(menuGuild.guild_home_bg_dailyRewards) { Name = "mc_checkinBg", X = 1000f, Y = 40f });
			// Each check-in card is placed by its index, 210 units apart: item_0 sits at x 0 and
			// item_2 at x 420. Filling the list is left to the owner.
			List_checkIn = new ListBase
			{
				Name = "list_checkIn",
				X = 1030f,
				Y = 80f,
				CreateItemFunction = (index, args) => new GuildCheckInItem { Name = "item_" + index, X = index * 210f }
			};
			AddChild(List_checkIn);
			CheckinButton = new RedDotButton(commonButton.btn_large_orange) { Name = "btn_checkin", X = 1300f, Y = 520f };
			AddChild(CheckinButton);
			CheckinTimer = new TimerText { Name = "mc_checkinTimer", X = 1300f, Y = 620f };
			AddChild(CheckinTimer);

			// All three use the large button at y 800 and differ only in x. The chat button gets
			// no label key because null is passed for it.
			ShopButton = Button("btn_shop", "menu.shop_tab_guild", 60f);
			GuildwarButton = Button("btn_guildwar", "guildwar.guildwar_title", 480f);
			ChatButton = Button("btn_chat", null, 900f);
			LeaveButton = new SimpleButton(commonButton.btn_large) { Name = "btn_leave", X = 1500f, Y = 800f, LabelID = "guild.leave_guild_button" };
			AddChild(LeaveButton);
		}

		/// <summary>
		/// Creates a large button on the bottom row at the given x. It sets the label key only when
		/// one is given, and adds the button as a child before returning it.
		/// </summary>
		private SimpleButton Button(string name, string labelId, float x)
		{
			SimpleButton button = new SimpleButton(commonButton.btn_large) { Name = name, X = x, Y = 800f };
			if (labelId != null)
				button.LabelID = labelId;
			AddChild(button);
			return button;
		}

		/// <summary>
		/// Shows the player's guild as the clan component holds it; the rank decides whether the
		/// guild and its message can be edited (leader and officers).
		/// </summary>
		public void RefreshData(GameClanComponent guildComponent)
		{
			Ixtarex.OnlinePlatform.Clan clan = guildComponent?.Clan;
			// With no component or no clan, the method returns at once and the texts keep whatever
			// they showed before.
			if (clan == null)
				return;
			// Name and tag are joined as "Name [TAG]" before the font encoding, so a guild named
			// Wolves with tag WLF shows as Wolves [WLF].
			tf_name.Text = LocalizationManager.ApplyFontAsLengthEncode(string.Format("{0} [{1}]", clan.Name, clan.GetClanAlias()));
			tf_level.Text = clan.GetClanLevel().ToString();
			// The member count and the member limit are the two arguments of the
			// guild.member_amount string.
			tf_members.Text = LocalizationManager.ParseStringID("guild.member_amount", clan.GetMembersCount().ToString(), clan.GetMembersLimit().ToString());
			tf_message.Text = LocalizationManager.ApplyFontAsLengthEncode(clan.Description ?? string.Empty);
			// A clan with no Me entry counts as not editable. Any rank other than Member may edit.
			bool canEdit = clan.Me != null && clan.Me.GetRank() != ClanHierarchy.Member;
			EditGuildButton.Visible = EditMessageButton.Visible = canEdit;
		}

		public void Animate()
		{
			// Sets the tab to alpha 0 and tweens it back to its current alpha over 200.
			TweenMax.From(this, 200, new { alpha = 0f });
		}
	}
}
