/*
 * Shows one Clan on a panel: the caller sets Data and then calls RefreshDisplay, which copies the
 * name, description and member count into the texts and shows the join button only when there is a
 * clan. The button is exposed through JoinButton so the owning screen can handle its taps.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using Game;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Menus.Guild.Controls
{
	/// <summary>
	/// The panel of the guild picked in the search list: its name, description and members, and
	/// the button that asks to join it. Without Data the texts are empty and the button hidden.
	/// </summary>
	public class GuildSearchInfo : Sprite
	{
		private TextBase tf_guildName;
		private TextBase tf_description;
		private TextBase tf_memberNumber;
		private SimpleButton btn_join;

		/// <summary>
		/// Setting Data redraws nothing on its own; RefreshDisplay must follow.
		/// </summary>
		public Clan Data { get; set; }

		public SimpleButton JoinButton
		{
			get { return btn_join; }
		}

		public GuildSearchInfo()
		{
			tf_guildName = new TextBase();
			tf_guildName.Name = "tf_guildName";
			tf_guildName.Width = 400f;
			AddChild(tf_guildName);
			tf_description = new TextBase();
			tf_description.Name = "tf_description";
			tf_description.Y = 80f;
			tf_description.Width = 400f;
			tf_description.Multiline = true;
			AddChild(tf_description);
			tf_memberNumber = new TextBase();
			tf_memberNumber.Name = "tf_memberNumber";
			tf_memberNumber.Y = 300f;
			tf_memberNumber.Width = 400f;
			AddChild(tf_memberNumber);
			btn_join = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange);
			btn_join.Name = "btn_join";
			btn_join.Y = 400f;
			btn_join.LabelID = "guild.join_guild_btn";
			AddChild(btn_join);
		}

		public void RefreshDisplay()
		{
			// Visibility is set before the early return, so both branches update the button.
			btn_join.Visible = Data != null;
			if (Data == null)
			{
				tf_guildName.Text = tf_description.Text = tf_memberNumber.Text = "";
				return;
			}
			tf_guildName.Text = LocalizationManager.ApplyFontAsLengthEncode(Data.Name);
			tf_description.Text = LocalizationManager.ApplyFontAsLengthEncode(Data.Description);
			// The member count fills a string id template with the count and limit, for example 12
			// and 30.
			tf_memberNumber.Text = LocalizationManager.ParseStringID("guild.member_amount", Data.MemberCount, Data.MemberLimit);
		}
	}
}
