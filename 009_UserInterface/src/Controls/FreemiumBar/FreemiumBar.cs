using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;

namespace UserInterface.Controls.FreemiumBar
{
	/// <summary>
	/// The bar over the menus: the focused menu's title, its currencies and energies with the
	/// player's amounts, the player's avatar and battle rating, and the back and home buttons. A
	/// menu may take over back and home (OnBackPressed, OnHomePressed); otherwise back pops the
	/// menu and home goes back to the root's menu.
	/// </summary>
	public class FreemiumBar : Control
	{
		private TextBase tf_title;

		private TextBase tf_battleRate;

		private ImageLoaderBase mc_avatar;

		private TextBase tf_playerName;

		private Sprite mc_currencyHolder;

		private SimpleButton btn_back;

		private SimpleButton btn_home;

		private SimpleButton btn_wallet;

		private Sprite mc_championHolder;

		private TextBase tf_championName;

		private TextBase tf_championLevel;

		private LinearStarComponent cmp_championStars;

		private int _championLevel;

		private List<string> _currencies = new List<string>();

		private List<string> _energies = new List<string>();

		public Action OnBackPressed { get; set; }

		public Action OnHomePressed { get; set; }

		public bool IsRootMenu { get; set; }

		/// <summary>Opens the wallet (the player's currencies); a screen may hide it.</summary>
		public SimpleButton ButtonWallet => btn_wallet;

		/// <summary>The champion shown in the bar (its name, level and stars) on the champion screens.</summary>
		public Sprite HolderChampion => mc_championHolder;

		public string ChampionNameStrId
		{
			get { return tf_championName.StringID; }
			set { tf_championName.StringID = value; }
		}

		public int ChampionLevel
		{
			get { return _championLevel; }
			set
			{
				_championLevel = value;
				tf_championLevel.Text = value.ToString();
			}
		}

		public int ChampionStar
		{
			get { return cmp_championStars.Tier; }
			set { cmp_championStars.Tier = value; }
		}

		public StarType ChampionStarType
		{
			get { return cmp_championStars.Type; }
			set { cmp_championStars.Type = value; }
		}

		public FreemiumDisplayType DisplayType { get; set; }

		public string Title
		{
			get
			{
				return tf_title.StringID;
			}
			set
			{
				tf_title.StringID = value;
			}
		}

		public string PlayerAvatar
		{
			get
			{
				return mc_avatar.ImagePath;
			}
			set
			{
				mc_avatar.ImagePath = value;
			}
		}

		/// <summary>The player's name beside the avatar (the screen that renames the player sets it).</summary>
		public string PlayerName
		{
			get
			{
				return tf_playerName.Text;
			}
			set
			{
				tf_playerName.Text = value;
			}
		}

		public int PlayerBattleRate
		{
			get
			{
				return _battleRate;
			}
			set
			{
				_battleRate = value;
				tf_battleRate.Text = Utilities.TextUtilities.FormatNumber(value);
			}
		}

		private int _battleRate;

		public List<string> Currencies
		{
			get
			{
				return _currencies;
			}
			set
			{
				_currencies = value ?? new List<string>();
				RefreshCurrencies();
			}
		}

		public List<string> Energies
		{
			get
			{
				return _energies;
			}
			set
			{
				_energies = value ?? new List<string>();
				RefreshCurrencies();
			}
		}

		public FreemiumBar()
		{
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			AddChild(tf_title);
			mc_avatar = new ImageLoaderBase(90f, 90f);
			mc_avatar.Name = "mc_avatar";
			AddChild(mc_avatar);
			tf_playerName = new TextBase();
			tf_playerName.Name = "tf_playerName";
			tf_playerName.X = 100f;
			AddChild(tf_playerName);
			tf_battleRate = new TextBase();
			tf_battleRate.Name = "tf_battleRate";
			AddChild(tf_battleRate);
			mc_currencyHolder = new Sprite();
			mc_currencyHolder.Name = "mc_currencyHolder";
			AddChild(mc_currencyHolder);
			btn_back = new SimpleButton();
			btn_back.Name = "btn_back";
			btn_back.TouchEnd += (sender, e) => OnBackKeyPress();
			AddChild(btn_back);
			btn_home = new SimpleButton();
			btn_home.Name = "btn_home";
			btn_home.TouchEnd += (sender, e) => OnHomeKeyPress();
			AddChild(btn_home);
			btn_wallet = new SimpleButton();
			btn_wallet.Name = "btn_wallet";
			btn_wallet.TouchEnd += (sender, e) => Utilities.DisplayObjectUtilities.GetRoot(Stage)?.MenuStack.Push(typeof(Menus.Wallet.Wallet));
			AddChild(btn_wallet);
			mc_championHolder = new Sprite();
			mc_championHolder.Name = "mc_championHolder";
			mc_championHolder.Visible = false;
			AddChild(mc_championHolder);
			tf_championName = new TextBase();
			tf_championName.Name = "tf_championName";
			mc_championHolder.AddChild(tf_championName);
			tf_championLevel = new TextBase();
			tf_championLevel.Name = "tf_championLevel";
			tf_championLevel.Y = 50f;
			mc_championHolder.AddChild(tf_championLevel);
			cmp_championStars = new LinearStarComponent(40f);
			cmp_championStars.Name = "cmp_championStars";
			cmp_championStars.Y = 100f;
			mc_championHolder.AddChild(cmp_championStars);
		}

		public override void Show()
		{
			base.Show();
			btn_back.Visible = btn_home.Visible = !IsRootMenu;
			RefreshCurrencies();
		}

		/// <summary>Lays the bar out again against its anchors (after the screen's size changed).</summary>
		public void UpdateAnchor()
		{
			Anchor(VAnchor, VPadding);
			Anchor(HAnchor, HPadding);
		}

		/// <summary>
		/// Back: the focused menu's handler when it set one, else the menu is popped (never the
		/// root's menu).
		/// </summary>
		public void OnBackKeyPress()
		{
			if (OnBackPressed != null)
			{
				OnBackPressed();
				return;
			}
			RootManager root = Utilities.DisplayObjectUtilities.GetRoot(Stage);
			if (root != null && !IsRootMenu)
				root.MenuStack.Pop();
		}

		private void OnHomeKeyPress()
		{
			if (OnHomePressed != null)
			{
				OnHomePressed();
				return;
			}
			RootManager root = Utilities.DisplayObjectUtilities.GetRoot(Stage);
			if (root?.RootClass != null)
				root.MenuStack.PopAllAbove(root.RootClass);
		}

		/// <summary>
		/// One button a currency then an energy, each with the player's amount.
		/// </summary>
		private void RefreshCurrencies()
		{
			mc_currencyHolder.RemoveAllChildren();
			RootManager root = Stage == null ? null : Utilities.DisplayObjectUtilities.GetRoot(Stage);
			float x = 0f;
			foreach (string currency in _currencies.Concat(_energies))
			{
				FreemiumBarCurrencyButton button = new FreemiumBarCurrencyButton(currency);
				button.Name = "btn_" + currency;
				button.X = x;
				button.CurrencyValue = root?.Profile?.GetCurrencyAmount(currency) ?? 0;
				mc_currencyHolder.AddChild(button);
				x += button.Width;
			}
		}
	}
}
