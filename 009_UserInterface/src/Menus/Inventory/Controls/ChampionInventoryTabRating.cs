/*
 * Shows the champion's rating and strengths in one tab. The tab has a fixed list of votes, the
 * rate button, a horizontal strengths list and a hidden strength preview on top. ShowPreview fills
 * the preview from the strength and marks the tapped list item as selected. At most one item is
 * selected at a time, because the previous one is cleared first. When the preview's close method
 * runs, OnPreviewClosed clears the selection.
 */
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.Gacha.Controls;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// The champion's rating: the players' votes, the rate button, and the champion's strengths;
	/// a strength's detail opens over the tab until it is closed.
	/// </summary>
	public class ChampionInventoryTabRating : ContainerBase
	{
		private readonly GachaResultSkillPreview mc_strengthPreview;
		/// <summary>
		/// The item shown as selected while its preview is open; null when none is.
		/// </summary>
		private GachaResultStrenghtItem _previewedItem;

		public ScrollableListBase ListRating { get; private set; }
		public ScrollableListBase ListStrengths { get; private set; }
		public SimpleButton ButtonRating { get; private set; }

		public ChampionInventoryTabRating()
		{
			var ratingBounds = new Rectangle(0, 0, 900, 360);
			// Not scrollable, so the votes must fit in the 360-pixel height.
			ListRating = new ScrollableListBase(ListStrategies.VERTICAL, typeof(ChampionRatingItem), ratingBounds, ratingBounds, 1f, 1, 0f, 10f) { Name = "list_rating", IsScrollable = false };
			mc_content.AddChild(ListRating);

			ButtonRating = new SimpleButton(Assets.commonButton.btn_large_orange) { Name = "btn_rating", Y = 380 };
			mc_content.AddChild(ButtonRating);

			var strengthsBounds = new Rectangle(0, 0, 900, 200);
			ListStrengths = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(GachaResultStrenghtItem), strengthsBounds, strengthsBounds, 1f, 1, 20f) { Name = "list_strengths", Y = 500 };
			mc_content.AddChild(ListStrengths);

			mc_strengthPreview = new GachaResultSkillPreview() { Name = "mc_strengthPreview", Visible = false };
			// Hooked up so that closing the preview also clears the item's selected look.
			mc_strengthPreview.CloseMethod = OnPreviewClosed;
			mc_content.AddChild(mc_strengthPreview);
		}

		public void ShowPreview(GachaResultStrenghtItem item, HeroStrength strength, StrengthData data)
		{
			// With no strength, nothing changes and the current selection and preview stay as they
			// are.
			if (strength == null)
				return;
			if (_previewedItem != null)
				_previewedItem.IsSelected = false;
			_previewedItem = item;
			// A null item is allowed; the preview still opens, with no item marked.
			if (item != null)
				item.IsSelected = true;

			mc_strengthPreview.IsSkill = false;
			mc_strengthPreview.Icon = strength.IconImagePath;
			// QualityColors is indexed by the strength's quality, so every quality needs an entry.
			mc_strengthPreview.IconColor = HeroStrength.QualityColors[strength.Quality];
			// With an adjective the title names the quality too ("great healer").
			mc_strengthPreview.TitleStrId = data?.UseAdjective == true && (int)strength.Quality >= (int)data.MinShownQualityType
				? LocalizationManager.ParseStringID("championinfo.strength_syntax", strength.QualityStrId, strength.TagStrId)
				: strength.TagStrId;
			// A missing description id is passed on as an empty string id.
			mc_strengthPreview.DescriptionText = LocalizationManager.FromStringID(strength.DescStrId ?? "");
			mc_strengthPreview.Show();
		}

		public void ClosePreview()
		{
			mc_strengthPreview.Hide();
		}

		private void OnPreviewClosed()
		{
			if (_previewedItem != null)
				_previewedItem.IsSelected = false;
			_previewedItem = null;
		}

		public void Animate()
		{
			Alpha = 1f;
		}
	}
}
