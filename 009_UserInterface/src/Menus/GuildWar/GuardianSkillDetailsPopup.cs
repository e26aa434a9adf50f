/*
 * Builds and fills a popup that shows one guardian skill's name, level, description, cooldown and
 * a list of per-level bonuses. Init creates the display tree once. OnPush stores the skill id and
 * level from the push parameters. On focus, RefreshData loads skill-up rows and description
 * constants from the game database and sets the list's item count. The list's ItemData event then
 * fills each row from DetailsSkillUpData through skillUpListItemData. Listeners exist only while
 * the popup is focused, and the close button pops the menu only when it is on top of the stack.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.GuildWar
{
	internal class GuardianSkillDetailsPopup : PopUpMenu
	{
		/// <summary>
		/// Set by OnPush and read by RefreshData. If the "id" or "level" key is missing, these keep
		/// their earlier values (null and 0 on a new instance).
		/// </summary>
		private string _skillId;
		/// <summary>
		/// Null until RefreshData runs. skillUpListItemData indexes it directly, so rows must not
		/// be requested before the first refresh.
		/// </summary>
		private List<SkillUpData> DetailsSkillUpData;
		private int SkillDetaillLevel;

		private NineSliceBase mc_background;
		private TextBase tf_title;
		private CloseButton btn_close;

		private Sprite mc_skillUpsHolder;

		private NineSliceBase skillUpBackground;
		private ListBase list_skillUp;

		private TextBase tf_statsLabel;

		private Sprite mc_descriptionHolder;

		private TextBase tf_skillName;
		private TextBase tf_skillLevel;
		private TextBase tf_skillDescription;
		private TextBase tf_skillDescription_bonus;
		private TextBase tf_skillCooldown;

		public GuardianSkillDetailsPopup()
		{
			Name = "menu_GuardianSkillDetails";
		}

		protected override void Init()
		{
			base.Init();

			// The background's resized size drives the title width and the centring of mc_content
			// at the end of Init.
			mc_background = new NineSliceBase(menuPopup.popup_strechable, 1466, 935, 2);
			mc_background.Name = "mc_background";
			mc_background.MouseChildren = false;
			mc_background.MouseEnabled = false;

			mc_content.AddChild(mc_background);

			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 80;
			tf_title.TextColor = 0xD0D6F5;
			tf_title.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0xAA473DC7), 28, 24, 2, false) };
			tf_title.MouseEnabled = false;

			tf_title.Y = 80;
			tf_title.Width = mc_background.Width;

			tf_title.StringID = "menu.popup_skill_advanced_title";

			mc_content.AddChild(tf_title);

			mc_skillUpsHolder = new Sprite();
			mc_skillUpsHolder.Name = "mc_statsHolder";

			mc_skillUpsHolder.X = 830;
			mc_skillUpsHolder.Y = 230;

			mc_content.AddChild(mc_skillUpsHolder);

			// Only the initial height; RefreshData recomputes ResizedHeight from the row count.
			skillUpBackground = new NineSliceBase(menuHeroInventory.skill_descriptionBg, 592, 366, 2);
			skillUpBackground.Name = "skillUpBackground";

			skillUpBackground.X = -7f;

			mc_skillUpsHolder.AddChild(skillUpBackground);

			list_skillUp = new ListBase();
			list_skillUp.Name = "list_skillUp";

			list_skillUp.X = 16f;
			// Starts below tf_statsLabel, which sits at Y 48 with a 50 pt font, so the bonus rows
			// do not overlap the label.
			list_skillUp.Y = 118f;

			// Only creates and styles each row's TextBase; its text is set later by the ItemData
			// handler.
			list_skillUp.CreateItemFunction = StatsCreateItemHandler;

			mc_skillUpsHolder.AddChild(list_skillUp);

			tf_statsLabel = new TextBase();
			tf_statsLabel.Name = "tf_statsLabel";

			tf_statsLabel.X = 50f;
			tf_statsLabel.Y = 48f;
			tf_statsLabel.Width = 430;

			tf_statsLabel.FontName = "BebasNeue";
			tf_statsLabel.FontSize = 50;
			tf_statsLabel.TextColor = 0x9698F4;
			tf_statsLabel.UseDefaultShadow = false;
			tf_statsLabel.IsUpperCase = true;

			tf_statsLabel.StringID = "menu.champions_skills_skillbonuses";

			mc_skillUpsHolder.AddChild(tf_statsLabel);

			mc_descriptionHolder = new Sprite();

			mc_descriptionHolder.Name = "mc_descriptionHolder";

			mc_descriptionHolder.X = 120;
			mc_descriptionHolder.Y = 230;

			mc_content.AddChild(mc_descriptionHolder);

			tf_skillDescription = new TextBase();
			tf_skillDescription.Name = "tf_skillDescription";

			tf_skillDescription.X = 30;
			tf_skillDescription.Y = 156f;
			tf_skillDescription.Width = 580;

			tf_skillDescription.FontName = "Roboto";
			tf_skillDescription.FontSize = 30;
			tf_skillDescription.TextColor = 0x9698F4;
			tf_skillDescription.Align = TextFormatAlign.Left;
			tf_skillDescription.VAlign = TextFormatVAlign.Center;
			tf_skillDescription.AntiSpillType = AntiSpillType.FullCheck;
			tf_skillDescription.Multiline = true;

			tf_skillDescription.UseDefaultShadow = false;

			mc_descriptionHolder.AddChild(tf_skillDescription);

			tf_skillLevel = new TextBase();
			tf_skillLevel.Name = "tf_skillLevel";

			tf_skillLevel.X = 28f;
			// For both Chinese languages the level text is placed 10 px lower (133 instead of
			// 123).
			tf_skillLevel.Y = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ChineseSimplifiedMandarin.LanguageCode || LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ChineseTraditionalCantonese.LanguageCode ? 133 : 123;

			tf_skillLevel.FontName = "BebasNeue";
			tf_skillLevel.FontSize = 50;
			tf_skillLevel.TextColor = 0xE393EF;

			tf_skillLevel.Width = 580f;

			// For Arabic the level and name are right-aligned; every other language aligns them
			// left.
			tf_skillLevel.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;

			tf_skillLevel.UseDefaultShadow = false;
			tf_skillLevel.IsUpperCase = true;

			mc_descriptionHolder.AddChild(tf_skillLevel);

			tf_skillCooldown = new TextBase();
			tf_skillCooldown.Name = "tf_skillCooldown";

			tf_skillCooldown.X = 30;
			tf_skillCooldown.Y = 125f;

			tf_skillCooldown.FontName = "Roboto";
			tf_skillCooldown.FontSize = 35;
			tf_skillCooldown.TextColor = 0xEAECF6;

			tf_skillCooldown.Width = 560f;
			// Right-aligned across 560 px at almost the same Y as the left-aligned level text, so
			// cooldown and level share one line at opposite ends.
			tf_skillCooldown.Align = TextFormatAlign.Right;

			tf_skillCooldown.UseDefaultShadow = false;
			tf_skillCooldown.IsUpperCase = true;

			mc_descriptionHolder.AddChild(tf_skillCooldown);

			tf_skillName = new TextBase();
			tf_skillName.Name = "tf_skillName";

			tf_skillName.X = 28;
			tf_skillName.Y = 56f;
			tf_skillName.Width = 580f;

			tf_skillName.FontName = "BebasNeue";
			tf_skillName.FontSize = 100;

			tf_skillName.TextColor = 0xEAECF6;

			tf_skillName.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;

			tf_skillName.VAlign = TextFormatVAlign.Bottom;

			tf_skillName.UseDefaultShadow = false;
			tf_skillName.IsUpperCase = true;
			tf_skillName.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0xBB1175A3), 36, 28, 3, false) };

			mc_descriptionHolder.AddChild(tf_skillName);

			btn_close = new CloseButton();
			btn_close.Name = "btn_close";

			btn_close.ScaleX = 1.2f;
			btn_close.ScaleY = 1.2f;

			btn_close.X = 1382;
			btn_close.Y = 83;

			mc_content.AddChild(btn_close);

			// Centres the popup on the master centre using the background's resized size. For
			// example, a width of 1466 puts X at Center.X - 733.
			mc_content.X = Global.Master.Center.X - mc_background.ResizedWidth * 0.5f;
			mc_content.Y = Global.Master.Center.Y - mc_background.ResizedHeight * 0.5f;
		}

		protected override void Destroy()
		{
			base.Destroy();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			// Every handler added here is removed in UnregisterFocusedListeners, so an unfocused
			// popup reacts to neither touches nor list requests.
			btn_close.TouchEnd += CloseBtnTouchEndHandler;
			list_skillUp.ItemData += skillUpListItemData;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			btn_close.TouchEnd -= CloseBtnTouchEndHandler;
			list_skillUp.ItemData -= skillUpListItemData;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			// A Param that is not a string/object dictionary gives null, and the id and level then
			// stay unchanged.
			Dictionary<string, object> parameters = e.Param as Dictionary<string, object>;

			if (parameters != null)
			{
				if (parameters.ContainsKey("id"))
				{
					_skillId = (string) parameters["id"];
				}

				if (parameters.ContainsKey("level"))
				{
					// Direct unboxing casts: a level boxed as anything other than int, such as a
					// long, throws InvalidCastException.
					SkillDetaillLevel = (int) parameters["level"];
				}
			}
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// RefreshData runs only while the flag is false. Setting the flag afterwards makes
			// later focus-ins skip the database work.
			if (IsDataUpToDate == false)
			{
				RefreshData();
				IsDataUpToDate = true;
			}
		}

		private void skillUpListItemData(object sender, ListViewItemEventArgs e)
		{
			// ItemIndex stays in range because RefreshData sets ItemCount from
			// DetailsSkillUpData.Count. The cast assumes items made by StatsCreateItemHandler.
			SkillUpData suData = DetailsSkillUpData[e.ItemIndex];
			TextBase skillUpTb = e.DisplayItem as TextBase;

			// Values strictly between 0 and 1 are formatted as percentages: 0.15 goes through
			// FormatDecimalPercentage, while 0, 1 or 12 go through FormatNumber.
			string message = LocalizationManager.ParseStringID
			(
				suData.StringID,
				new Dictionary<string, object>
				{
					{ "BonusValue_flat", suData.BonusValue_flat > 0f && suData.BonusValue_flat < 1 ? LocalizationManager.FormatDecimalPercentage(suData.BonusValue_flat) : TextUtilities.FormatNumber(suData.BonusValue_flat, 4, 2, 1) },
					{ "BonusValue_percent", suData.BonusValue_percent > 0f && suData.BonusValue_percent < 1 ? LocalizationManager.FormatDecimalPercentage(suData.BonusValue_percent) : TextUtilities.FormatNumber(suData.BonusValue_percent, 4, 2, 1) }
				}
			);

			// The level prefix is coloured to match tf_skillLevel's 0xE393EF and is placed before
			// the parsed bonus message.
			skillUpTb.Text = string.Format("<font color='#e393ef'>{0}</font> {1}", LocalizationManager.ParseStringID("menu.champions_skills_bonuslevel_abbr", suData.SkillUpLevel), message);
			// Rows at or below the current level are fully opaque and higher ones are at half
			// alpha. With level 3, rows for levels 1–3 show at 1 and level 4 at 0.5. At level 0
			// every row with a positive level is dimmed.
			skillUpTb.Alpha = suData.SkillUpLevel <= SkillDetaillLevel ? 1 : 0.5f;
		}

		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// A close touch only pops when this popup is on top, so it never pops a menu stacked
			// above it.
			if (MenuStack.Top == this)
			{
				MenuStack.Pop();
			}
		}

		private DisplayObject StatsCreateItemHandler(int itemIndex, params object[] args)
		{
			TextBase itemTf = new TextBase();
			itemTf.Name = "item_" + itemIndex;
			// Rows are stacked 50 px apart, so item 3 sits at Y 150.
			itemTf.Y = 50 * itemIndex;
			itemTf.Width = 570f;

			itemTf.FontName = "Roboto";
			itemTf.FontSize = 35;
			itemTf.TextColor = 0xEAECF6;
			itemTf.Align = TextFormatAlign.Left;
			itemTf.UseDefaultShadow = false;

			return itemTf;
		}

		private void RefreshData()
		{
			GameDatabase database = Stage.World.GetGameDatabase();

			DetailsSkillUpData = database.GetSkillUpData(_skillId);

			// The same constants dictionary fills the description placeholders and supplies the
			// "Skill.Cooldown" value below.
			var skillDescriptionConstants = database.GetSkillDescriptionConstants("guildwarguardian_neutral", _skillId, Stats.Default, SkillDetaillLevel);
			var skillData = database.GetSkillData(_skillId);
			// Set only after DetailsSkillUpData is assigned, because the count bounds the indexes
			// passed to skillUpListItemData.
			list_skillUp.ItemCount = DetailsSkillUpData.Count;

			// Allows 55 px per row plus the label height plus a 55 px margin. With 4 rows and a 60
			// px label, the height is 220 + 60 + 55 = 335.
			skillUpBackground.ResizedHeight = 55 * list_skillUp.ItemCount + tf_statsLabel.Height + 55f;

			tf_skillName.StringID = skillData.LocId;

			// With constants, the description's placeholders are parsed. A null or empty
			// dictionary falls back to the plain localized string.
			if (skillDescriptionConstants != null && skillDescriptionConstants.Count > 0)
			{
				tf_skillDescription.Text = LocalizationManager.ParseStringID(skillData.DescriptionLocId, skillDescriptionConstants);
			}
			else
			{
				tf_skillDescription.Text = LocalizationManager.FromStringID(skillData.DescriptionLocId);
			}
			
			// Level 0 is treated as not unlocked and shows the locked text instead of a level
			// number.
			if (SkillDetaillLevel == 0)
			{
				tf_skillLevel.Text = LocalizationManager.FromStringID("menu.common_locked");
			}
			else
			{
				tf_skillLevel.Text = LocalizationManager.ParseStringID("menu.common_playerlevel", SkillDetaillLevel);
			}

			if (skillDescriptionConstants != null && skillDescriptionConstants.Count > 0)
			{
				if (skillDescriptionConstants.ContainsKey("Skill.Cooldown"))
				{
					// Convert.ToInt16 throws OverflowException for values outside the short range.
					// The value is multiplied by 1000 before FormatTime, so 12 becomes 12000.
					short cooldown = System.Convert.ToInt16(skillDescriptionConstants["Skill.Cooldown"]);
					// A cooldown of 0 clears the field. Otherwise the icon image is followed by
					// the formatted time.
					tf_skillCooldown.HtmlText = cooldown == 0 ? "" : "<img src='Menus/assets/png/menuHeroInventory/cooldownIcon.png'  height='28' width='28'> " + TextUtilities.FormatTime(cooldown * 1000);
				}
				else
				{
					// Clearing here and in the else branch stops an earlier skill's cooldown from
					// staying on screen.
					tf_skillCooldown.HtmlText = "";
				}
			}
			else
			{
				tf_skillCooldown.HtmlText = "";
			}
		}
	}
}
