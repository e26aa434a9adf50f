/*
 * Shows a champion's outfit collection progress on a portrait tile. RefreshData(RootManager) looks
 * up the hero's outfits, can drop the Common ones, counts how many of them the profile has
 * unlocked, and writes "unlocked/total" in one of two colors. The constructor builds the count
 * text and a gradient frame, and HasBackground turns that frame on or off. The IFastAccess members
 * map four members to integer tokens and pass any other token, or any nonzero level, up to the
 * base class.
 */
using Game;
using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Managers;

namespace UserInterface.Menus.Inventory.Controls
{
    public class CollectionBookOutfitItem : ChampionPortraitItem, IFastAccess
    {
        private TextBase tf_count;

        private AssetBase mc_gradientBg;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Stores nothing of its own; it reads and writes the gradient frame's visibility, so it
        /// depends on the frame built in the constructor.
        /// </summary>
        public bool HasBackground
        {
            get
            {
                return this.mc_gradientBg.Visible;
            }
            set
            {
                this.mc_gradientBg.Visible = value;
            }
        }
        /// <summary>
        /// When true, RefreshData leaves Common-rarity outfits out of both the total and the
        /// unlocked count.
        /// </summary>
        public bool NotClassic
        {
            get;
            set;
        }
        public CollectionBookOutfitItem()
        {
            this.tf_count = new TextBase();
            this.tf_count.Name = "tf_count";
            this.tf_count.FontName = "LatinTitle";
            this.tf_count.FontSize = 50;
            this.tf_count.ScaleX = 1.5f;
            this.tf_count.ScaleY = 1.5f;
            this.tf_count.Width = 168f;
            this.tf_count.Y = 295f;
            this.mc_holder.AddChild(this.tf_count);
            // The base portrait's element indicator is hidden on this tile.
            this.mc_elementIndicator.Visible = false;
            this.mc_gradientBg = new AssetBase(menuOutfits.outfit_collectionBook_gradientFrame);
            this.mc_gradientBg.Name = "mc_gradientBg";
            this.mc_gradientBg.ScaleX = 1.25f;
            this.mc_gradientBg.ScaleY = 1.25f;
            this.mc_gradientBg.X = -200f;
            this.mc_gradientBg.Y = -145f;
            // Inserted at child index 0 instead of appended, so it comes before every child the
            // base class has already added.
            base.AddChildAt(this.mc_gradientBg, 0);
        }
        protected override void RefreshData()
        {
            base.RefreshData();
        }
        /// <summary>
        /// Needs ChampionVO to be set, because its HeroID selects the outfit list and its Element
        /// goes to each IsUnlocked check.
        /// </summary>
        public void RefreshData(RootManager root)
        {
            List<OutfitData> list = root.Stage.World.GetGlobalComponent<OutfitDataComponent>().GetOutfitDataListByHeroId(this.ChampionVO.HeroID);
            int unlockedCount = 0;
            if (this.NotClassic)
            {
                list = list.FindAll((OutfitData x) => x.Rarity != Rarity.Type.Common);
                // An owned outfit counts only if its ID is in the filtered list and it is unlocked
                // for the champion's element.
                unlockedCount = root.Profile.Outfits.Count((OutfitDef x) => list.Exists((OutfitData y) => y.OutfitID == x.OutfitID) && x.IsUnlocked(this.ChampionVO.Element));
            }
            else
            {
                unlockedCount = root.Profile.Outfits.Count((OutfitDef x) => list.Exists((OutfitData y) => y.OutfitID == x.OutfitID) && x.IsUnlocked(this.ChampionVO.Element));
            }
            this.tf_count.Text = string.Format("{0}/{1}", unlockedCount, list.Count);
            // With 3 of 5 unlocked the text is "3/5" in the first color, and with 5 of 5 it uses
            // the second color. A hero with no outfits shows "0/0" in the first color, because the
            // zero check comes first.
            if (unlockedCount == 0 || unlockedCount < list.Count)
            {
                this.tf_count.TextColor = 5923946u;
                return;
            }
            this.tf_count.TextColor = 15396086u;
        }
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // The level says how many class steps up the token belongs to, and each hand-off to
            // the base class lowers it by one.
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            switch (token)
            {
            case 1:
                this.tf_count = (TextBase)value;
                return;
            case 2:
                this.mc_gradientBg = (AssetBase)value;
                return;
            case 3:
                this.HasBackground = (bool)value;
                return;
            case 4:
                this.NotClassic = (bool)value;
                return;
            default:
                // Tokens 1 to 4 are the only ones this class handles at level 0.
                throw new FastAccessException(token);
            }
        }
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            switch (token)
            {
            case 1:
                return this.tf_count;
            case 2:
                return this.mc_gradientBg;
            case 3:
                return this.HasBackground;
            case 4:
                return this.NotClassic;
            default:
                throw new FastAccessException(token);
            }
        }
        /// <summary>
        /// Synchronized on a static method locks on the type, so two threads cannot both build the
        /// map at the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int GetFastAccessToken(FastTokenKey fastTokenKey, int level)
        {
            if (CollectionBookOutfitItem.__FastAccessMap == null)
            {
                CollectionBookOutfitItem.__FastAccessMap = new Dictionary<FastTokenKey, int>(4)
                {

                    {

                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.CollectionBookOutfitItem", "tf_count"),
                        1
                    },

                    {

                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.CollectionBookOutfitItem", "mc_gradientBg"),
                        2
                    },

                    {

                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.CollectionBookOutfitItem", "HasBackground"),
                        3
                    },

                    {

                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.CollectionBookOutfitItem", "NotClassic"),
                        4
                    }
                };
            }
            int result;
            if (!CollectionBookOutfitItem.__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                // A name not found here is looked up in the base class with the level raised by
                // one, which matches the decrement in GetFastValue and SetFastValue.
                result = ChampionPortraitItem.drh(fastTokenKey, level + 1);
            }
            else
            {
                // The level is stored in bits 24 and up, next to the token. For example, tf_count
                // at level 2 gives 1 | (2 << 24) = 33554433.
                result |= level << 24;
            }
            return result;
        }
    }
}
