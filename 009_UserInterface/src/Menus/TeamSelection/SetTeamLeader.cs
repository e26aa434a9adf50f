using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.TeamSelection
{
	/// <summary>
	/// Picks the co-op team's leader: one button a player whose champion has a leader skill; the
	/// chosen player's FedId goes to CoopLeaderCallback and the popup closes.
	/// </summary>
	public class SetTeamLeader : PopUpMenu
	{
		private readonly Dictionary<SimpleButton, PlayerVO> _buttons = new Dictionary<SimpleButton, PlayerVO>();

		public Action<string> CoopLeaderCallback { get; set; }

		public SetTeamLeader()
		{
			Name = "menu_setTeamLeader";
		}

		public void RefreshCoopData(List<PlayerVO> players)
		{
			foreach (var button in _buttons.Keys)
			{
				button.TouchEnd -= PlayerTouchEndHandler;
				mc_content.RemoveChild(button);
			}
			_buttons.Clear();
			float y = 0f;
			foreach (var player in players)
			{
				var button = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
				button.Name = "btn_" + player.FedId;
				button.Y = y;
				button.Textfield.Text = player.PlayerName;
				button.TouchEnd += PlayerTouchEndHandler;
				mc_content.AddChild(button);
				_buttons.Add(button, player);
				y += 150f;
			}
		}

		private void PlayerTouchEndHandler(object sender, TouchEventArgs e)
		{
			CoopLeaderCallback?.Invoke(_buttons[(SimpleButton)sender].FedId);
			MenuStack.Pop();
		}
	}
}
