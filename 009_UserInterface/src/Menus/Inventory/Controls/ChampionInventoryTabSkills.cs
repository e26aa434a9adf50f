/*
 * Shows a champion's skills: a skill list, then the chosen skill's name and description, then one
 * row per skill level. Setting SkillVO fills the texts and sets the level list's row count. The
 * list then fills each row through SkillStatsItemDataHandler. That handler and
 * AdvancedBtnTouchEndHandler are public and are not attached here, so the owner must hook them to
 * ListSkillUp.ItemData and AdvancedBtn.TouchEnd.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// The champion's skills: the skill list, and for the chosen skill its description and the
	/// bonus of each skill level (reached levels lit). The advanced button shows the levels' exact
	/// values in place of their texts.
	/// </summary>
	public class ChampionInventoryTabSkills : ContainerBase
	{
		private readonly TextBase tf_name;
		private readonly TextBase tf_description;
		private SkillVO _skillVO;
		/// <summary>
		/// The advanced mode is not reset when SkillVO changes, so it carries over to the next
		/// skill.
		/// </summary>
		private bool _advanced;

		public ScrollableListBase ListSkills { get; private set; }
		public ScrollableListBase ListSkillUp { get; private set; }
		public SimpleButton AdvancedBtn { get; private set; }

		public SkillVO SkillVO
		{
			get { return _skillVO; }
			set
			{
				_skillVO = value;
				tf_name.StringID = value?.LocId ?? "";
				tf_description.StringID = value?.DescriptionLocId ?? "";
				// A null skill, or one without SkillUpData, gives zero rows, so the data handler
				// is never called on it.
				ListSkillUp.ItemCount = value?.SkillUpData?.Count ?? 0;
			}
		}

		public ChampionInventoryTabSkills()
		{
			var skillsBounds = new Rectangle(0, 0, 900, 160);
			ListSkills = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(ChampionInventorySkillItem), skillsBounds, skillsBounds, 1f, 1, 20f) { Name = "list_skills" };
			mc_content.AddChild(ListSkills);

			tf_name = new TextBase() { Name = "tf_name", Y = 180 };
			mc_content.AddChild(tf_name);
			tf_description = new TextBase() { Name = "tf_description", Y = 240, Width = 900 };
			mc_content.AddChild(tf_description);

			var skillUpBounds = new Rectangle(0, 0, 900, 300);
			ListSkillUp = new ScrollableListBase(ListStrategies.VERTICAL, typeof(TextBase), skillUpBounds, skillUpBounds, 1f, 1, 0f, 10f) { Name = "list_skillUp", Y = 400 };
			mc_content.AddChild(ListSkillUp);

			AdvancedBtn = new SimpleButton(Assets.commonButton.btn_large) { Name = "btn_advanced", Y = 720, LabelID = "menu.champions_skills_advanced" };
			mc_content.AddChild(AdvancedBtn);
		}

		public void SkillStatsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var row = (TextBase)e.DisplayItem;
			// Relies on _skillVO being set; the row count is zero otherwise, so no rows are asked
			// for.
			var skillUp = _skillVO.SkillUpData[e.ItemIndex];
			// A non-zero percent wins over the flat value. For example, a percent of 15 on Attack
			// shows "Attack +15%"; with a percent of 0 and a flat value of 200 it shows "Attack
			// +200".
			string text = _advanced
				? skillUp.ParameterChanged + " +" + (skillUp.BonusValue_percent != 0 ? skillUp.BonusValue_percent + "%" : skillUp.BonusValue_flat.ToString())
				: LocalizationManager.FromStringID(skillUp.StringID);
			row.Text = skillUp.SkillUpLevel + ": " + text;
			// Levels up to the skill's current level are fully lit. At level 3, rows for levels 1
			// to 3 show at alpha 1 and level 4 shows at 0.5.
			row.Alpha = skillUp.SkillUpLevel <= _skillVO.Level ? 1f : 0.5f;
		}

		public void AdvancedBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			_advanced = !_advanced;
			// Sets the count to the same value so the list refills its rows in the new mode.
			ListSkillUp.ItemCount = ListSkillUp.ItemCount;
		}

		public void Animate()
		{
			Alpha = 1f;
		}
	}
}
