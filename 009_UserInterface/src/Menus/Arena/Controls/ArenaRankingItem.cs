/*
 * Builds one fixed-layout row of an arena PvP list, showing an opponent's avatar, name, level,
 * trophy score, four champion portraits, rewards and an action button. The constructor creates
 * every child once at hard-coded pixel positions. Assigning OpponentVO calls RefreshData, which
 * fills the texts and then shows, hides and moves children according to Type, so Type must be set
 * before the opponent is assigned. The two lists build their entries through creation handlers and
 * receive data through ItemData events. Releasing the action button hands the current opponent to
 * the Arena menu found on the root menu stack.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.Logic.Network.Local;
using Ixtarex.Engine.UI.Common;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Errors;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Profiling;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Utils;
using System;
using UserInterface;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;
using Object = System.Object;

namespace UserInterface.Menus.Arena.Controls
{
	public class ArenaRankingItem : Sprite
	{
		/// <summary>
		/// Read by the list data handlers as well as RefreshData; while it is null, RefreshData
		/// returns early and the row keeps whatever it showed before.
		/// </summary>
		private AsyncOpponentVO _opponentVO;

		private ArenaPlayerPortrait mc_portrait;

		private TextBase tf_level;

		private TextBase tf_playerName;

		/// <summary>
		/// Groups the defense frame and both defense texts so that one Visible flag shows or hides
		/// all three together.
		/// </summary>
		private Sprite mc_defense;

		private TextBase tf_defenseFailed;

		private TextBase tf_defenseTime;

		private ArenaPVPcurrency mc_PVPtrophies;

		private ListBase list_champions;

		private ListBase list_rewards;

		private ActionButton btn_action;

		private TextBase tf_won;

		/// <summary>
		/// The constructor assigns this field twice, so afterwards it refers only to the second
		/// separator at X 768; the first one, at X 445, is never referenced again and stays visible
		/// whatever the Type.
		/// </summary>
		private Sprite mc_separator;

		private TextBase tf_rankLabel;

		private TextBase tf_rankValue;

		private NineSliceBase mc_rewardFrame;

		/// <summary>
		/// The setter redraws immediately, using the current Type and the current visibility of the
		/// action button, so both must already be set as wanted.
		/// </summary>
		public AsyncOpponentVO OpponentVO
		{
			get
			{
				return _opponentVO;
			}
			set
			{
				_opponentVO = value;
				RefreshData();
			}
		}

		/// <summary>
		/// Changing Type alone does not redraw; it takes effect on the next OpponentVO assignment.
		/// </summary>
		public OpponentTypes Type
		{
			get; 
			set;
		}

		/// <summary>
		/// Captured once in the constructor from the background only, and returned by
		/// UpdateLocalBounds, so children reaching past the background do not enlarge the row's
		/// bounds.
		/// </summary>
		public Rectangle BoundsRect
		{
			get; 
			protected set;
		}

		public ArenaRankingItem()
		{
            BitmapBase mc_background = new BitmapBase(Assets.menuAsyncPvp.pvp_genericBar);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            mc_separator = new BitmapBase(Assets.menuAsyncPvp.pvp_genericBar_separation);
            mc_separator.Name = "mc_separation01";
            mc_separator.X = 445f;
            mc_separator.Y = 18f;
            AddChild(mc_separator);
            mc_separator = new BitmapBase(Assets.menuAsyncPvp.pvp_genericBar_separation);
            mc_separator.Name = "mc_separation02";
            mc_separator.X = 768f;
            mc_separator.Y = 18f;
            AddChild(mc_separator);
            // Its X is left at zero here and set in RefreshData, where the Rival case also widens
            // it.
            mc_rewardFrame = new NineSliceBase(Assets.menuAsyncPvp.pvp_reward_frame, 335f, 153f, new Rectangle(100f, 50f, -1f, 0f));
            mc_rewardFrame.Name = "mc_rewardFrame";
            mc_rewardFrame.Y = 23f;
            AddChild(mc_rewardFrame);
            // Starts with an empty label; its visibility later decides whether the Attack and
            // Defense rows show the WON text or the rewards list.
            btn_action = new ActionButton("");
            btn_action.Name = "btn_action";
            btn_action.X = 1618f;
            btn_action.Y = 33f;
            AddChild(btn_action);
            list_rewards = new ListBase(typeof(ArenaPVPcurrency));
            list_rewards.Name = "list_rewards";
            // Half the background height places the list on the row's vertical centre; the trophy
            // counter and the right-hand labels use the same Y.
            list_rewards.Y = mc_background.Height * 0.5f;
            list_rewards.CreateItemFunction = RewardsItemCreationHandler;
            AddChild(list_rewards);
            list_champions = new ListBase(typeof(ChampionPortraitItem));
            list_champions.Name = "list_champions";
            list_champions.Y = 96f;
            list_champions.CreateItemFunction = ChampionsItemCreationHandler;
            AddChild(list_champions);
            {
                mc_PVPtrophies = new ArenaPVPcurrency();
                mc_PVPtrophies.Name = "mc_PVPtrophies";
                mc_PVPtrophies.X = 550f;
                mc_PVPtrophies.Y = mc_background.Height * 0.5f;
                AddChild(mc_PVPtrophies);
                // Kept only as a local, so it is reachable only as a child of mc_defense.
                var mc_defenceFrame = new NineSliceBase(Assets.menuAsyncPvp.pvp_reward_frame, 289f, 153f, new Rectangle(100f, 50f, 45f, 0f));
                mc_defenceFrame.Name = "mc_defenceFrame";
                tf_defenseFailed = new TextBase();
                tf_defenseFailed.Name = "tf_defenseFailed";
                // The two defense lines sit 18 px above and below the frame's middle; with a frame
                // height of 153 that gives Y 58.5 and 94.5.
                tf_defenseFailed.Y = mc_defenceFrame.Height * 0.5f - 18f;
                tf_defenseFailed.Width = mc_defenceFrame.Width;
                tf_defenseFailed.FontSize = 30;
                tf_defenseFailed.FontName = "Roboto";
                tf_defenseFailed.TextColor = 15396086u;
                tf_defenseFailed.UseDefaultShadow = false;
                tf_defenseFailed.IsUpperCase = false;
                tf_defenseFailed.Text = "Defense failed";
                tf_defenseTime = new TextBase();
                tf_defenseTime.Name = "tf_defenseTime";
                tf_defenseTime.Y = mc_defenceFrame.Height * 0.5f + 18f;
                tf_defenseTime.Width = mc_defenceFrame.Width;
                tf_defenseTime.FontSize = 30;
                tf_defenseTime.FontName = "Roboto";
                tf_defenseTime.TextColor = 15396086u;
                tf_defenseTime.UseDefaultShadow = false;
                mc_defense = new Sprite();
                mc_defense.Name = "mc_defense";
                mc_defense.X = 466f;
                mc_defense.Y = 23f;
                AddChild(mc_defense);
                mc_defense.AddChild(mc_defenceFrame);
                mc_defense.AddChild(tf_defenseFailed);
                mc_defense.AddChild(tf_defenseTime);
            }
            tf_playerName = new TextBase();
            tf_playerName.Name = "tf_playerName";
            tf_playerName.X = 200f;
            tf_playerName.Y = 77f;
            tf_playerName.FontName = "BebasNeue";
            tf_playerName.FontSize = 50;
            tf_playerName.TextColor = 14011570u;
            tf_playerName.Width = 250f;
            tf_playerName.Align = TextFormatAlign.Left;
            tf_playerName.UseDefaultShadow = false;
            tf_playerName.IsUpperCase = true;
            AddChild(tf_playerName);
            tf_level = new TextBase();
            tf_level.Name = "tf_level";
            tf_level.X = 202f;
            tf_level.Y = 116f;
            tf_level.FontName = "Roboto";
            tf_level.FontSize = 30;
            tf_level.TextColor = 16768374u;
            tf_level.Width = 250f;
            tf_level.Align = TextFormatAlign.Left;
            tf_level.UseDefaultShadow = false;
            tf_level.IsUpperCase = false;
            AddChild(tf_level);
		    mc_portrait = new ArenaPlayerPortrait();
		    mc_portrait.Name = "mc_portrait";
		    mc_portrait.X = 96f;
		    mc_portrait.Y = 97.5f;
		    AddChild(mc_portrait);

		    tf_won = new TextBase();
		    tf_won.Name = "tf_won";
		    tf_won.X = 1472;
            tf_won.Y = mc_background.Height * 0.5f;
		    tf_won.FontName = "BebasNeue";
		    tf_won.FontSize = 80;
		    tf_won.TextColor = 14011570u;
		    tf_won.Width = 250f;
		    tf_won.UseDefaultShadow = false;
            // The glow is applied only to the WON label; it is set before the text, like the other
            // style properties.
            tf_won.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[] { new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(Ixtarex.Engine.Color32.FromARGB(0xFFFFDD76), 80f, 25f, 1f, false) };
            tf_won.IsUpperCase = true;
		    tf_won.Text = "WON";
		    AddChild(tf_won);

            tf_rankLabel = new TextBase();
            tf_rankLabel.Name = "tf_rankLabel";
            tf_rankLabel.X = 1445;
            tf_rankLabel.Y = mc_background.Height * 0.5f;
            tf_rankLabel.TextColor = 16768374u;
            tf_rankLabel.FontName = "BebasNeue";
            tf_rankLabel.FontSize = 80;
            tf_rankLabel.UseDefaultShadow = false;
            tf_rankLabel.Text = "RANK:";
            tf_rankLabel.Align = TextFormatAlign.Left;
            AddChild(tf_rankLabel);

            tf_rankValue = new TextBase();
            tf_rankValue.Name = "tf_rankValue";
            tf_rankValue.X = 1520;
            tf_rankValue.Y = mc_background.Height * 0.5f;
            tf_rankValue.TextColor = 14011570u;
            tf_rankValue.FontName = "BebasNeue";
            tf_rankValue.FontSize = 80;
            tf_rankValue.UseDefaultShadow = false;
            tf_rankValue.Align = TextFormatAlign.Center;
            tf_rankValue.Width = 166f;
            AddChild(tf_rankValue);

		    // Measured after every child has been added, but only the background's bounds are
		    // taken, expressed in this item's coordinate space.
		    BoundsRect = mc_background.GetBounds(this);

		    // Handlers are attached last, once all the children they touch have been created.
		    btn_action.TouchEnd += ActionTouchEndHandler;
		    list_champions.ItemData += ChampionsItemDataHandler;
		    list_rewards.ItemData += RewardsItemDataHandler;
        }

		public override Rectangle UpdateLocalBounds()
		{
			return BoundsRect;
		}

		/// <summary>
		/// Reaches the root manager through the stage by its global name, so the row must be on the
		/// stage; the cast requires that child to be a RootManager.
		/// </summary>
		private void ActionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		    var arenaCentering = ((RootManager)Stage.GetChildByName(Global.RootName)).MenuStack.GetMenuByType<Arena>();
			arenaCentering.OnActionButtonReleased(OpponentVO);
		}

		/// <summary>
		/// Places portraits 150 px apart at width 135, so items 0 to 3 sit at X 0, 150, 300 and 450
		/// with a 15 px gap between them.
		/// </summary>
		private DisplayObject ChampionsItemCreationHandler(int itemIndex, Object[] args)
		{
            var championPortrait = new ChampionPortraitItem
            {
                Name = "item_" + itemIndex,
                X = 150 * itemIndex,
                Width = 135
            };
            // Setting Width changes ScaleX; copying it to ScaleY keeps the portrait's proportions.
            championPortrait.ScaleY = championPortrait.ScaleX;
            return championPortrait;
        }

		/// <summary>
		/// The list index maps straight into the loadout, and since RefreshData always asks for
		/// four items, the loadout needs at least four entries.
		/// </summary>
		private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		    var championPortrait = (ChampionPortraitItem)e.DisplayItem;
		    championPortrait.ChampionVO = _opponentVO.Loadout[e.ItemIndex];
        }

		/// <summary>
		/// Reward entries are spaced 175 px apart, so item 2 sits at X 350.
		/// </summary>
		private DisplayObject RewardsItemCreationHandler(int itemIndex, Object[] args)
		{
		    var rewardPortrait = new ArenaPVPcurrency();
		    rewardPortrait.Name = "item_" + itemIndex;
            rewardPortrait.X = 175 * itemIndex;
            return rewardPortrait;
		}

		private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ArenaPVPcurrency arenaPVPcurrency = (ArenaPVPcurrency)e.DisplayItem;
		}

		/// <summary>
		/// Sets the shared texts first, then lets the Type switch decide which parts show and where
		/// the lists sit; an unmatched Type changes nothing beyond the shared fields.
		/// </summary>
		private void RefreshData()
		{
			if (_opponentVO == null)
			{
				return;
			}
            mc_portrait.ImagePath = this._opponentVO.AvatarPath;
			tf_level.Text = "Lvl " + _opponentVO.Level;
			tf_playerName.Text = _opponentVO.PlayerName;

            mc_PVPtrophies.Amount = TextUtilities.FormatNumber(this._opponentVO.Score, 4, 2, 1);
            mc_PVPtrophies.IconPath = "currencies/Pvp/AsyncPVPTrophy.png";

            // Always four champion slots, whatever the loadout length.
            list_champions.ItemCount = 4;
            // Attack and Defense leave the button's visibility untouched, so a row with the button
            // shows rewards and one without it shows WON; Rival and Ranking set the button
            // themselves.
            switch (Type)
			{
                case OpponentTypes.Attack:
                    mc_defense.Visible = false;
                    mc_PVPtrophies.Visible = true;
                    tf_won.Visible = !btn_action.Visible;
                    list_rewards.Visible = btn_action.Visible;
                    mc_separator.Visible = true;
                    list_champions.X = 875f;
                    list_rewards.X = 1485f;
                    mc_rewardFrame.X = 1424f;
                    tf_rankLabel.Visible = false;
                    tf_rankValue.Visible = false;
				    break;
                case OpponentTypes.Defense:
                    mc_defense.Visible = true;
                    mc_PVPtrophies.Visible = false;
                    tf_won.Visible = !btn_action.Visible;
                    list_rewards.Visible = btn_action.Visible;
                    mc_separator.Visible = true;
                    list_champions.X = 875f;
                    list_rewards.X = 1485f;
                    mc_rewardFrame.X = 1424f;
                    tf_rankLabel.Visible = false;
                    tf_rankValue.Visible = false;
                    break;
                // The Rival layout moves the champions left to 565, hides the separator and trophy
                // counter, and always shows the action button.
                case OpponentTypes.Rival:
                    mc_defense.Visible = false;
                    mc_PVPtrophies.Visible = false;
                    btn_action.Visible = true;
                    tf_won.Visible = false;
                    mc_separator.Visible = false;
                    list_champions.X = 565f;
                    // The rewards list is shifted left 160 px for each item beyond the first: with
                    // 3 items X becomes 1485 - 2 * 160 = 1165, and with 1 item it stays at 1485.
                    list_rewards.X = 1485 - (list_rewards.ItemCount - 1) * 160;
                    mc_rewardFrame.X = 1259f;
                    // Only this case resizes the frame; the other cases set its X alone, so a row
                    // first drawn as Rival and then as another Type keeps the 500 px width.
                    mc_rewardFrame.Resize(500f, 153f);
                    tf_rankLabel.Visible = false;
                    tf_rankValue.Visible = false;
                    break;
                // The Ranking layout hides the button, rewards and WON and shows the rank label
                // with the opponent's rank.
                case OpponentTypes.Ranking:
					mc_defense.Visible = false;
					btn_action.Visible = false;
					mc_PVPtrophies.Visible = true;
					tf_won.Visible = false;
					list_rewards.Visible = false;
					mc_separator.Visible = true;
					list_champions.X = 875f;
					list_rewards.X = 1485f;
					mc_rewardFrame.X = 1424f;
                    // Only the Ranking case writes the rank text; the other cases just hide it.
                    tf_rankValue.Text = this._opponentVO.Rank.ToString();
                    tf_rankLabel.Visible = true;
                    tf_rankValue.Visible = true;
                    break;
			}
		}
	}
}
