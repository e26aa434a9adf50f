/*
 * Declares the bridges and display members that the collection book's flow shares. They are the
 * tab frames and tab buttons, then the champions tab's side buttons, details, list and filters,
 * then the outfits tab's list, filters, outfit details and paging controls.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.StarComponent;
using UserInterface.Menus.Inventory.Controls;

namespace UserInterface.Menus.Inventory
{
	/// <summary>
	/// The collection book's display members, as Init builds them.
	/// </summary>
	public partial class CollectionBook
	{
		/// <summary>
		/// The inventory bridge supplies the champion lists; the animation bridge spawns, rotates
		/// and removes the model in slot 0.
		/// </summary>
		private InventoryBridge _inventoryBridge;
		private AnimationBridge _animationBridge;

		private SlideZone mc_modelHitzone;
		private Sprite mc_championsTab;
		private Sprite mc_outfitsTab;
		private Sprite mc_tabButtonHolder;
		private ChampionInventoryTabButton btn_champions;
		private ChampionInventoryTabButton btn_outfits;

		// The champions tab: the side buttons, the selected champion's details and its list.
		private Sprite mc_buttonsHolder;
		private SimpleButton btn_location;
		private SimpleButton btn_scroll;
		private SimpleButton btn_stats;
		private SimpleButton btn_rating;
		private Sprite mc_championHolder;
		private TextBase tf_obtained;
		private Sprite mc_starElementHolder;
		private LinearStarComponent list_tier;
		private ElementIcon mc_championElement;
		private BitmapBase mc_typeIcon;
		private TextBase tf_championType;
		private BitmapBase mc_role;
		private Sprite mc_separator;
		private TextBase tf_championName;
		private TextBase tf_collectionBookEmptyList;
		private ScrollableListBase list_champions;
		private SimpleButton btn_tierFilter;
		private SimpleButton btn_ascentionFilter;
		private IconTextButton btn_championElementFilter;
		/// <summary>
		/// Stars shown in place of the tier button's text while a tier filter is set.
		/// </summary>
		private LinearStarComponent list_tierFilter;
		private TextBase tf_tierFilterAll;
		private TextBase tf_championsCount;
		private TextBase tf_championsLable;

		// The outfits tab: the heroes' list and the shown outfit's details.
		private Sprite mc_infoHolder;
		private TextBase tf_outfitEmptyList;
		private ScrollableListBase list_outfits;
		private IconTextButton btn_outfitElementFilter;
		private SimpleButton btn_championsFilter;
		private SimpleButton btn_outfitsFilter;
		private TextBase tf_outfitsCount;
		private TextBase tf_outfitsLable;
		private AssetBase mc_elementSeparator;
		private AssetBase mc_elementGlow;
		private ElementIcon mc_outfitElement;
		private TextBase tf_outfitName;
		private TextBase tf_rarityType;
		private AssetBase mc_rarityIcon;
		private TextBase tf_bonus;
		/// <summary>
		/// One indicator per outfit of the selected champion; the selected indicator decides which
		/// outfit is shown.
		/// </summary>
		private ListBase list_indicators;
		private SimpleButton btn_prev;
		private SimpleButton btn_next;
		private PurchaseButton3 btn_unlock1;
		private PurchaseButton3 btn_unlock2;
		private SimpleButton btn_shop;
		private PurchaseButton3 btn_upgrade;
		private TextBase tf_orLabel;
		private TextBase tf_extraMsgOnBottom;
		private SimpleButton btn_hint;
	}
}
