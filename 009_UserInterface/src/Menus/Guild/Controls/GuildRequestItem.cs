/*
 * Shows one pending request to join the guild and passes on the actions taken on it. Setting
 * RequestData fills the name, level and portrait, using the request's extra social data first and
 * the requester's data when that is missing. The accept, decline and portrait handlers are
 * attached once, in the constructor, and read the current request at tap time, so an item given
 * new RequestData reports the new request. Each handler does nothing until the owner assigns the
 * matching Action.
 */
using System;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Menus.Guild.Controls
{
	/// <summary>
	/// One player asking to join the guild: name and level, accept and decline buttons, and a tap
	/// on the portrait for the player's profile. The buttons hand the request's id and the player's
	/// name, the portrait the player's FedId and name, to the methods GuildInfo sets.
	/// </summary>
	public class GuildRequestItem : Sprite
	{
		private GameClanComponent.GameSocialRequestObject _requestData;
		private ImageLoaderBase mc_portrait;
		private TextBase tf_name;
		private TextBase tf_level;
		private SimpleButton btn_accept;
		private SimpleButton btn_decline;

		public Action<string, string> AcceptSentRequestMethod { get; set; }
		public Action<string, string> DeclineSentRequestMethod { get; set; }
		public Action<string, string> ShowProfileMethod { get; set; }

		public GameClanComponent.GameSocialRequestObject RequestData
		{
			get { return _requestData; }
			set
			{
				_requestData = value;
				ExtraSocialData extra = value?.ExtraData;
				tf_name.Text = LocalizationManager.ApplyFontAsLengthEncode(extra?.Name ?? value?.RequestData?.Requester?.Name ?? string.Empty);
				// The level comes only from the extra data, so without it the field is left empty.
				tf_level.Text = extra != null ? extra.Level.ToString() : string.Empty;
				mc_portrait.ImagePath = extra?.Avatar ?? value?.RequestData?.Requester?.Avatar;
			}
		}

		/// <summary>
		/// Uses the same fallback as the displayed name but has no empty-string default, so the
		/// callbacks may receive null.
		/// </summary>
		private string PlayerName => _requestData?.ExtraData?.Name ?? _requestData?.RequestData?.Requester?.Name;

		public GuildRequestItem()
		{
			AddChild(new BitmapBase(menuGuild.guild_member_frame) { Name = "mc_bg" });
			mc_portrait = new ImageLoaderBase(142, 142) { Name = "mc_portrait", X = 15f, Y = 15f };
			AddChild(mc_portrait);
			tf_name = GuildTabText.Create("tf_name", 180f, 30f, 600f, 50);
			AddChild(tf_name);
			tf_level = GuildTabText.Create("tf_level", 180f, 95f, 300f, 36);
			AddChild(tf_level);
			btn_accept = new SimpleButton(commonButton.btn_large_orange) { Name = "btn_accept", X = 1000f, Y = 20f };
			AddChild(btn_accept);
			btn_decline = new SimpleButton(commonButton.btn_large) { Name = "btn_decline", X = 1400f, Y = 20f };
			AddChild(btn_decline);
			btn_accept.TouchEnd += (sender, e) => AcceptSentRequestMethod?.Invoke(_requestData?.RequestData?.Id, PlayerName);
			btn_decline.TouchEnd += (sender, e) => DeclineSentRequestMethod?.Invoke(_requestData?.RequestData?.Id, PlayerName);
			// The profile key is the extra data's credential, or else the requester's credential
			// converted to text. If both are missing, the callback gets null.
			mc_portrait.TouchEnd += (sender, e) => ShowProfileMethod?.Invoke(_requestData?.ExtraData?.Credential ?? _requestData?.RequestData?.Requester?.Credential.ToString(), PlayerName);
		}
	}
}
