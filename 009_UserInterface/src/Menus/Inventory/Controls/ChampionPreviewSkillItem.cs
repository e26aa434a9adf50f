/*
 * One skill row of the champion preview: an icon, with the name and the description beside it at X
 * 120, the description 50 lower. Setting SkillVO fills all three; a null skill clears the texts to
 * an empty string id and the icon to null.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// A skill of the champion's preview: its icon, name and description.
	/// </summary>
	public class ChampionPreviewSkillItem : Sprite
	{
		private readonly BitmapBase mc_icon;
		private readonly TextBase tf_name;
		private readonly TextBase tf_description;
		private SkillVO _skillVO;

		public SkillVO SkillVO
		{
			get { return _skillVO; }
			set
			{
				_skillVO = value;
				mc_icon.Img = value?.IconPath;
				tf_name.StringID = value?.LocId ?? "";
				tf_description.StringID = value?.DescriptionLocId ?? "";
			}
		}

		public ChampionPreviewSkillItem()
		{
			mc_icon = new BitmapBase();
			mc_icon.Name = "mc_icon";
			AddChild(mc_icon);

			tf_name = new TextBase();
			tf_name.Name = "tf_name";
			tf_name.X = 120;
			AddChild(tf_name);

			tf_description = new TextBase();
			tf_description.Name = "tf_description";
			tf_description.X = 120;
			tf_description.Y = 50;
			AddChild(tf_description);
		}
	}
}
