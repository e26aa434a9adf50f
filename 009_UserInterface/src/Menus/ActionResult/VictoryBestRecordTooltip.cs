/*
 * Shows a tooltip of champion portraits under a title, fading in and optionally dismissing itself
 * on a stage touch or after a delay. The constructor builds a fixed, non-scrolling portrait list.
 * RefreshData fills that list from a ChampionVO list and sets the title and the dismissal flags
 * that Show then reads, so RefreshData is expected to run before Show. The IFastAccess members
 * read and write the two fields by numeric token, and pass requests for deeper inheritance levels
 * to SimpleTooltip.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.ChampionPortraitItem;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Controls.CommonMisc;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActionResult
{
	class VictoryBestRecordTooltip :  SimpleTooltip, IFastAccess
	{
        /// <summary>
        /// Source of portrait data, read by item index in the item handler, so it must hold at
        /// least ItemCount entries.
        /// </summary>
        private List<ChampionVO> _champions;

        private ScrollableListBase list_champions;

        /// <summary>
        /// The list is drawn at 0.4 scale, so its 800-wide area covers about 320 units on screen.
        /// </summary>
        public VictoryBestRecordTooltip()
        :base(800,600,95,false,true)
		{
            //make the list for champions display
            list_champions = new ScrollableListBase(ListStrategies.StrategyRowWrapHorizontal, typeof(ChampionPortraitItem),
                    new Rectangle(0,0,900,300),  new Rectangle(0,0,800,300),
                    1,   1,
                    0,      20,    false,     
                    0.1f, 0.1f, 
                    0.75f, 20f);
       
                    list_champions.Name = "list_champions";
			        list_champions.X = 98;
			        list_champions.Y = 160;
			        list_champions.ScaleX = 0.4f;
			        list_champions.ScaleY = 0.4f;
                    list_champions.IsLocked = true;//need to be locked
                    list_champions.IsScrollable = false;//need idle after data refreshed
                    AddChild(list_champions);
		}

        public void RefreshData(List<ChampionVO> champions,string title)
        {
            if(champions != null)
            {
                _champions = champions;
                // The handler is attached only while ItemCount is assigned, so only item data
                // raised during that assignment is filled from this list. A null list leaves the
                // earlier items in place.
                list_champions.ItemData += ChampionsItemDataHandler;
			    list_champions.ItemCount = champions.Count;
                list_champions.ItemData -= ChampionsItemDataHandler;
            }

            tf_title.Width = 450;
            tf_title.AntiSpillType = AntiSpillType.AntiSpillBoth;
            tf_title.Text = title;

            // Show reads both flags: one attaches the stage touch handler and the other schedules
            // the delayed removal.
            ClickToRemove = true;
            AutoDispose = true;

        }

        public override void Show()
        {
            Alpha = 0;
            
            //resize background
            mc_background.ResizedWidth = 600;
            mc_background.ResizedHeight = 340;

            Visible = true;

            //fade in the whole content
            TweenLite.To(this, 250, new TweenLiteArgs { 
				Alpha = 1, 
            });

            //click stage to remove
            Stage.CaptureTouchBegin -= StageTouchEndHandler;
            // Detaching first keeps repeated Show calls from subscribing the handler more than
            // once.
            if (ClickToRemove)
                Stage.CaptureTouchBegin += StageTouchEndHandler;

            //delay dispose,restore the capture touch event handler
            if (AutoDispose)
                tween_delayCall = Tween.DelayedCall(5000, RemoveToolTip, null, _cancellationToken);

            Visible = true;
        }

        void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ChampionPortraitItem itemRender = e.DisplayItem as ChampionPortraitItem;

            // Rows of any other render type are left untouched.
            if (itemRender != null)
            {
                itemRender.ChampionVO =  _champions[e.ItemIndex];
            }

        }

		void IFastAccess.SetFastValue(int token,int level, object value)
        {
            // A nonzero level addresses a base-class field, one level down per step. Only level 0
            // uses this class's tokens 1 and 2.
            if (level != 0)
            {
                base.SetFastValue(token, level - 1, value);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        _champions =  (List<ChampionVO>)value;
                        break;
                    case 2:
                        list_champions = (ScrollableListBase)value;
                        break;

                    default:
                        throw new FastAccessException(token); 
                }
            }

        }

        /// <summary>
        /// Mirrors SetFastValue, with the same level handling and tokens, but returns the field
        /// instead of assigning it.
        /// </summary>
        object IFastAccess.GetFastValue(int token,int level)
        {
            if (level != 0)
            {
               return base.GetFastValue(token, level - 1);
            }

            switch (token)
            {
                case 1:
                    return  _champions;
                case 2:
                    return  list_champions;

                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Synchronized so that concurrent first calls build the shared map only once.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int FastAccessGetTokenID(FastTokenKey fastTokenKey,int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(2)
                {
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.VictoryBestRecordTooltip","_champions"),
                        1
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.VictoryBestRecordTooltip","list_champions"),
                        2
                    }
                };
            }

            int outValue;
            // Names not found here go to SimpleTooltip with the level raised by one, so the
            // returned ID records how far down the hierarchy the field lives.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out outValue))
            {
                return SimpleTooltip.FastAccessGetTokenID(fastTokenKey, level + 1);
            }
            else
            {
                // The level sits in bits 24 and above: list_champions at level 1 gives 2 | (1 <<
                // 24) = 16777218.
                outValue |= level << 24;
                return outValue;
            }
        }

		/// <summary>
		/// Name-to-token map shared by all instances and created on the first lookup.
		/// </summary>
		static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
