/*
 * Shows one research building as a fixed-size card. The card is a dark 542×948 panel holding a
 * name, an icon, a separator, a description, a purchase button and a hidden lock overlay. The
 * constructor builds and positions every child once. Assigning BuildingVO stores the value and at
 * once repaints the texts, cost and lock state through RefreshDisplay. The IFastAccess members and
 * FastAccessToken map member names to small integer tokens, so fields can be read or written by
 * token; anything not declared here is forwarded to Sprite.
 */
using Ixtarex.Aspects;
using UserInterface.Bridges.Research.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Research.Controls
{
    public class ResearchBuildingItem : Sprite, IFastAccess
    {
        /// <summary>
        /// Backing field for BuildingVO. Writing it directly, as fast token 1 does, skips
        /// RefreshDisplay, so the card keeps showing the previous building.
        /// </summary>
        private BuildingVO _buildingVO;

        protected TextBase                  tf_name = null;
        protected ImageLoaderBase           mc_icon = null;
        protected TextBase                  tf_description = null;
        protected PurchaseButton            btn_purchase = null;

        /// <summary>
        /// Overlay made visible only while the building is locked; it holds the lock background,
        /// outline and icon.
        /// </summary>
        protected Sprite                    mc_locked = null;
        protected Sprite                    mc_background;

        public BuildingVO BuildingVO
        {
            get { return _buildingVO; }
            set
            {
                _buildingVO = value; 
                // Every assignment repaints, and RefreshDisplay dereferences the value and its
                // Levels without checks, so the assigned value must be non-null.
                RefreshDisplay();
            }
        }

        public ResearchBuildingItem()
        {
            mc_background           = Draw.DrawRectangle(0, 0, 542, 948, 0x2b293f, null);
            mc_background.Name      = "mc_background";
            AddChild(mc_background);

            // Added right after the background, so every child added later in this constructor
            // (separator, button, texts, icon) is drawn above the lock overlay in display-list
            // order.
            mc_locked = new Sprite();
            mc_locked.Name = "mc_locked";
            mc_locked.Visible = false;
            AddChild(mc_locked);


            var locked_bkg = Draw.DrawRoundRectangle(523, 742, 30, 0, null);
            locked_bkg.Name = "mc_lockedBackground";
            mc_locked.AddChild(locked_bkg);
            // The outline spans -167 to 207 horizontally and -190 to 190 vertically around its own
            // origin, so moving it to (262, 350) centers it on the same point as the lock icon.
            var locked_outline = Draw.DrawRoundRectangle(-167, -190, 374, 380, null);
            locked_outline.Name = "mc_lockedOutline";
            locked_outline.X = 262;
            locked_outline.Y = 350;
            mc_locked.AddChild(locked_outline);
            var locked_icon = new BitmapBase(Assets.commonIcons.icon_lock_small);
            locked_icon.Name = "lockedIcon";
            // Center is called before X and Y are set, so the position given next applies to the
            // already centered icon and both lock pieces share the point (262, 350).
            locked_icon.Center();
            locked_icon.X = 262;
            locked_icon.Y = 350;
            mc_locked.AddChild(locked_icon);

            // Refill Line

            var mc_refill = new BitmapBase(Assets.menuShop.shop_refill_separator);
            mc_refill.Name = "mc_separator";
            mc_refill.X = 44;
            mc_refill.Y = 128;
            AddChild(mc_refill);



            // Purchase button

            btn_purchase = new PurchaseButton();
            btn_purchase.Name = "btn_purchase";
            btn_purchase.X = 75;
            btn_purchase.Y = 610;
            AddChild(btn_purchase);

            // description

            tf_description            = new TextBase();
            tf_description.Name       = "tf_description";
            tf_description.X          = 45;
            tf_description.Y          = 556;
            // Width 542 - 90 = 452 leaves the same 45 px margin on both sides as X = 45; this
            // relies on mc_background already being drawn.
            tf_description.Width      = mc_background.Width - 90;
            tf_description.FontName   = "BebasNeue";
            tf_description.FontSize   = 80;
            tf_description.TextColor  = 0xeaecf6;
            tf_description.UseDefaultShadow = true;
            AddChild(tf_description);

            mc_icon = new ImageLoaderBase(345, 354);
            mc_icon.Name = "mc_icon";
            mc_icon.X = 45;
            mc_icon.Y = 138;
            AddChild(mc_icon);

            tf_name = new TextBase();
            tf_name.Name = "tf_name";
            tf_name.X = 45;
            tf_name.Y = 78;
            tf_name.Width = mc_background.Width - 90;
            tf_name.FontName = "BebasNeue";
            tf_name.FontSize = 80;
            tf_name.TextColor = 0xffdd76;
            tf_name.UseDefaultShadow = false;
            AddChild(tf_name);

            // Computed last, after the button has been placed at (75, 610), and in this item's
            // coordinates, so HitRect matches where the button sits inside the card rather than
            // the whole 542×948 panel.
            HitRect = btn_purchase.GetBounds(this);
        }


        /// <summary>
        /// Repaints from BuildingVO in two phases: fields shared by both states, then either the
        /// locked or the unlocked branch. Each branch sets the same four members, so a list item
        /// reused for another building keeps no state from the last one.
        /// </summary>
        private void RefreshDisplay()
        {
            tf_name.Text                = BuildingVO.Id;
            mc_icon.ImagePath           = "shop/cash_refill_energy_pve.png";
            btn_purchase.CurrencyId     = "Hard";
            // Shows the price of the next level. With CurrentLevel 2 the cost is read from
            // Levels[3], so Levels needs an entry one past the current level.
            btn_purchase.Cost           = BuildingVO.Levels[BuildingVO.CurrentLevel+1].Cost;

            // check lock conditions
            if (BuildingVO.LockingBuildingId != "unassigned")
            {
                // The literal "unassigned" marks a building with no prerequisite. Any other id,
                // for example "Lab", gives "You need to research Lab first!", disables the button
                // and swaps the icon for the lock overlay.
                tf_description.Text = string.Format("You need to research {0} first!", BuildingVO.LockingBuildingId);
                btn_purchase.MouseEnabled = false;
                mc_locked.Visible = true;
                mc_icon.Visible = false;
                return;
            }
            else
            {
                // When Element is not None, its name is appended in parentheses after the stat
                // text; with None the suffix is the empty string.
                tf_description.Text = string.Format("A fancy building increasing {0}{1}", BuildingVO.GetStat(), BuildingVO.Element!= Game.Element.None? string.Format(" ({0})",BuildingVO.Element.ToString()): "");
                btn_purchase.MouseEnabled = true;
                mc_locked.Visible = false;
                mc_icon.Visible = true;
            }

        }

        /// <summary>
        /// Level 0 means the token names a member declared here; higher levels belong to ancestor
        /// classes and go to Sprite with the level reduced by one. Token 8 goes through the
        /// BuildingVO setter and repaints, while token 1 only replaces the field.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.SetFastValue(token, level - 1, value);
                return;
            }
            switch (token)
            {
                case 1:
                {
                    this._buildingVO = ((BuildingVO)(value));
                    break;
                }
                case 2:
                {
                    this.tf_name = ((UserInterface.Components.TextBase)(value));
                    break;
                }
                case 3:
                {
                    this.mc_icon = ((UserInterface.Components.ImageLoaderBase)(value));
                    break;
                }
                case 4:
                {
                    this.tf_description = ((UserInterface.Components.TextBase)(value));
                    break;
                }
                case 5:
                {
                    this.btn_purchase = ((UserInterface.Controls.CommonButtons.PurchaseButton)(value));
                    break;
                }
                case 6:
                {
                    this.mc_locked = ((Ixtarex.Engine.UI.Flash.Display.Sprite)(value));
                    break;
                }
                case 7:
                {
                    this.mc_background = ((Ixtarex.Engine.UI.Flash.Display.Sprite)(value));
                    break;
                }
                case 8:
                {
                    this.BuildingVO = ((BuildingVO)(value));
                    break;
                }
                default:
                {
                    // At level 0, tokens outside 1 to 8 are not members of this class, so they
                    // raise FastAccessException instead of being ignored.
                    throw new FastAccessException(token);
                }
            }
        }

        /// <summary>
        /// Uses the same token numbering as SetFastValue and forwards nonzero levels to the base
        /// class in the same way.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.GetFastValue(token, level - 1);
            }
            switch (token)
            {
                case 1:
                {
                    return this._buildingVO;
                }
                case 2:
                {
                    return this.tf_name;
                }
                case 3:
                {
                    return this.mc_icon;
                }
                case 4:
                {
                    return this.tf_description;
                }
                case 5:
                {
                    return this.btn_purchase;
                }
                case 6:
                {
                    return this.mc_locked;
                }
                case 7:
                {
                    return this.mc_background;
                }
                case 8:
                {
                    return this.BuildingVO;
                }
                default:
                {
                    throw new FastAccessException(token);
                }
            }
        }

        /// <summary>
        /// Built lazily: a lookup from assembly-qualified type name plus member name to token,
        /// which stays null until the first FastAccessToken call.
        /// </summary>
        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap = null;

        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls cannot
        /// build the map twice or read it half filled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int FastAccessToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(8) {
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Research.Controls.ResearchBuildingItem", "_buildingVO"), 1 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Research.Controls.ResearchBuildingItem", "tf_name"), 2 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Research.Controls.ResearchBuildingItem", "mc_icon"), 3 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Research.Controls.ResearchBuildingItem", "tf_description"), 4 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Research.Controls.ResearchBuildingItem", "btn_purchase"), 5 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Research.Controls.ResearchBuildingItem", "mc_locked"), 6 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Research.Controls.ResearchBuildingItem", "mc_background"), 7 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Research.Controls.ResearchBuildingItem", "BuildingVO"), 8 }
                };
            }
            int _token;
            if (__FastAccessMap.TryGetValue(fastTokenKey, out _token))
            {
                // The class level is packed into bits 24 and above: tf_name at level 1 gives 2 |
                // (1 << 24) = 16777218.
                _token |= (level << 24);
            }
            else
            {
                // Names not declared here are resolved by Sprite, one level further up the
                // hierarchy.
                _token = Sprite.__FastMethod(fastTokenKey, level + 1);
            }
            return _token;
        }
    }
}
