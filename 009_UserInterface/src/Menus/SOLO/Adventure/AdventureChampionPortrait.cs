using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Adventure
{
	/// <summary>
	/// A champion's portrait on an adventure map node: the image of its ChampionVO.
	/// </summary>
	public class AdventureChampionPortrait : Sprite
	{
		private ChampionVO _championVO;
		private ImageLoaderBase mc_portrait;

		public ChampionVO ChampionVO
		{
			get { return _championVO; }
			set
			{
				_championVO = value;
				mc_portrait.ImagePath = value?.Portrait ?? "";
			}
		}

		public AdventureChampionPortrait()
		{
			MouseEnabled = false;
			MouseChildren = false;
			mc_portrait = new ImageLoaderBase(200f, 200f);
			mc_portrait.Name = "mc_portrait";
			AddChild(mc_portrait);
		}
	}
}
