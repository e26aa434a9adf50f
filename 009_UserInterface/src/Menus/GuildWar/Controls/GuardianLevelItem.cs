using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Menus.GuildWar
{
	/// <summary>
	/// One row of the guild war guardians: a button per skill of the row (SkillData), the picked
	/// one selected, and the button that unlocks or upgrades the row. Picking a skill, asking for
	/// its details and upgrading call back into the guardians screen.
	/// </summary>
	public class GuardianLevelItem : Sprite
	{
		private readonly List<SimpleButton> _skillButtons = new List<SimpleButton>();
		private VFXButton btn_upgrade;

		public int ItemIndex { get; set; }

		public int SelectedSkillIndex { get; set; } = -1;

		public int SkillLevel { get; set; }

		public bool IsUnlocked { get; set; }

		public bool IsCurrentRow { get; set; }

		public SkillData[] SkillData { get; set; }

		public int? upgradeCost;

		public Action<int, string> SelectSkillMethod { get; set; }

		public Action<int, string> ShowDetailsMethod { get; set; }

		public Action<int, VFXButton> UpgradeMethod { get; set; }

		public Action<int, string> UnlockAnimationFinishedMethod { get; set; }

		public VFXButton UpgradeButton
		{
			get { return btn_upgrade; }
		}

		public GuardianLevelItem()
		{
			btn_upgrade = new VFXButton(UserInterface.Assets.commonButton.btn_large_orange, false, 1f);
			btn_upgrade.Name = "btn_upgrade";
			btn_upgrade.X = 1500f;
			btn_upgrade.TouchEnd += UpgradeTouchEndHandler;
			AddChild(btn_upgrade);
		}

		/// <summary>
		/// Shows the row's skills, the picked one selected; they take touches only once the row
		/// is unlocked.
		/// </summary>
		public void Refresh(RootManager root)
		{
			foreach (var button in _skillButtons)
			{
				button.TouchEnd -= SkillTouchEndHandler;
				button.TouchHold -= SkillTouchHoldHandler;
				RemoveChild(button);
			}
			_skillButtons.Clear();
			int count = SkillData?.Length ?? 0;
			for (int i = 0; i < count; i++)
			{
				var button = new SimpleButton(i == SelectedSkillIndex ? UserInterface.Assets.commonButton.btn_large_orange : UserInterface.Assets.commonButton.btn_large_grey);
				button.Name = "btn_skill" + i;
				button.X = i * 450f;
				button.Textfield.Text = SkillData[i].SkillID;
				button.MouseEnabled = IsUnlocked;
				button.TouchEnd += SkillTouchEndHandler;
				button.TouchHold += SkillTouchHoldHandler;
				AddChild(button);
				_skillButtons.Add(button);
			}
		}

		/// <summary>
		/// Unlocks the row and tells the screen, with the picked skill, that it is done.
		/// </summary>
		public void UnlockAnimation()
		{
			IsUnlocked = true;
			foreach (var button in _skillButtons)
			{
				button.MouseEnabled = true;
			}
			string id = SelectedSkillIndex >= 0 && SelectedSkillIndex < (SkillData?.Length ?? 0) ? SkillData[SelectedSkillIndex].SkillID : null;
			UnlockAnimationFinishedMethod?.Invoke(ItemIndex, id);
		}

		private void SkillTouchEndHandler(object sender, TouchEventArgs e)
		{
			int index = _skillButtons.IndexOf((SimpleButton)sender);
			SelectedSkillIndex = index;
			SelectSkillMethod?.Invoke(ItemIndex, SkillData[index].SkillID);
		}

		private void SkillTouchHoldHandler(object sender, TouchEventArgs e)
		{
			int index = _skillButtons.IndexOf((SimpleButton)sender);
			ShowDetailsMethod?.Invoke(ItemIndex, SkillData[index].SkillID);
		}

		private void UpgradeTouchEndHandler(object sender, TouchEventArgs e)
		{
			UpgradeMethod?.Invoke(ItemIndex, btn_upgrade);
		}
	}
}
