/*
 * Builds a fixed row of title, body and claim button. Setting MessageVO redraws the row, and a tap
 * on the button passes the current message to Claim.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Inbox.Controls
{
	/// <summary>
	/// An inbox row: the message's title and text, and a claim button while its rewards can be
	/// claimed; the button hands the message to Claim.
	/// </summary>
	public class InboxMessageItem : Sprite
	{
		private MessageVO _messageVO;

		private TextBase tf_title;
		private TextBase tf_body;
		private SimpleButton btn_claim;

		public Action<MessageVO> Claim { get; set; }

		public MessageVO MessageVO
		{
			get { return _messageVO; }
			set
			{
				_messageVO = value;
				RefreshDisplay();
			}
		}

		public InboxMessageItem()
		{
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.Width = 1000f;
			tf_title.FontSize = 45;
			AddChild(tf_title);

			tf_body = new TextBase();
			tf_body.Name = "tf_body";
			tf_body.Y = 60f;
			tf_body.Width = 1000f;
			tf_body.FontSize = 35;
			AddChild(tf_body);

			btn_claim = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange);
			btn_claim.Name = "btn_claim";
			btn_claim.X = 1050f;
			btn_claim.LabelID = "menu.common_btn_claim";
			btn_claim.TouchEnd += ClaimTouchEndHandler;
			AddChild(btn_claim);
		}

		private void RefreshDisplay()
		{
			// A null message blanks both texts and hides the button.
			tf_title.Text = _messageVO?.Title ?? string.Empty;
			tf_body.Text = _messageVO?.Body ?? string.Empty;
			btn_claim.Visible = _messageVO?.IsClaimable == true;
		}

		private void ClaimTouchEndHandler(object sender, TouchEventArgs e)
		{
			// Claimability is checked again at tap time, and nothing happens when no Claim handler
			// is set.
			if (_messageVO != null && _messageVO.IsClaimable)
			{
				Claim?.Invoke(_messageVO);
			}
		}
	}
}
