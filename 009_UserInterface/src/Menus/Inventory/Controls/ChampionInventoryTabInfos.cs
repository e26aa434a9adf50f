/*
 * Shows the selected champion's card, with name, class, element, level, level progress, stars and
 * battle rating. Most properties pass straight through to a child control. Battle rating and level
 * also keep their number in a field, because the controls only hold text. IsChampionLevelMaxed
 * only ever fills the bar; setting it to false leaves the bar as it is. So if ChampionLevelPercent
 * is set after IsChampionLevelMaxed = true, the new percent replaces the full bar. Set the percent
 * first and the maxed flag last. The constructor stacks the children in rows by Y, and Animate
 * only makes the card fully opaque.
 */
using Game;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.StarComponent;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// The selected champion's card above the rating and stats tabs: name, class, element, level
	/// with its progress (full once maxed), stars and battle rating.
	/// </summary>
	public class ChampionInventoryTabInfos : ContainerBase
	{
		private readonly TextBase tf_name;
		private readonly TextBase tf_type;
		private readonly TextBase tf_level;
		private readonly TextBase tf_battleRating;
		private readonly ElementIcon mc_element;
		private readonly ProgressBar cmp_level;
		private readonly LinearStarComponent mc_stars;
		/// <summary>
		/// The text fields only hold strings, so these fields keep the numbers the getters return.
		/// </summary>
		private int _battleRating;
		private int _championLevel;
		private bool _isChampionLevelMaxed;

		public BitmapBase BattleRatingAsset { get; private set; }

		public string ChampionName
		{
			get { return tf_name.StringID; }
			set { tf_name.StringID = value; }
		}

		public string ChampionType { get; set; }

		public string ChampionTypeStrId
		{
			get { return tf_type.StringID; }
			set { tf_type.StringID = value; }
		}

		public Element ChampionElement
		{
			get { return mc_element.Element; }
			set { mc_element.Element = value; }
		}

		public int BattleRating
		{
			get { return _battleRating; }
			set
			{
				_battleRating = value;
				tf_battleRating.Text = value.ToString();
			}
		}

		public int ChampionLevel
		{
			get { return _championLevel; }
			set
			{
				_championLevel = value;
				tf_level.Text = value.ToString();
			}
		}

		public bool IsChampionLevelMaxed
		{
			get { return _isChampionLevelMaxed; }
			set
			{
				_isChampionLevelMaxed = value;
				// True forces the bar to 1, which is full. False writes back the bar's current
				// percent, so the bar does not change.
				cmp_level.Percent = value ? 1f : cmp_level.Percent;
			}
		}

		public float ChampionLevelPercent
		{
			get { return cmp_level.Percent; }
			set { cmp_level.Percent = value; }
		}

		public int ChampionTier
		{
			get { return mc_stars.Tier; }
			set { mc_stars.Tier = value; }
		}

		public int ChampionTierMax
		{
			get { return mc_stars.TierMax; }
			set { mc_stars.TierMax = value; }
		}

		public StarType ChampionStarType
		{
			get { return mc_stars.Type; }
			set { mc_stars.Type = value; }
		}

		public ChampionInventoryTabInfos()
		{
			tf_name = new TextBase() { Name = "tf_name" };
			mc_content.AddChild(tf_name);
			tf_type = new TextBase() { Name = "tf_type", Y = 60 };
			mc_content.AddChild(tf_type);
			mc_element = new ElementIcon() { Name = "mc_element", X = 500 };
			mc_content.AddChild(mc_element);
			tf_level = new TextBase() { Name = "tf_level", Y = 120 };
			mc_content.AddChild(tf_level);
			cmp_level = new ProgressBar(Assets.commonMisc.xpbar_big_blue, Assets.commonMisc.xpbar_big_blue) { Name = "cmp_level", X = 100, Y = 130 };
			mc_content.AddChild(cmp_level);
			mc_stars = new LinearStarComponent(44f) { Name = "mc_stars", Y = 180 };
			mc_content.AddChild(mc_stars);
			// Public so the owner can set the rating's image; the rating text sits 80 to its right
			// on the same row.
			BattleRatingAsset = new BitmapBase() { Name = "mc_battleRating", Y = 240 };
			mc_content.AddChild(BattleRatingAsset);
			tf_battleRating = new TextBase() { Name = "tf_battleRating", X = 80, Y = 240 };
			mc_content.AddChild(tf_battleRating);
		}

		public void Animate()
		{
			Alpha = 1f;
		}
	}
}
