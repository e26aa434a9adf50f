/*
 * Shows one champion skill as a 150 by 150 icon with its level written near its bottom, over a
 * light rectangle that frames it while it is selected. Assigning a skill fills the icon and the
 * level together, and a null skill empties both.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// A champion's skill: its icon and level, and a frame while it is selected.
	/// </summary>
	public class ChampionInventorySkillItem : Sprite
	{
		private SkillVO _skillVO;
		private ImageLoaderBase mc_icon;
		private TextBase tf_level;
		private Sprite mc_selected;

		public SkillVO SkillVO
		{
			get { return _skillVO; }
			set
			{
				_skillVO = value;
				mc_icon.ImagePath = value?.IconPath ?? "";
				tf_level.Text = value == null ? "" : value.Level.ToString();
			}
		}

		public TextBase AssetLevel
		{
			get { return tf_level; }
		}

		public bool IsSelected
		{
			get { return mc_selected.Visible; }
			set { mc_selected.Visible = value; }
		}

		public ChampionInventorySkillItem()
		{
			// The frame is added first so it sits behind the icon. It starts 5 up and left of the
			// icon and is 160 wide, so it shows as a 5-unit border around the 150-unit icon.
			mc_selected = Draw.DrawRectangle(-5f, -5f, 160f, 160f, 0xEAECF6);
			mc_selected.Name = "mc_selected";
			mc_selected.Visible = false;
			AddChild(mc_selected);
			mc_icon = new ImageLoaderBase(150f, 150f);
			mc_icon.Name = "mc_icon";
			AddChild(mc_icon);
			tf_level = new TextBase();
			tf_level.Name = "tf_level";
			tf_level.Y = 110f;
			tf_level.Width = 150f;
			AddChild(tf_level);
		}
	}
}
