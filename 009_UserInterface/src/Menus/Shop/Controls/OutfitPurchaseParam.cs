/*
 * Bundles outfit data, an element, a shop item view object and a parameterless callback into one
 * holder whose properties stay settable after construction.
 */
using System;
using Game;
using UserInterface.Bridges.Shop.VO;

namespace UserInterface.Menus.Shop.Controls {
    public class OutfitPurchaseParam{

        public OutfitData OutfitData {
            get;
            set;
        }
        
        public Element Element {
            get;
            set;
        }

        public ShopItemVO ItemVO{
            get;
            set;
        }

        public Action Callback {
            get;
            set;
        }

        /// <summary>
        /// Stores each argument as given without checks, so any property may start out null.
        /// </summary>
        public OutfitPurchaseParam(OutfitData outfitData, Element element, ShopItemVO itemVO, Action callback)
        {
            OutfitData = outfitData;
            Element = element;
            ItemVO = itemVO;
            Callback = callback;
        }
    }
}
