/*
 * Shows one champion's name, class and star tier as three stacked children, with the texts at 0
 * and 60 and the stars at 120. RefreshData fills all three from a ChampionVO. A null champion
 * blanks both text keys and sets the tier to 0, so passing null clears the control.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.StarComponent;

namespace UserInterface.Menus.Gacha.Controls
{
	/// <summary>
	/// The fusion's result hero: its name, class and stars.
	/// </summary>
	public class FusionChampionInfos : Sprite
	{
		private readonly TextBase tf_name;
		private readonly TextBase tf_type;
		private readonly LinearStarComponent mc_stars;

		public FusionChampionInfos()
		{
			tf_name = new TextBase();
			tf_name.Name = "tf_name";
			AddChild(tf_name);

			tf_type = new TextBase();
			tf_type.Name = "tf_type";
			tf_type.Y = 60;
			AddChild(tf_type);

			mc_stars = new LinearStarComponent(44f);
			mc_stars.Name = "mc_stars";
			mc_stars.Y = 120;
			AddChild(mc_stars);
		}

		public void RefreshData(ChampionVO champion)
		{
			tf_name.StringID = champion?.NameStrId ?? "";
			tf_type.StringID = champion?.TypeStrId ?? "";
			mc_stars.Tier = champion?.Star ?? 0;
		}
	}
}
