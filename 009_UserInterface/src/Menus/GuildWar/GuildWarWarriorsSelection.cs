using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.OnlinePlatform;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.GuildWar.Controls;

namespace UserInterface.Menus.GuildWar
{
	/// <summary>
	/// The guild war's warriors selection screen (plain): a row per member of the player's guild who
	/// is ready for the war (the clan's members as the game's clan component holds them); a row's tap
	/// puts the member on the guild's defensive bench or takes them off, and the confirm sends the
	/// bench to the profile's guild war registration (a registration out of season, else the
	/// bench's edit). Pushed with "isAuto" the bench starts with the ready members by guild war
	/// score up to the bench's size and the registration turns the automatic matchups on; with
	/// "isCheatOn" it registers through the developers' path.
	/// </summary>
	public class GuildWarWarriorsSelection : MenuBase
	{
		private readonly List<ClanMember> _members = new List<ClanMember>();
		private readonly List<string> _bench = new List<string>();
		private bool _isAuto;
		private bool _isCheatOn;

		private ScrollableListBase list_members;
		private SimpleButton btn_confirm;

		public GuildWarWarriorsSelection()
		{
			Name = "menu_guildWarWarriorsSelection";

			list_members = new ScrollableListBase(ListStrategies.VERTICAL, typeof(ContributionListItem), new Rectangle(0f, 0f, 1300f, 760f), null, 1f, 1, 0f, 10f);
			list_members.Name = "list_members";
			list_members.X = 300f;
			list_members.Y = 180f;
			AddChild(list_members);

			btn_confirm = new SimpleButton();
			btn_confirm.Name = "btn_confirm";
			btn_confirm.X = 1500f;
			btn_confirm.Y = 960f;
			AddChild(btn_confirm);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			var param = e.Param as Dictionary<string, object>;
			object value;
			_isAuto = param != null && param.TryGetValue("isAuto", out value) && (bool)value;
			_isCheatOn = param != null && param.TryGetValue("isCheatOn", out value) && (bool)value;
			IsDataUpToDate = false;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			if (!IsDataUpToDate)
			{
				RefreshMembers();
			}
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_members.ItemData += MemberItemDataHandler;
			list_members.ItemTap += MemberItemTapHandler;
			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_members.ItemData -= MemberItemDataHandler;
			list_members.ItemTap -= MemberItemTapHandler;
			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
		}

		private void RefreshMembers()
		{
			Clan clan = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId)?.Clan;
			_members.Clear();
			_members.AddRange((clan?.Members ?? new List<ClanMember>()).Where(x => x.GetGuildwarIsReady()).OrderByDescending(x => x.GetGuildwarScore()));
			_bench.Clear();
			if (_isAuto)
			{
				_bench.AddRange(_members.Take(GameCrmComponent.GuildwarBenchSizeMax(Root.Profile)).Select(x => x.FedId.ToString()));
			}
			IsDataUpToDate = true;
			list_members.ItemCount = _members.Count;
		}

		private void MemberItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (ContributionListItem)e.DisplayItem;
			item.PlayerInfo = _members[e.ItemIndex];
			item.Contribution = Root.Profile.GW_GetContribution(item.PlayerInfo.FedId.ToString());
			item.CombatStat = Root.Profile.GW_GetCombatStats(item.PlayerInfo.FedId.ToString());
			item.RefreshDisplay();
			// The bench's members stand out.
			item.Alpha = _bench.Contains(item.PlayerInfo.FedId.ToString()) ? 1f : 0.5f;
		}

		private void MemberItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			string fedId = _members[e.ItemIndex].FedId.ToString();
			if (!_bench.Remove(fedId) && _bench.Count < GameCrmComponent.GuildwarBenchSizeMax(Root.Profile))
			{
				_bench.Add(fedId);
			}
			list_members.ItemCount = _members.Count;
		}

		private async void ConfirmTouchEndHandler(object sender, TouchEventArgs e)
		{
			PlayerProfileComponent profile = Root.Profile;
			bool registration = profile.GuildwarEventStatus == PlayerProfileComponent.GuildwarStatus.Unregistration || profile.GuildwarEventStatus == PlayerProfileComponent.GuildwarStatus.Registration;
			Root.GetControl<Throbber>().TransactionBegin("GuildwarRegister");
			var response = await profile.GuildwarRegisterRequest(new List<string>(_bench), registration, _isCheatOn, _isAuto);
			Root?.GetControl<Throbber>().TransactionEnd("GuildwarRegister");
			if (response.SubStatus == PlayerProfileComponent.GuildwarRegisterResponse.GuildwarRegisterStatus.Success)
			{
				profile.GW_SetGuildwarDataOutdated(true);
				MenuStack?.Pop();
			}
			else
			{
				Root?.GetControl<GenericAlert>().Alert("guildwar.error_" + response.SubStatus.ToString().ToLowerInvariant(), "menu.common_error", "menu.common_btn_ok");
			}
		}
	}
}
