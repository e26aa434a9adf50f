using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// The panel of one gear: its slot, level and stars, its set and battle rating, and the
	/// buttons that the inventory, the shop and the sell screen act on (close, equip, remove, power
	/// up, sell). Close hides the panel.
	/// </summary>
	public class ChampionInventoryGearDetail : ContainerBase
	{
		private GearVO _gearVO;

		private Sprite mc_background;
		private Sprite mc_setEffect;
		private TextBase tf_setAmount;
		private TextBase tf_name;
		private TextBase tf_level;
		private TextBase tf_battleRating;
		private TextBase tf_mainStat;
		private SimpleButton btn_close;
		private SimpleButton btn_equip;
		private SimpleButton btn_remove;
		private SimpleButton btn_powerUp;
		private SimpleButton btn_sell;

		public GearVO GearVO
		{
			get { return _gearVO; }
			set
			{
				_gearVO = value;
				RefreshDisplay();
			}
		}

		public Sprite AssetBackground
		{
			get { return mc_background; }
		}

		public Sprite AssetSetEffect
		{
			get { return mc_setEffect; }
		}

		public TextBase AssetSetAmount
		{
			get { return tf_setAmount; }
		}

		// The gear's main stat; the inventory colours it by how it compares with the equipped one.
		public TextBase AssetMainStatTF
		{
			get { return tf_mainStat; }
		}

		public SimpleButton ButtonClose
		{
			get { return btn_close; }
		}

		public SimpleButton ButtonEquip
		{
			get { return btn_equip; }
		}

		public SimpleButton ButtonRemove
		{
			get { return btn_remove; }
		}

		public SimpleButton ButtonPowerUp
		{
			get { return btn_powerUp; }
		}

		public SimpleButton ButtonSell
		{
			get { return btn_sell; }
		}

		public ChampionInventoryGearDetail()
		{
			mc_background = new Sprite();
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			mc_setEffect = new Sprite();
			mc_setEffect.Name = "mc_setEffect";
			mc_content.AddChild(mc_setEffect);
			tf_setAmount = AddText("tf_setAmount", 40f);
			tf_name = AddText("tf_name", 100f);
			tf_level = AddText("tf_level", 160f);
			tf_battleRating = AddText("tf_battleRating", 220f);
			tf_mainStat = AddText("tf_mainStat", 260f);
			btn_close = AddButton("btn_close", "menu.common_btn_close", 0f);
			btn_equip = AddButton("btn_equip", "menu.inventory_btn_equip", 300f);
			btn_remove = AddButton("btn_remove", "menu.inventory_btn_remove", 420f);
			btn_powerUp = AddButton("btn_powerUp", "menu.inventory_btn_powerup", 540f);
			btn_sell = AddButton("btn_sell", "menu.inventory_btn_sell", 660f);
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		private TextBase AddText(string name, float y)
		{
			var text = new TextBase();
			text.Name = name;
			text.Y = y;
			text.Width = 500f;
			mc_content.AddChild(text);
			return text;
		}

		private SimpleButton AddButton(string name, string labelId, float y)
		{
			var button = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			button.Name = name;
			button.Y = y;
			button.LabelID = labelId;
			mc_content.AddChild(button);
			return button;
		}

		/// <summary>
		/// Takes the action buttons off the panel, for a screen that only shows the gear.
		/// </summary>
		public void RemoveAllButtons()
		{
			foreach (var button in new[] { btn_equip, btn_remove, btn_powerUp, btn_sell })
			{
				if (button.Parent != null)
				{
					button.Parent.RemoveChild(button);
				}
			}
		}

		private void RefreshDisplay()
		{
			if (_gearVO == null)
			{
				tf_name.Text = tf_level.Text = tf_battleRating.Text = tf_setAmount.Text = tf_mainStat.Text = "";
				return;
			}
			tf_name.StringID = _gearVO.SlotStringID;
			tf_level.Text = LocalizationManager.ParseStringID("menu.common_playerlevel", _gearVO.DisplayLevel);
			tf_battleRating.Text = _gearVO.BattleRating.ToString();
			tf_setAmount.Text = _gearVO.GearSetType.ToString();
			tf_mainStat.Text = _gearVO.MainStats != null ? _gearVO.MainStats.Type + " " + _gearVO.MainStats.Value : "";
		}

		/// <summary>
		/// Reads the gear again after it changed (a power-up, an equip). Given the champion the
		/// gear would go on, the panel offers equipping; without one (the gear a champion wears),
		/// removing it.
		/// </summary>
		public void RefreshNewsIcons(ChampionVO champion = null)
		{
			btn_equip.Visible = champion != null;
			btn_remove.Visible = champion == null && _gearVO != null && _gearVO.Equipped;
			RefreshDisplay();
		}

		protected virtual void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Hide();
		}
	}
}
