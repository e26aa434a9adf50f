/*
 * Builds the debug guild boss popup on a fixed 1500 by 1000 layout. It holds a title, a boss
 * image, a health bar and text, an attack button, a scrollable champion roster and a four-slot
 * team loadout. The constructor only lays out children. Root must be assigned before Init, which
 * fetches the InventoryBridge, wires the list and button events and sets item counts. Selecting a
 * champion in the roster adds it to the team and deselecting removes it. Tapping a filled team
 * slot removes it from the team and clears the matching roster selection, and the close button
 * takes the popup off its parent.
 */
namespace UserInterface.Debug.Menus.MultiplayerMap.Controls
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine.UI.Controls.List;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Engine.UI.Flash.Text;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using UserInterface.Bridges.PlayerProfile;
	using UserInterface.Bridges.PlayerProfile.VO;
	using UserInterface.Components;
	using UserInterface.Controls;
	using UserInterface.Controls.ChampionPortraitItem;
	using UserInterface.Controls.CommonButtons;
	using UserInterface.Controls.HeroPortraitItem;
	using UserInterface.Controls.TeamLoadoutList;
	using UserInterface.Enums;
	using UserInterface.Managers;
	using UserInterface.Menus;
	using UserInterface.Utilities;
	[AspectDescriptor("UserInterface.MenusSetDescriptor")]
	internal class MultiplayerMapGuildBossPopUp : Sprite, IFastAccess
	{
		#region Fields

		private Sprite _background;
		/// <summary>
		/// Set through Root before Init. Init dereferences it directly, so a null here fails there.
		/// </summary>
		private RootManager _root;

		private TextBase _bossText;
		private ScrollableListBase _championsRoster;
		private CloseButton _closeButton;
		private TeamLoadoutList _selectedTeam;
		private TextBase _titleText;
		private TextBase _yourTeamText;

		/// <summary>
		/// Supplies the champion count and champion lookups by sorted index. It stays null until
		/// Init runs.
		/// </summary>
		private InventoryBridge _inventoryBridge;

		private BitmapBase _bossImage;
		private ProgressBar _bossHealthBar;
		private TextBase _bossHealthText;
		private PlaceholderButton _attackButton;

		/// <summary>
		/// Shared by every instance and filled on the first aus call.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		#endregion Fields

		#region Constructors

		/// @description Constructor.
		public MultiplayerMapGuildBossPopUp()
			: base()
		{
			// Background.
			_background = UserInterface.Utilities.Draw.DrawRectangle(0, 0, 1500, 1000);
			// Drawn from (0,0) at 1500 by 1000, it sets the area that the other children are
			// placed inside.
			_background.Name = "background";
			this.AddChild(_background);

			// Title text.
			_titleText = new TextBase();
			_titleText.Name = "titleText";
			// X 10 with width 1480 leaves a 10 pixel margin on each side of the 1500 wide
			// background.
			_titleText.X = 10;
			_titleText.Y = 10;
			_titleText.Width = 1480;
			_titleText.Height = 200;
			_titleText.FontSize = 60;
			_titleText.Align = TextFormatAlign.Center;
			_titleText.VAlign = TextFormatVAlign.Middle;
			_titleText.TextColor = 0xffffff;
			_titleText.Text = "GUILD BOSS LVL 1";
			this.AddChild(_titleText);

			// Your team text.
			_yourTeamText = new TextBase();
			_yourTeamText.Name = "yourTeamText";
			_yourTeamText.X = -10;
			_yourTeamText.Y = 130;
			_yourTeamText.Width = 573;
			_yourTeamText.Height = 200;
			_yourTeamText.FontSize = 35;
			_yourTeamText.Align = TextFormatAlign.Center;
			_yourTeamText.VAlign = TextFormatVAlign.Middle;
			_yourTeamText.TextColor = 0xcccccc;
			_yourTeamText.HtmlText = "Your Team";
			this.AddChild(_yourTeamText);

			// Boss text.
			_bossText = new TextBase();
			_bossText.Name = "bossText";
			_bossText.X = 480;
			_bossText.Y = 130;
			_bossText.Width = 573;
			_bossText.Height = 200;
			_bossText.FontSize = 35;
			_bossText.Align = TextFormatAlign.Center;
			_bossText.VAlign = TextFormatVAlign.Middle;
			_bossText.TextColor = 0xcccccc;
			_bossText.HtmlText = "Giant Lvl 1";
			this.AddChild(_bossText);

			// Champions Roster
			Rectangle roster = new Rectangle(0, 0, 1385, 430);
			_championsRoster = new ScrollableListBase(new ListSettings(new LeftAlignedList(), typeof(ChampionPortraitItem), roster, roster, 1, 1, 2));
			_championsRoster.Name = "championsRoster";
			_championsRoster.X = 37;
			_championsRoster.Y = 718;
			// Caps roster selection at 4, which matches the four team slots set in Init.
			_championsRoster.MaxSelectableItems = 4;
			// The same roster rectangle is used for the mask, so the visible area matches the
			// list's 1385 by 430 size.
			_championsRoster.Mask = UserInterface.Utilities.Draw.DrawRectangle(roster, 0xff00ff);
			_championsRoster.Mask.Name = "mask";
			// Added at index 0, so the mask comes before the list's other children.
			_championsRoster.AddChildAt(_championsRoster.Mask, 0);
			_championsRoster.DeselectWhenSelected = true;
			this.AddChild(_championsRoster);

			// Selected Team
			_selectedTeam = new TeamLoadoutList();
			_selectedTeam.Name = "selectedTeam";
			_selectedTeam.X = 270;
			_selectedTeam.Y = 434;
			_selectedTeam.ScaleX = _selectedTeam.ScaleY = 0.9f;
			_selectedTeam.ShowDebugName = false;
			this.AddChild(_selectedTeam);

			// Boss Image
			_bossImage = new BitmapBase(UserInterface.Assets.debug.MultiplayerMapBoss);
			_bossImage.Name = "bossImage";
			_bossImage.X = 560;
			_bossImage.Y = 190;
			_bossImage.ScaleX = _bossImage.ScaleY = 2.5f;
			this.AddChild(_bossImage);

			// Boss Health Bar
			_bossHealthBar = new ProgressBar(UserInterface.Assets.menuHeroInventory.xpBarBackground, UserInterface.Assets.menuHeroInventory.xpBarFill, 7.5f);
			_bossHealthBar.Name = "bossHealthBar";
			_bossHealthBar.X = 625f;
			_bossHealthBar.Y = 550f;
			_bossHealthBar.ScaleX = 0.7f;
			_bossHealthBar.ScaleY = 0.8f;
			_bossHealthBar.Percent = 0.65f;
			this.AddChild(_bossHealthBar);

			// Boss Health Text.
			_bossHealthText = new TextBase();
			_bossHealthText.Name = "bossHealthText";
			_bossHealthText.X = 480;
			_bossHealthText.Y = 555;
			_bossHealthText.Width = 573;
			_bossHealthText.Height = 200;
			_bossHealthText.FontSize = 35;
			_bossHealthText.Align = TextFormatAlign.Center;
			_bossHealthText.VAlign = TextFormatVAlign.Middle;
			_bossHealthText.TextColor = 0xffffff;
			_bossHealthText.HtmlText = "5000 / 10 000";
			this.AddChild(_bossHealthText);

			// Attack Button.
			_attackButton = new PlaceholderButton(450f, 100f, 0xd36300);
			_attackButton.Name = "attackButton";
			_attackButton.X = 1020;
			_attackButton.Y = 600;
			_attackButton.Label = "Attack";
			this.AddChild(_attackButton);

			// Close Button.
			_closeButton = new CloseButton();
			_closeButton.Name = "closeButton";
			_closeButton.X = 1425;
			_closeButton.Y = 70;
			this.AddChild(_closeButton);
		}
		#endregion Constructors

		#region Properties

		/// <summary>
		/// Wraps _root; token 14 reaches the same field as token 2.
		/// </summary>
		public RootManager Root { get { return _root; } set { _root = value; } }
		public int ExpeditionAmount { get; set; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// Call once after Root is set. Calling it again would attach every handler a second time,
		/// because each event here is subscribed with +=.
		/// </summary>
		public void Init()
		{
			// Get bridge instance.
			_inventoryBridge = _root.GetBridge<InventoryBridge>();

			// Handlers are attached before ItemCount is set, so ItemData events raised while the
			// lists fill their items reach them.
			_championsRoster.ItemData += ChampionsItemDataHandler;
			_championsRoster.ItemSelect += ChampionsItemSelectHandler;
			_championsRoster.ItemDeselect += HeroesItemDeselectHandler;

			_selectedTeam.ItemTap += TeamItemTapHandler;

			// Roster.
			_championsRoster.ItemCount = _inventoryBridge.GetChampionInventoryCount();

			// Selected Team.
			_selectedTeam.ItemCount = 4;

			_closeButton.TouchEnd += OnCloseTouched;
		}

		private void OnCloseTouched(Object sender, TouchEventArgs touchEvent)
		{
			// Detaching first means the popup stops listening to the button once it leaves the
			// display list. Parent must be non-null here, or the call throws.
			_closeButton.TouchEnd -= OnCloseTouched;
			this.Parent.RemoveChild(this);
		}

		/// <summary>
		/// Fills a roster cell on request. e.ItemIndex is a position in the bridge's sorted
		/// champion list, so roster order follows that list.
		/// </summary>
		private void ChampionsItemDataHandler(Object sender, ListViewItemEventArgs e)
		{
			// Data
			ChampionVO championVO = _inventoryBridge.GetChampionFromSortedList(e.ItemIndex);

			// Display
			ChampionPortraitItem championPortraitItem = (ChampionPortraitItem)e.DisplayItem;
			championPortraitItem.ChampionVO = championVO;
			championPortraitItem.ShowDebugName = false;
		}

		/// <summary>
		/// DisplayItem can be null, so only the visual update is guarded. The team is updated in
		/// every case.
		/// </summary>
		private void ChampionsItemSelectHandler(Object sender, ListViewItemEventArgs e)
		{
			// Update item state.
			ChampionPortraitItem championPortraitItem = (ChampionPortraitItem)e.DisplayItem;

			if (championPortraitItem != null)
			{
				// Reads the state from SelectedIndexes instead of setting true, so the item shows
				// whatever the roster actually holds.
				championPortraitItem.IsSelected = _championsRoster.SelectedIndexes.Contains(e.ItemIndex);
			}

			// Add to team.
			_selectedTeam.AddChampion(_inventoryBridge.GetChampionFromSortedList(e.ItemIndex));
		}

		/// <summary>
		/// Mirrors the select handler: it refreshes the item from SelectedIndexes and removes the
		/// same sorted-list champion from the team.
		/// </summary>
		private void HeroesItemDeselectHandler(Object sender, ListViewItemEventArgs e)
		{
			// Update item state.
			ChampionPortraitItem championPortraitItem = (ChampionPortraitItem)e.DisplayItem;

			if (championPortraitItem != null)
			{
				championPortraitItem.IsSelected = _championsRoster.SelectedIndexes.Contains(e.ItemIndex);
			}

			// Remove from team.
			_selectedTeam.RemoveChampion(_inventoryBridge.GetChampionFromSortedList(e.ItemIndex));
		}

		/// <summary>
		/// Undoes a roster selection from the team side when a team slot is tapped.
		/// </summary>
		private void TeamItemTapHandler(Object sender, ListViewItemEventArgs e)
		{
			// No champion at slot.
			if (_selectedTeam.Champions[e.ItemIndex] == null)
			{
				return;
			}

			// Remove champion from team.
			_selectedTeam.RemoveChampion(e.ItemIndex);

			// Calculate index for actual champion.
			int championIndex = _selectedTeam.GetActiveIndex(e.ItemIndex);

			// Unselect champion in roster.
			ChampionPortraitItem championPortraitItem = (ChampionPortraitItem)_championsRoster.GetItemByDataIndex(_championsRoster.SelectedIndexes[championIndex]);

			// GetItemByDataIndex can return null, and only the visual state depends on it.
			if (championPortraitItem != null)
			{
				championPortraitItem.IsSelected = false;
			}

			// Removing the entry from SelectedIndexes frees the roster selection; the team was
			// already updated above.
			_championsRoster.SelectedIndexes.RemoveAt(championIndex);
		}

		#endregion Methods

	
		/// <summary>
		/// Level zero addresses this class's members. Other levels go to the base's
		/// __n93c51a8a61f0a7dde6eca4fe with the level reduced by one.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);

				return;
			}

			switch (token)
			{
				// These token numbers must match the aus map. A new field needs an entry there and
				// a case in both switches.
				case 1: _background = (Sprite)value; break;
				case 2: _root = (RootManager)value; break;
				case 3: _bossText = (TextBase)value; break;
				case 4: _championsRoster = (ScrollableListBase)value; break;
				case 5: _closeButton = (CloseButton)value; break;
				case 6: _selectedTeam = (TeamLoadoutList)value; break;
				case 7: _titleText = (TextBase)value; break;
				case 8: _yourTeamText = (TextBase)value; break;
				case 9: _inventoryBridge = (InventoryBridge)value; break;
				case 10: _bossImage = (BitmapBase)value; break;
				case 11: _bossHealthBar = (ProgressBar)value; break;
				case 12: _bossHealthText = (TextBase)value; break;
				case 13: _attackButton = (PlaceholderButton)value; break;
				// Writes the same _root as token 2, through the Root setter.
				case 14: this.Root = (RootManager)value; break;
				// Unboxing cast: a value that is not a boxed int throws InvalidCastException.
				case 15: this.ExpeditionAmount = (int)value; break;
				// Any token outside 1 to 15 throws FastAccessException.
				default:
					throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Routed the same way as SetFastValue, returning the field or property that the token
		/// names.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}

			switch (token)
			{
				case 1: return _background;
				case 2: return _root;
				case 3: return _bossText;
				case 4: return _championsRoster;
				case 5: return _closeButton;
				case 6: return _selectedTeam;
				case 7: return _titleText;
				case 8: return _yourTeamText;
				case 9: return _inventoryBridge;
				case 10: return _bossImage;
				case 11: return _bossHealthBar;
				case 12: return _bossHealthText;
				case 13: return _attackButton;
				case 14: return this.Root;
				// The int is returned boxed as object.
				case 15: return this.ExpeditionAmount;
				default:
					throw new FastAccessException(token);
			}
		}

		
		#region Class Parsing

/// <summary>
/// The first call builds the 15-entry map, keyed by assembly-qualified type name plus member name.
/// Keys not found go to Sprite's lookup with the level raised by one.
/// </summary>
protected static int aus(FastTokenKey fastTokenKey, int level)
{
	if (__FastAccessMap == null)
	{
		__FastAccessMap = new Dictionary<FastTokenKey, int>(15)
		{
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "_background"), 1 },
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "_root"), 2 },
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "_bossText"), 3 },
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "_championsRoster"), 4 },
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "_closeButton"), 5 },
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "_selectedTeam"), 6 },
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "_titleText"), 7 },
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "_yourTeamText"), 8 },
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "_inventoryBridge"), 9 },
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "_bossImage"), 10 },
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "_bossHealthBar"), 11 },
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "_bossHealthText"), 12 },
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "_attackButton"), 13 },
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "Root"), 14 },
			{ new FastTokenKey("[UserInterface.dll]UserInterface.Debug.Menus.MultiplayerMap.Controls.MultiplayerMapGuildBossPopUp", "ExpeditionAmount"), 15 }
		};
	}

	int token;

	if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
	{
		token = global::Ixtarex.Engine.UI.Flash.Display.Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
	}
	else
	{
		// A found token gets the level stored from bit 24 up. For example, token 4 at level 1
		// becomes 4 | (1 << 24) = 16777220.
		token |= level << 24;
	}

	return token;
}


		#endregion Class Parsing

	}
}
