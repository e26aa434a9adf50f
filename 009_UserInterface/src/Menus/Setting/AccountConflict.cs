using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Menus.Setting.Controls;

namespace UserInterface.Menus.Setting
{
	/// <summary>
	/// A social network login found another account: pushed with the conflict's data, it shows
	/// this device's profile and the network's one; keeping this one lets the flow continue, taking
	/// the network's one settles the login with it. Either answer closes the popup.
	/// </summary>
	public class AccountConflict : PopUpMenu
	{
		private SocialComponent.ConflictEventData _conflict;

		private AccountConflictItem mc_currentProfile;
		private AccountConflictItem mc_snsProfile;

		public AccountConflict()
		{
			Name = "menu_accountConflict";
			mc_currentProfile = new AccountConflictItem(false);
			mc_currentProfile.Name = "mc_currentProfile";
			mc_content.AddChild(mc_currentProfile);
			mc_snsProfile = new AccountConflictItem(true);
			mc_snsProfile.Name = "mc_snsProfile";
			mc_snsProfile.X = 600f;
			mc_content.AddChild(mc_snsProfile);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			_conflict = e.Param as SocialComponent.ConflictEventData;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			mc_currentProfile.ButtonAction.TouchEnd += KeepTouchEndHandler;
			mc_snsProfile.ButtonAction.TouchEnd += SwitchTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			mc_currentProfile.ButtonAction.TouchEnd -= KeepTouchEndHandler;
			mc_snsProfile.ButtonAction.TouchEnd -= SwitchTouchEndHandler;
		}

		private void KeepTouchEndHandler(object sender, TouchEventArgs e)
		{
			Resolve(SocialComponent.ConflictResolution.Continue);
		}

		private void SwitchTouchEndHandler(object sender, TouchEventArgs e)
		{
			Resolve(SocialComponent.ConflictResolution.Success);
		}

		public override void OnBackKeyPress()
		{
			Resolve(SocialComponent.ConflictResolution.Continue);
		}

		private void Resolve(SocialComponent.ConflictResolution resolution)
		{
			_conflict?.CompletionSource.TrySetResult(resolution);
			MenuStack.Pop();
		}
	}
}
