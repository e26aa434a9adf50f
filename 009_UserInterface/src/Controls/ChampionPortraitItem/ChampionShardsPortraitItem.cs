/*
 * Stacks three layers in child order: the shard background, a 208 by 208 portrait loader, and the
 * shard frame on top. The whole item takes touches as one piece, since its children get none.
 * Setting HeroId loads "heroPortraits/<id>.png", and setting null clears the loader's path.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Controls.ChampionPortraitItem
{
	/// <summary>
	/// A champion's shards as a reward or cost: the champion's portrait between the shard
	/// background and the shard frame.
	/// </summary>
	public class ChampionShardsPortraitItem : Sprite
	{
		private string _heroId;

		private BitmapBase mc_shardBackground;

		private ImageLoaderBase mc_portraitLoader;

		private BitmapBase mc_shardFrame;

		public string HeroId
		{
			get
			{
				return _heroId;
			}
			set
			{
				_heroId = value;
				mc_portraitLoader.ImagePath = value == null ? null : "heroPortraits/" + value + ".png";
			}
		}

		public ChampionShardsPortraitItem()
		{
			MouseChildren = false;
			mc_shardBackground = new BitmapBase(uiHeroPortrait.portrait_shard_bg);
			mc_shardBackground.Name = "mc_shardBackground";
			AddChild(mc_shardBackground);
			mc_portraitLoader = new ImageLoaderBase(208, 208);
			mc_portraitLoader.Name = "mc_portraitLoader";
			AddChild(mc_portraitLoader);
			mc_shardFrame = new BitmapBase(uiHeroPortrait.portrait_shard_champion);
			mc_shardFrame.Name = "mc_shardFrame";
			AddChild(mc_shardFrame);
			// The hit area matches the background layer.
			HitRect = mc_shardBackground.GetBounds(this);
		}
	}
}
