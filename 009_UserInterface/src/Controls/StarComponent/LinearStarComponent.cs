using System;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Controls.StarComponent
{
	/// <summary>
	/// A row of Tier stars of one Type, spacing apart; with showEmpty the row is filled with empty
	/// stars up to TierMax, and when centered the row is centred on the control's origin.
	/// </summary>
	public class LinearStarComponent : Control
	{
		private readonly float spacing;
		private readonly bool showEmpty;
		private readonly bool centered;
		private int tier;
		private int tierMax = 5;
		private StarType type;

		public ListView ListTier { get; private set; }

		/// <summary>The slots up to TierMax: the same list, which holds the empty stars too when shown.</summary>
		public ListView ListTierMax => ListTier;

		public int Tier
		{
			get { return tier; }
			set { tier = value; Refresh(); }
		}

		public int TierMax
		{
			get { return tierMax; }
			set { tierMax = value; Refresh(); }
		}

		public StarType Type
		{
			get { return type; }
			set { type = value; Refresh(); }
		}

		public LinearStarComponent(float spacing, bool showEmpty = true, bool centered = false)
			: this(StarType.Regular, spacing, showEmpty, centered)
		{
		}

		public LinearStarComponent(StarType type, float spacing, bool showEmpty = true, bool centered = false)
		{
			this.type = type;
			this.spacing = spacing;
			this.showEmpty = showEmpty;
			this.centered = centered;
			ListTier = new ListView(typeof(AssetBase));
			ListTier.Name = "list_tier";
			ListTier.ItemData += StarDataHandler;
			AddChild(ListTier);
		}

		private void Refresh()
		{
			int count = showEmpty ? Math.Max(tier, tierMax) : tier;
			ListTier.ItemCount = Math.Max(0, count);
			ListTier.X = centered ? -(count - 1) * spacing * 0.5f : 0f;
		}

		private void StarDataHandler(object sender, ListViewItemEventArgs e)
		{
			AssetBase star = (AssetBase)e.DisplayItem;
			star.X = e.ItemIndex * spacing;
			star.Img = e.ItemIndex >= tier ? commonIcons.icon_star_empty
				: type == StarType.Awakened ? commonIcons.icon_star_awaken
				: type == StarType.Weak ? commonIcons.icon_star_weak
				: type == StarType.Empty ? commonIcons.icon_star_empty
				: commonIcons.icon_star;
		}
	}
}
